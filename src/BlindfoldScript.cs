/*
 * Re-enables the touch and UI input flags in GameData, then destroys this object; PlaySE plays at
 * full volume.
 */
using UnityEngine;

public class BlindfoldScript : MonoBehaviour {

	public void DestroyObject(){
		
		Debug.Log("DestroyObject");
		GameData.GetInstance().CanTouchFlg  = true;
		GameData.GetInstance().CanPushUIFlg = true;
		Destroy(this.gameObject);
	}

	public void PlaySE( string se_name ){
		SoundController.GetInstance().PlaySEWithVolume(se_name, 1f);
	}
}
