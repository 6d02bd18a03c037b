/*
 * Shows or hides the banner ad and requests interstitial ads through the AdfurikunUtility
 * component on the same GameObject, gated by GameData's IsPurchaseAds flag. Before an
 * interstitial, ShowAdfurikunIntersAd places an "AdsBack" backdrop object. The close handler and
 * the not-displayed handler run the same steps: they find that backdrop by name and destroy it.
 * With index 1 they also play a sound, spawn a fade object and load the game scene half a second
 * later; any other index only removes the backdrop.
 */
using UnityEngine;
using System;
using UniRx;

public class AdfrikunScript : MonoBehaviour {

    void Start()
    {
        // Banner slot 0 follows IsPurchaseAds: true shows it, false hides it.
        if (GameData.GetInstance().IsPurchaseAds)
        {
            ShowAdfurikunBannerAd(0);
        }
        else {
            HideAdfurikunBannerAd(0);
        }
    }

	//広告表示
	private void ShowAdfurikunBannerAd( int index )
	{
		AdfurikunUtility auObject = GetComponent< AdfurikunUtility >();
		auObject.showBannerAd( index );
	}
	
	//広告非表示
	public void HideAdfurikunBannerAd( int index )
	{
		AdfurikunUtility auObject = GetComponent< AdfurikunUtility >();
		auObject.hideBannerAd( index );
	}
	
	//インタースティシャル広告表示(ゲーム終了の説明文)
	public void ShowAdfurikunIntersAd( int index ){ 

        // When IsPurchaseAds is false no ad is requested and no backdrop is made; the close
        // handler runs at once with the same index, so index 1 still reaches the scene load.
        if (GameData.GetInstance().IsPurchaseAds == false)
        {
            AdfurikunIntersAdClose(index);
            return;
        }
        

        GameObject target = Instantiate(Resources.Load<GameObject>("Prefab/AdsBack"), Vector3.zero, Quaternion.identity);
        // The name must be exactly "AdsBack" because both handlers below look it up with
        // GameObject.Find.
        target.name ="AdsBack";

		AdfurikunUtility auObject = GetComponent< AdfurikunUtility >();
		auObject.showIntersAd( gameObject, index );
	}
	//広告、動画広告(ゲーム終了時のみ使用)
	void AdfurikunIntersAdClose( int index ){
        if (index == 1)
        {
            // The null check covers the path from ShowAdfurikunIntersAd that skips the ad, where
            // no backdrop was created.
            if (null != GameObject.Find("AdsBack"))
            {
                Destroy(GameObject.Find("AdsBack"));
            }
            SoundController.GetInstance().PlaySEWithVolume("28", 1);
			GameObject black = Instantiate (Resources.Load<GameObject> ("Prefab/Common/FADE_OUT_NOT_DELETE"), Vector3.zero, Quaternion.identity);
			black.name ="BLACK_IN";
            // The UniRx timer loads define.SCENE_NAME_GAME with SCENE_OPT_GAME 0.5 seconds after
            // the fade object is spawned.
            Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
            {
                GlobalObject.LoadLevelWithString(define.SCENE_NAME_GAME,define.SCENE_OPT_GAME);

            });
        }
        else
        {
            if (null != GameObject.Find("AdsBack"))
            {
                Destroy(GameObject.Find("AdsBack"));
            }
        }
	}

	//広告が表示されなかった場合
	void AdfurikunIntersAdNotDisplayed(int index) {

        // Same steps as AdfurikunIntersAdClose, so an ad that fails to show ends the same way as
        // one that was closed.
        if (index == 1)
        {
            if (null != GameObject.Find("AdsBack"))
            {
                Destroy(GameObject.Find("AdsBack"));
            }
            SoundController.GetInstance().PlaySEWithVolume("28", 1);
			GameObject black = Instantiate (Resources.Load<GameObject> ("Prefab/Common/FADE_OUT_NOT_DELETE"), Vector3.zero, Quaternion.identity);
			black.name ="BLACK_IN";
			Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
			                                                      {
			GlobalObject.LoadLevelWithString(define.SCENE_NAME_GAME,define.SCENE_OPT_GAME);
			
			});
        }
        else
        {
            if (null != GameObject.Find("AdsBack"))
            {
                Destroy(GameObject.Find("AdsBack"));
            }
        }
    }
	
}
