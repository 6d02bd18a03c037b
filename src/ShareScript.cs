/*
 * Share popup that posts to Twitter, Facebook or LINE. Start computes an achievement rate and
 * writes a bundled image to persistent storage so the Twitter post can attach it by path. The
 * Twitter and LINE messages include the rate only when no TitleMain object exists; with TitleMain
 * present they use a generic text. Each push is also reported to the analytics component.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShareScript : MonoBehaviour
{
    /// <summary>
    /// Kept as a field so OnResultTwitter can reuse the last message for the web fallback.
    /// </summary>
    private string msgTxt = string.Empty;
    private int point = 0;

    // Use this for initialization
    void Start()
    {
        // The rate starts at 25 and adds the point value of every achievement whose flag is set. A
        // point string that does not parse is skipped. Two set achievements worth 10 and 5 give
        // 40.
        point = 25;
        Dictionary<string, AchievementData.Param> dic = GameData.GetInstance().GetAchievementDic();
        foreach (string key in dic.Keys)
        {
            if (GameData.GetInstance().GetEventFlg(dic[key].flgName))
            {
                try
                {
                    point += int.Parse(dic[key].point);
                }
                catch { }
            }
        }
        // Written each time the popup opens, so the image.jpg file exists before PushTwitter
        // passes its path.
        Texture2D snap = Resources.Load<Texture2D>("Twitter/image");
        byte[] readBinary = snap.EncodeToJPG();
        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/image.jpg", readBinary);
    }

    public void PushClose()
    {
        Destroy(this.gameObject);
    }

    public void PushTwitter()
    {
        GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendShare("Twitter");
        if (null == GameObject.Find("TitleMain"))
        {
            msgTxt = "【本格ホラゲ】達成率 " + point + "% で脱出！\nあなたは事件の真相を突き止めることができるか\nホラー脱出アプリ「恐怖！廃病院からの脱出：無影灯・真相編」\nhttps://horror-apps.example/shadowless2/hp/store.php\n#無影灯 #ホラゲ #無影灯真相編";
            string path = Application.persistentDataPath + "/image.jpg";
            SWorker.SocialWorker.PostTwitter(msgTxt, null, path, OnResultTwitter);
        }
        else
        {
            msgTxt = "【本格ホラゲ】廃病院から脱出！パノラマビューホラー脱出アプリ\n「無影灯・真相編」配信中！連続殺人事件の真相を解き明かせ！\nhttps://horror-apps.example/shadowless2/hp/store.php\n#無影灯 #ホラゲ #無影灯真相編\n";
            SWorker.SocialWorker.PostTwitter(msgTxt, null, null, OnResultTwitter);

        }
    }

    public void OnResultTwitter(SWorker.SocialWorkerResult res)
    {
        switch (res)
        {
            case SWorker.SocialWorkerResult.Success:
                break;
            case SWorker.SocialWorkerResult.NotAvailable:
                // When native posting is not available, falls back to the web tweet page, with the
                // message URL-escaped into its text parameter.
                Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(msgTxt));
                break;
            case SWorker.SocialWorkerResult.Error:
                break;
        }
    }
    public void OnResultFacebook(SWorker.SocialWorkerResult res)
    {
        switch (res)
        {
            case SWorker.SocialWorkerResult.Success:
                break;
            case SWorker.SocialWorkerResult.NotAvailable:
                break;
            case SWorker.SocialWorkerResult.Error:
                break;
        }
    }

    public void PushFacebook()
    {
        GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendShare("Facebook");

        // Facebook gets only the store link, with no rate and no image.
        SocialConnector.PostMessage(
            SocialConnector.ServiceType.Facebook,
            "https://horror-apps.example/shadowless2/hp/store.php"
            );
    }

    public void PushLine()
    {
        GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendShare("Line");
        if (null == GameObject.Find("TitleMain"))
        {
            string url = "【本格ホラゲ】達成率 " + point + "% で脱出！\nあなたは事件の真相を突き止めることができるか\nホラー脱出アプリ「恐怖！廃病院からの脱出：無影灯・真相編」\nhttps://horror-apps.example/shadowless2/hp/store.php";
            Debug.Log("point:" + point);

            // LINE gets the same rate text as Twitter, but without the hashtags and without an
            // image.
            SWorker.SocialWorker.PostLine(url, null, null);
        }
        else
        {
            string url = "【本格ホラゲ】廃病院から脱出！パノラマビューホラー脱出アプリ\n「無影灯・真相編」配信中！連続殺人事件の真相を解き明かせ！\nhttps://horror-apps.example/shadowless2/hp/store.php";
            SWorker.SocialWorker.PostLine(url, null, null);

        }
    }

    /// <summary>
    /// Returns to the title: queues the opening scene, resets all game data and loads the Black
    /// level.
    /// </summary>
    public void PushTitle()
    {
        GameData.GetInstance().SceneString = "SCENE_OP";
        GameData.GetInstance().AllInit();
        GlobalObject.LoadLevelWithString("Black", string.Empty);
    }

    public void PlaySE(string se_name)
    {
        SoundController.GetInstance().PlaySEWithVolume(se_name, 1.0f);
    }
}
