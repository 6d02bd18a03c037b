/*
 * Answers a popup: true logs a "Popup" ad play and starts the reward video through objects found
 * by name; both answers destroy the popup.
 */
using UnityEngine;

public class AdsPopScript : MonoBehaviour {
	
	public void PushSelect(bool flg){


		if (flg == true) {

			//広告再生アクセスログ
			GameObject.Find ("GAv4").GetComponent<AnalyticsManager> ().SendAdsPlay ("Popup");

			//広告再生
			GameObject.Find ("UnityAds").GetComponent<UnityAdsScript> ().ShowRewardVideo ();
			Destroy (this.gameObject);
		} else {
			Destroy (this.gameObject);
		}
	}
	
	public void PlaySE (string se_name){
		SoundController.GetInstance().PlaySEWithVolume (se_name , 1.0f);
	}
}
