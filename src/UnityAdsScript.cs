/*
 * Shows a Unity Ads rewarded video and reports whether an ad is ready. ShowRewardVideo records the
 * viewing flags, the time and the recovery timer in GameData before playback, then grants one free
 * magatama only if the video finished.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

public class UnityAdsScript : MonoBehaviour {

	[SerializeField]
	private string AndroidAppId;
	[SerializeField]
	private string IOSAppId;

	void Start() {
		Advertisement.Initialize(AndroidAppId);
	}

	// 報酬付き動画再生
	public void ShowRewardVideo() {

		// 広告を見たので
		GameData.GetInstance().IsAds = true;
		GameData.GetInstance().IsDisplayAds = false;

		// 報酬付き広告を見た時間
		GameData.GetInstance().ADsTime = DateTime.Now;

		GameData.GetInstance().IsDisplayAdsPop = false;

		// 回復時間をセット
		GameObject.Find("GameData").GetComponent<TimerController>().SetRecoveryTime();

		string zone = "rewardedVideoZone";
		Advertisement.Show (zone, new ShowOptions () {
			resultCallback = result => {

				// Skipped or failed results give no reward, though the earlier flags stay set.
				if(result == ShowResult.Finished) {
					GameData.GetInstance().AddFreeMagatama(1);
				}

				Debug.Log("re:" + result);

			}
		});
	}

	// 広告が表示出来るか
	public bool CanShowingAds() {
		return Advertisement.isReady ();
	}
}
