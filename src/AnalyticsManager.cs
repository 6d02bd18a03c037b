/*
 * Sends gameplay analytics hits through a GoogleAnalyticsV4 component found on the scene object
 * named "GAv4". Start looks up that component once and keeps it in a field. Each public Send
 * method then builds one hit and logs it, returning without sending if the lookup has not run yet
 * or found no component. Event hits carry a value of 1 and a category, action and label fixed per
 * method, while SendScene logs a screen view instead.
 */
using UnityEngine;

public class AnalyticsManager:MonoBehaviour {

    /// <summary>
    /// Null until Start runs; every Send method checks it first, so calls made earlier are dropped
    /// without a hit.
    /// </summary>
    private GoogleAnalyticsV4 analytics;

	void Start () {
        // Looked up once here rather than per hit, since GameObject.Find searches the scene by
        // name.
        analytics = GameObject.Find ("GAv4").GetComponent<GoogleAnalyticsV4>();
	}

    public void SendAdsPlay(string kind)
    {
        if (null == analytics) return;

        // Starts empty, so a kind other than the three known ones still sends a hit, with an empty
        // label; kind must not be null, since Equals is called on it.
        string work = string.Empty;
        if (kind.Equals("Hint"))
        {
            work = "Hint Ads";
        }
        else if (kind.Equals("Popup"))
        {
            work = "Popup Ads";
        }
        else if (kind.Equals("Header"))
        {
            work = "Header Ads";
        }

        // Example: SendAdsPlay("Popup") logs category MovieAds, action PlayAds, label "Popup Ads",
        // value 1.
        analytics.LogEvent(
            new EventHitBuilder()
                .SetEventCategory("MovieAds")
                .SetEventAction("PlayAds")
                .SetEventLabel(work)
                .SetEventValue(1)
        );
    }

    /*
     * マガタマを入手したときに送信
     */
    public void SendMagatamaEvent(string select_no)
    {
        if (null == analytics) return;

        analytics.LogEvent(
            new EventHitBuilder()
                .SetEventCategory("Hint")
                .SetEventAction("Release")
                .SetEventLabel("No:" + select_no)
                .SetEventValue(1)
        );
    }

    /*
     * イベントフラグが立った時に送信
     */
    public void SendEventFlg(int no)
    {
        if (null == analytics) return;

        // Numbers 1 to 23 map to fixed labels that begin with the number itself; any other number,
        // such as 0 or 24, still logs a hit but with an empty label.
        string work = string.Empty;
        if (no == 1)
        {
            work = "1_EVENT_GET_LADDER";
        }
        else if (no == 2)
        {
            work = "2_EVENT_OPEN_HOSPITALROOM_DOOR";
        }
        else if (no == 3)
        {
            work = "3_EVENT_GET_MAP";
        }
        else if (no == 4)
        {
            work = "4_EVENT_GET_RUST_REMOVE";
        }
        else if (no == 5)
        {
            work = "5_EVENT_OPEN_WAREHOUSE_DOOR";
        }
        else if (no == 6)
        {
            work = "6_EVENT_OPEN_STAFFROOM_DOOR";
        }
        else if (no == 7)
        {
            work = "7_EVENT_GET_SYRINGE";
        }
        else if (no == 8)
        {
            work = "8_EVENT_OPEN_LOBBY_DOOR";
        }
        else if (no == 9)
        {
            work = "9_EVENT_GET_TWEEZERS";
        }
        else if (no == 10)
        {
            work = "10_EVENT_OPEN_HOUSE_DOOR";
        }
        else if (no == 11)
        {
            work = "11_EVENT_GET_PEN_LIGHT";
        }
        else if (no == 12)
        {
            work = "12_EVENT_GET_AMULET";
        }
        else if (no == 13)
        {
            work = "13_EVENT_GET_URINAL";
        }
        else if (no == 14)
        {
            work = "14_EVENT_OPEN_OPEROOM_DOOR";
        }
        else if (no == 15)
        {
            work = "15_EVENT_OPEN_WC_DOOR";
        }
        else if (no == 16)
        {
            work = "16_EVENT_GET_CAMERA";
        }
        else if (no == 17)
        {
            work = "17_EVENT_OPEN_STUDY";
        }
        else if (no == 18)
        {
            work = "18_EVENT_GET_CHILD_PICTURE_DIARY";
        }
        else if (no == 19)
        {
            work = "19_EVENT_GET_METZ";
        }
        else if (no == 20)
        {
            work = "20_EVENT_ED1";
        }
        else if (no == 21)
        {
            work = "21_EVENT_ED2";
        }
        else if (no == 22)
        {
            work = "22_EVENT_ED3";
        }
        else if (no == 23)
        {
            work = "23_EVENT_ED4";
        }
        // Every flag shares category Event and action Clear, so the label alone tells the flags
        // apart.
        analytics.LogEvent(
            new EventHitBuilder()
                .SetEventCategory("Event")
                .SetEventAction("Clear")
                .SetEventLabel(work)
                .SetEventValue(1)
        );
    }
    public void SendGameCenterAchievement(string no)
    {
        if (null == analytics) return;

        analytics.LogEvent(
            new EventHitBuilder()
                .SetEventCategory("GameCenterAchievement")
                .SetEventAction("Unlocked")
                .SetEventLabel("No:" + no)
                .SetEventValue(1)
        );
    }



    /*
     * 全体のアチーブメント開放率に応じて送信
     */
    public void SendAchievementRate(string point)
    {
        if (null == analytics) return;

        // The label is the given text with a percent sign appended, so "50" becomes "50%".
        analytics.LogEvent(
            new EventHitBuilder()
                .SetEventCategory("AchievementRate")
                .SetEventAction("Rate")
                .SetEventLabel(point + "%")
                .SetEventValue(1)
        );
    }

    /*
     * 各アチーブメントを達成した時に送信
     */
    public void SendAchievement(string no)
    {
        if (null == analytics) return;

        analytics.LogEvent(
            new EventHitBuilder()
                .SetEventCategory("Achievement")
                .SetEventAction("Clear")
                .SetEventLabel("No:" + no)
                .SetEventValue(1)
        );
    }



    
    /*
     * ゲームクリア時に送信
     */
    public void SendGameClear()
    {
        if (null == analytics) return;

        // The clear count is read from the GameData instance when the hit is built, so it reflects
        // the count at the moment of the call; a count of 3 becomes label "3".
        analytics.LogEvent(
            new EventHitBuilder()
                .SetEventCategory("GameClear")
                .SetEventAction("ClearCount")
                .SetEventLabel(GameData.GetInstance().ClearCount.ToString())
                .SetEventValue(1)
        );
    }

    /*
     * SNSでシェアボタンを押された事を送信
     */
    public void SendShare(string sns)
    {
        if (null == analytics) return;

        analytics.LogEvent(
            new EventHitBuilder()
                .SetEventCategory("SNS")
                .SetEventAction("Share")
                .SetEventLabel(sns)
                .SetEventValue(1)
        );
    }

    public void SendScene(string scene)
    {
        if (null == analytics) return;

        // A screen view carries only the screen name, with no category, label or value.
        analytics.LogScreen(new AppViewHitBuilder().SetScreenName(scene));
    }
}
