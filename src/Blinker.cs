/*
 * Makes the Image on this object blink by fading its alpha. Each frame, Update reads the current
 * alpha, adds _Step and writes the colour back.
 */
using UnityEngine;
using UnityEngine.UI;

/*
* Class: Blinker
* Desc:  ブリンクスクリプト
*/
public class Blinker : MonoBehaviour
{
    //イメージインスタンス
    private GameObject _Start;

    //ステップ
    private float _Step = 0.05f ;

	//-------------------------------------------------
	//初期化
	//-------------------------------------------------
    void Start()
    {
        //設定したオブジェクトを挿入
        _Start = this.gameObject;
    }

	//-------------------------------------------------
	//更新
	//-------------------------------------------------
    void Update()
    {
        //透過度取得
        float _FadeVal = _Start.GetComponent<Image>().color.a;

        //アルファが0未満または1より大きい場合、変化の向きを反転する
        if(_FadeVal < 0.0f  || 1.0f < _FadeVal )
        {
            // The direction flips only after alpha has already left the 0–1 range, so alpha
            // overshoots by up to one 0.05 step before heading back.
            _Step *= -1.0f;
        }

        //色の設定を更新
        _Start.GetComponent<Image>().color = new Color(255, 255, 255,_FadeVal + _Step);
    }
}
