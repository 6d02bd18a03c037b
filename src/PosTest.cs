/*
 * Raises the object 0.4 units over 3 seconds with iTween and turns it each frame toward
 * targetCamera, falling back to the Main Camera found by path.
 */
using UnityEngine;

public class PosTest : MonoBehaviour {

	public Camera targetCamera;
	
	void Start ()
	{
		//targetCameraが指定されていなければ、メインカメラを取得する
		if (targetCamera == null)
		{
			targetCamera = GameObject.Find("CameraObject/Main Camera").GetComponent<Camera>();
		}
		//Y座標を変更する
		var hash = iTween.Hash("y", transform.localPosition.y + 0.4f, "time", 3);
		iTween.MoveTo(gameObject, hash);
	}
	
	void Update(){
		//ターゲットの方を向く
		transform.LookAt(targetCamera.transform.position);
	}
}
