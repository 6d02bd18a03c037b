using UnityEngine;
using UnityEngine.UI;

/*
* Class: CameraAspect
* Desc:  カメラアスペクト比
*/
public class CameraAspect : MonoBehaviour
{
	//カメラ
	private Camera cam;
	
	//解像度設定
	private float width  = 750f;
	private float height = 1334f;
	private float pixelPerUnit = 100f;
	
	//-------------------------------------------------
	//初期化
	//-------------------------------------------------
	void Awake()
	{
		cam = GetComponent<Camera>();
		
		// カメラのorthographicSize を iPhone6の縦の解像度にあわせる
		cam.orthographicSize = height / 2 / pixelPerUnit;
		
		// iPhone6の解像度を iPhone の実機の解像度 で除算し比率調整数値を取得
		float rate = height / Screen.height;

		// 取得した比率調整数値を iPhone6 の 横の解像度で除算し、rectの一辺の値を取得
		float x = width / ( Screen.width * rate );

		// 取得した値で rectにセットすることで横の解像度を固定する
		cam.rect = new Rect( ( 1f - x )/2f, 0f, x, 1f );
	}
}
