/*
 * Plays a scripted event scene one step at a time. On start it loads every EventData row whose
 * event_key matches the current place key and indexes the rows by their no. PushDisplay then moves
 * event_context_no forward by one and branches on that row's event_content string. Some steps wait
 * for a tap, which NextEvent handles for TEXT and FULL_TEXT. Other steps call PushDisplay again at
 * once, or schedule it with UniRx timers bound to this component. The TITLE step ends the sequence
 * in SetRecode, which records the clear, submits achievements, shows a completion percentage and
 * picks a hint.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;


/// <summary>
/// イベント管理
/// </summary>
public class EventScript : MonoBehaviour{

	////////////
	// メンバ //
	////////////
	[SerializeField]
	private GameObject Text;//通常テキスト
	[SerializeField]
	private GameObject Back;//背景

	/// <summary>
	/// Back_Amim is assigned in the Inspector; no code here reads it.
	/// </summary>
	[SerializeField]
	private GameObject Back_Amim;

	[SerializeField]
	private GameObject sText;//セリフテキスト
	[SerializeField]
	private GameObject End;//イベント終了
	/// <summary>
	/// Record panel that SetRecode fills in and shows when the sequence reaches its TITLE step.
	/// </summary>
	[SerializeField]
	private GameObject Recode;
	
	//イベント
	EventData data;
	//実行中のイベント
	private Dictionary<int,EventData.Param> event_dic = new Dictionary<int, EventData.Param>();
	//何番目のイベントか
	private int event_context_no = 0;

	//////////////
	// メソッド //
	//////////////

	/// <summary>
	/// コンポーネント開始時に呼ばれます。
	/// </summary>
	void Start ()
    {
        //効果音止めて
        SoundController.GetInstance().StopSE();

        //現在のイベントキーを取得
        string event_key = GameData.GetInstance().GetNowPlaceKey();
        // The ED_4 flag is set as soon as the scene starts, before any step has run.
        if (event_key.Equals("ED_4"))
        {
            GameData.GetInstance().SetEventFlg("FLG_ED4");
        }

        data = Resources.Load<EventData>("Xml/Data/EventData");
        
        foreach ( EventData.Param list in data.list) 
        {
            // Rows for other places are ignored. If two rows share the same no, only the first one
            // is kept. If no rows match, the first PushDisplay returns at once and nothing is
            // shown.
            if ( list.event_key.Equals(event_key) && !event_dic.ContainsKey(list.no) )
            {
                event_dic.Add(list.no,list);
            }
        }

        //とりま頭だし
        PushDisplay();
	}

    /// <summary>
    /// テキスト表示
    /// </summary>
    void DisplayText(int no)
    {
        //アニメーションを取得
        Animator anim = Text.GetComponent<Animator>();
        // Restarts the open animation from normalized time 0, so it replays even if it is already
        // in that state.
        anim.Play("Anim_event_text_open", 0, 0f);
        //テキスト表示
        Text.GetComponent<Text>().text = event_dic[no].content;
    }

    /// <summary>
    /// 次へ(FULL/TEXT用)
    /// </summary>
    public void NextEvent()
    {
        // Advances only while the current step is one that waits for input. During timed or
        // chained steps such as AUTO_TEXT or DELAY, calls are ignored, so a tap cannot jump ahead
        // of a pending timer.
        if (event_dic.ContainsKey(event_context_no))
        {
            if (event_dic[event_context_no].event_content.Equals("TEXT")
                || (event_dic[event_context_no].event_content.Equals("FULL_TEXT")))
            {
                PushDisplay();
            }
        }
    }

	/// <summary>
	/// 表示
	/// </summary>
    public void PushDisplay()
    {
        // Steps are numbered from 1, and the sequence stops at the first missing number. For
        // example, rows 1, 2 and 4 play only 1 and 2, and a row numbered 0 never plays.
        if (!event_dic.ContainsKey(event_context_no + 1))
        {
            return;
        }

        //まだ終わりじゃなかったら
        if (null != transform.FindChild("MessgaeNext/GraphicCast"))
        {
            // The GraphicCast under MessgaeNext is re-enabled at the start of each step, because
            // the AUTO_TEXT branch turns it off.
            transform.FindChild("MessgaeNext/GraphicCast").GetComponent<GraphicCast>().enabled = true;
        }

        //カウントアップ
        event_context_no++;

        //event_content内容
        string content = event_dic[event_context_no].event_content;

        //全体表示テキスト表示
        if (content.Equals("FULL_TEXT"))
        {
            Text.SetActive(true);
            //アニメーションを取得
            Animator anim = Text.GetComponent<Animator>();
            // The close animation plays first, and DisplayText reopens the panel with the new text
            // 0.5 s later.
            anim.Play("Anim_event_text_close", 0, 0f);
	        	
            // 0.5秒待ってから実行
            int no = event_context_no;
            // The step number is copied to a local so the delayed callback shows this row even if
            // event_context_no changes in the meantime. AddTo(this) disposes the timer when this
            // GameObject is destroyed.
            Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
                DisplayText(no)
            ).AddTo(this);
        }
        //全体表示テキスト非表示
        else if (content.Equals("TEXT_DELETE"))
        {
            // 0.5秒待ってから実行
            Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
                Text.SetActive(false)
            ).AddTo(this);
            // The next step starts immediately, and the hide scheduled above lands 0.5 s later,
            // whatever that next step did to Text.
            PushDisplay();
        }
        //セリフテキスト
        else if (content.Equals("TEXT"))
        {
            // TEXT does not call PushDisplay, so the sequence waits here until NextEvent is
            // called.
            sText.SetActive(true);
            sText.transform.FindChild("Text").GetComponent<Text>().text = 
                    		event_dic[event_context_no].content;
        }
        //自動イベントテキスト
        else if (content.Equals("AUTO_TEXT"))
        {
            // AUTO_TEXT turns off the tap graphic, shows its line, and then advances by itself
            // after 2 s.
            if (null != transform.FindChild("MessgaeNext/GraphicCast"))
            {
                transform.FindChild("MessgaeNext/GraphicCast").GetComponent<GraphicCast>().enabled = false;
            }
            sText.SetActive(true);
            sText.transform.FindChild("Text").GetComponent<Text>().text =
                        	event_dic[event_context_no].content;
            Observable.Timer(TimeSpan.FromSeconds(2.0)).Subscribe(_ =>
                PushDisplay()
            ).AddTo(this);
        }
        //画面を黒く
        else if (content.Equals("BLACK"))
        {
            // Each spawned overlay gets a fixed name so that GameObject.Find can locate it later.
            // A DESTROY_PREFAB step with content BLACK removes this one.
            sText.SetActive(false);

            //画面出力
            GameObject o = Instantiate(
                                Resources.Load<GameObject>("Prefab/BLACK"),
                                Vector3.zero, 
                                Quaternion.identity
                                );
            //オブジェクト名セット
            o.name = "BLACK";

            // 0.3秒待ってから実行
            Observable.Timer(TimeSpan.FromSeconds(0.3)).Subscribe(_ =>
                PushDisplay()
            ).AddTo(this);
        }
        //画面白くして、黒くして、戻す
        else if (content.Equals("FADE_OUT_IN"))
        {
            // The overlay is named FADE_OUT_IN, and the next step runs after 2 s.
            sText.SetActive(false);
            
            //画面出力
            GameObject o = Instantiate(
                                Resources.Load<GameObject>("Prefab/Common/FADE_OUT_IN"),
                                Vector3.zero, 
                                Quaternion.identity
                                );
            //オブジェクト名セット
            o.name = "FADE_OUT_IN";

            // 2秒待ってから実行
            Observable.Timer(TimeSpan.FromSeconds(2.0)).Subscribe(_ =>
                PushDisplay()
            ).AddTo(this);
        }
        //画面を黒くしっぱなし
        //全画面の黒いのが1回だけ出てくる
        //デストロイするのはAFTER_DELETE_EVENT_SCENEで（placeによって違うので）
        else if (content.Equals("BLACK_FADE"))
        {
            // The overlay is named BLACK_FADE, the exact name SetRecode looks for and destroys if
            // it is still present.
            sText.SetActive(false);

            //画面出力
            GameObject o = Instantiate(
                                Resources.Load<GameObject>("Prefab/Common/FADE_IN"),
                                Vector3.zero, 
                                Quaternion.identity
                                );
            //オブジェクト名セット
            o.name = "BLACK_FADE";

            // 2秒待ってから実行
            Observable.Timer(TimeSpan.FromSeconds(2.0)).Subscribe(_ =>
                PushDisplay()
            ).AddTo(this);
        }
        //画面を黒くしっぱなし
        //全画面の黒いのが抜けていく
        //デストロイするのはAFTER_DELETE_EVENT_SCENEで（placeによって違うので）
        else if (content.Equals("BLACK_FADE_OUT"))
        {
            // Spawns the FADE_OUT_NOT_DELETE overlay under that same name, then continues after 2
            // s.
            sText.SetActive(false);

            //画面出力
            GameObject o = Instantiate(
                                Resources.Load<GameObject>("Prefab/Common/FADE_OUT_NOT_DELETE"),
                                Vector3.zero,
                                Quaternion.identity
                                );
            //オブジェクト名セット
            o.name = "FADE_OUT_NOT_DELETE";

            // 2秒待ってから実行
            Observable.Timer(TimeSpan.FromSeconds(2.0)).Subscribe(_ =>
                PushDisplay()
            ).AddTo(this);
        }
        //全画面表示画像
        else if (content.Equals("FULL_IMAGE"))
        {
            //画像リストを作成
            Sprite[] sr = Resources.LoadAll<Sprite>("Event/" + event_dic[event_context_no].other);
            //画像セット
            GameObject.Find("FullImgCanvas/Image").GetComponent<Image>().sprite = 
                Array.Find(
                            sr
                            ,delegate (Sprite sprite) {
                                // Searches every sprite loaded from Event/ plus the row's other
                                // value for one named after the row's content. Array.Find returns
                                // null when none match, which leaves the Image with no sprite.
                                return sprite.name.Equals(event_dic[event_context_no].content);
                            }
                            );
            // Image steps chain straight into the next step without waiting.
            PushDisplay();
        }
        //何秒間か待つ
        else if (content.Equals("DELAY"))
        {
            // 指定秒数分待ってから実行
            Observable.Timer(TimeSpan.FromSeconds(float.Parse(event_dic[event_context_no].content))).Subscribe(_ =>
                PushDisplay()
            ).AddTo(this);
        }
        //指定要素にすぐ飛ぶ
        else if (content.Equals("LOAR"))
        {
            // The row's content becomes the target scene string, and the game scene is loaded. No
            // further step is pushed, so the sequence ends here.
            GameData.GetInstance().SceneString = event_dic[event_context_no].content;
            GlobalObject.LoadLevelWithString(define.SCENE_NAME_GAME, define.SCENE_OPT_GAME);
        }
        //サウンド再生(ループ)
        else if (content.Equals("PLAY_SE_REPEAT"))
        {
            // PLAY_SE_REPEAT plays the named sound on the BGM channel at full volume, and
            // STOP_SE_REPEAT below stops that channel.
            SoundController.GetInstance().PlayBGMWithVolume(event_dic[event_context_no].content, 1f);
            PushDisplay();
        }
        //サウンド止め(ループ)
        else if (content.Equals("STOP_SE_REPEAT"))
        {
            SoundController.GetInstance().StopBGM();
            PushDisplay();
        }
        // 環境音再生
        else if (content.Equals("PLAY_SE_ENVIROMENT"))
        {
            // Plays the named environmental sound at full volume, then moves straight to the next
            // row without waiting.
            SoundController.GetInstance().PlayEnvironmentalBGM(event_dic[event_context_no].content, 1f);
            PushDisplay();
        }

        //セリフテキスト
        else if (content.Equals("NEXT_TEXT"))
        {
            // Unlike TEXT, NEXT_TEXT sets the line and continues at once, so the line stays
            // visible while the following steps run.
            sText.SetActive(true);
            sText.transform.FindChild("Text").GetComponent<Text>().text = event_dic[event_context_no].content;
            PushDisplay();
        }
        //サウンド再生
        else if (content.Equals("PLAY_SE"))
        {
            SoundController.GetInstance().PlaySEWithVolume(event_dic[event_context_no].content, 1f);
            PushDisplay();
        }
        //ENDイベントを表示
        else if (content.Equals("EVENT"))
        {
            // Shows the End object and continues to the next step.
            End.SetActive(true);
            PushDisplay();
        }
        //戻るボタン有効
        else if (content.Equals("DISPLAY_BACK"))
        {
            Back.SetActive(true);
            PushDisplay();
        }
        //記録に飛ばす
        else if (content.Equals("TITLE"))
        {
            // TITLE does not push another step; SetRecode takes over and finishes the scene.
            SetRecode();
        }
        //指定要素にある画像を削除する
        else if (content.Equals("DESTROY_PREFAB"))
        {
            // Looks up an object whose name equals the row's content, such as an overlay named by
            // an earlier step. If no object has that name, nothing is destroyed and the sequence
            // still continues.
            if (null != GameObject.Find(event_dic[event_context_no].content))
            {
                Destroy(GameObject.Find(event_dic[event_context_no].content));
            }
            PushDisplay();
        }

        //PREFAB_BLACK
        else if (content.Equals("PREFAB_BLACK"))
        {
            //画面出力
            GameObject o = Instantiate(
                                Resources.Load<GameObject>("Prefab/PREFAB_BLACK"),
                                Vector3.zero,
                                Quaternion.identity
                                );
            //オブジェクト名セット
            o.name = "PREFAB_BLACK";
            PushDisplay();
        }

        //セリフテキスト非表示
        else if (content.Equals("UNDISPLAY_STEXT"))
        {
            sText.SetActive(false);
            PushDisplay();
        }
        //通常テキスト非表示
        else if (content.Equals("UNDISPLAY_TEXT"))
        {
            Text.SetActive(false);
            PushDisplay();
        }
        // カメラをシェイク
        else if (content.Equals("SHAKE_CAMERA"))
        {
            GameObject.Find("FullImgCanvas").BroadcastMessage("Shake",SendMessageOptions.DontRequireReceiver);
            PushDisplay();
        }
        else if (content.Equals("CREATE_PREFAB"))
        {
            //現在の場所
            string place = GameData.GetInstance().GetNowPlaceKey();
            //プレハブを読み込み
            Debug.Log(place + " " + event_dic[event_context_no].content);
            // The path is built from the place key and the row's content. For example, place ED_1
            // with content X loads Prefab/ED_1/X, and the object is renamed X so DESTROY_PREFAB
            // can find it.
            GameObject o = Instantiate(
                Resources.Load<GameObject>("Prefab/" + place +"/" +  event_dic[event_context_no].content),
                Vector3.zero,
                Quaternion.identity
                );

            //自分自身に名前をセット
            o.name = event_dic[event_context_no].content;
            //背景用のGameObject
            o.transform.SetParent(GameObject.Find("FullImgCanvas").transform, false);
            //表示順を変更
            if (string.Empty!= event_dic[event_context_no].other)
            {
                // When other is not the empty string, the object moves to sibling index 1, so it
                // draws above the canvas's first child and below the later ones.
                o.transform.SetSiblingIndex(1);
            }

            PushDisplay();
        }
        //VIBRATE
        else if (content.Equals("VIBRATE"))
        {
            // When the player's vibration setting is off, the step is skipped, but the sequence
            // still continues.
            if (!GameData.GetInstance().IsVIBRATE)
            {
                PushDisplay();
                return;
            }

            Handheld.Vibrate();
            // After the phone vibrates, the step also calls VibrateScript.vibrate with 2, then
            // continues.
            VibrateScript.vibrate(2);
            PushDisplay();
        }
    }

    /// <summary>
    /// Jumps straight to the game scene with SCENE_GARDEN_FIRST and skips any remaining steps.
    /// </summary>
    public void PushOPSkip()
    {
        GameData.GetInstance().SceneString = "SCENE_GARDEN_FIRST";
        GlobalObject.LoadLevelWithString(define.SCENE_NAME_GAME, define.SCENE_OPT_GAME);
    }


    //結果を飛ばす
    void SetRecode()
    {
        // ClearCount grows by one each time a sequence reaches its TITLE step.
        GameData.GetInstance().ClearCount = GameData.GetInstance().ClearCount + 1;
        GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendGameClear();

        //イベントフラグ追加
        string event_key = GameData.GetInstance().GetNowPlaceKey();
        // Each ending from ED_1 to ED_4 submits its own achievement, 13 to 16, and sends its own
        // analytics flag, 20 to 23.
        if ( event_key.Equals("ED_1") )
        {
            GameObject.Find("Manager").GetComponent<EventController>()
                .SubmitAchievementInNotEvent("13");
            GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendEventFlg(20);
        }
        else if (event_key.Equals("ED_2"))
        {
            GameObject.Find("Manager").GetComponent<EventController>()
                .SubmitAchievementInNotEvent("14");
            GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendEventFlg(21);
        }
        else if (event_key.Equals("ED_3"))
        {
            GameObject.Find("Manager").GetComponent<EventController>()
                .SubmitAchievementInNotEvent("15");
            GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendEventFlg(22);
        }
        else if (event_key.Equals("ED_4"))
        {
            GameObject.Find("Manager").GetComponent<EventController>()
             		.SubmitAchievementInNotEvent("16");
            GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendEventFlg(23);

            Debug.Log("TIME:" + GameData.GetInstance().PlayTime);
            // For ED_4 only, a PlayTime below 16 also unlocks achievement 20.
            if (GameData.GetInstance().PlayTime < 16)
            {
                Debug.Log("*** ****");
                GameObject.Find("Manager").GetComponent<EventController>().SubmitAchievementInNotEvent("20");
            }
        }

        //時刻
        System.DateTime date = System.DateTime.Now;
        int h = date.Hour;
        // Clearing between local hours 0 and 4 unlocks achievement 19. For example, 04:59 counts
        // and 05:00 does not.
        if (0 <= h && h < 5)
        {
            GameObject.Find("Manager").GetComponent<EventController>()
                .SubmitAchievementInNotEvent("19");
        }


        //BLACK_FADEのがが残ってたら消す
        GameObject g = GameObject.Find("BLACK_FADE");
        // Removes a BLACK_FADE overlay left over from an earlier step so it does not cover the
        // record panel.
        if (null != g)
        {
            Destroy(g);
        }
        
        //クリア画面出す
        Back.SetActive(false);
        Text.SetActive(false);
        Recode.SetActive(true);
        //ゲットしたポイント
        Animator anim = GetComponent<Animator>();
        // Plays the point animation on this object's own Animator, not on Recode's.
        anim.Play("Anim_point", 0, 0f);

        //挑戦への道
        int point = 25;
        // The score starts at 25. Each achievement whose flag is set adds its point value, and
        // each unmet one goes into ac_dic with its hint. For example, 25 plus achievements worth 5
        // and 10 gives 40%.
        Dictionary<string, string> ac_dic = new Dictionary<string, string>();
        var data_dic = GameData.GetInstance().GetAchievementDic();

        foreach (string key in data_dic.Keys)
        {
            if (GameData.GetInstance().GetEventFlg(data_dic[key].flgName))
            {
                //comsole上に表示
                GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendAchievement(key);
                try
                {
                    // A point value that is not an integer is skipped and adds nothing, while the
                    // achievement is still reported.
                    point += int.Parse(data_dic[key].point);
                }
                catch
                {
                }
            }
            else
            {
                ac_dic.Add(key, data_dic[key].hint);
            }
        }
        //記録
        Recode.transform.FindChild("Point").GetComponent<Text>().text = point.ToString() + "%";
        // The completion rate is shown on the record panel and also sent to analytics.
        GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendAchievementRate(point.ToString());
        //100％なら称号を解放
        if ( point == 100)
        {
            // Only an exact total of 100 unlocks achievement 21; a total above 100 does not.
            GameObject.Find("Manager").GetComponent<EventController>()
                .SubmitAchievementInNotEvent("21");
        }

        //挑戦への道
        if (0 < ac_dic.Count)
        {
            // The unmet keys are copied into an array so one can be picked at random. Random.Range
            // with int bounds excludes the upper bound, so the index always falls within 0 to
            // Count minus 1.
            String[] array = new String[ac_dic.Keys.Count];
            ac_dic.Keys.CopyTo(array, 0);
            int rand = UnityEngine.Random.Range(0, array.Count());
            // The hint title ends with the chosen key itself, and the hint text is that
            // achievement's stored hint.
            Recode.transform.FindChild("HintTitle").GetComponent<Text>().text = "達成への道 その" + array[rand];
            Recode.transform.FindChild("Hint").GetComponent<Text>().text = ac_dic[array[rand]];
        }
        else
        {
            // When every achievement is met, the title is cleared and a congratulation message is
            // shown instead of a hint.
            Recode.transform.FindChild("HintTitle").GetComponent<Text>().text = string.Empty;
            Recode.transform.FindChild("Hint").GetComponent<Text>().text = "無影灯マスターおめでとうございます！";
        }
    }

	public void PushTop()
	{
		//タイトルに戻るかどうか確認
		GameObject share_pop = Instantiate(Resources.Load<GameObject>("Prefab/Title/ShareEDPop"), Vector3.zero, Quaternion.identity);
		//オブジェクト名セット
		share_pop.name = "ShareEDPop";
		// The popup is parented to this object, and worldPositionStays false keeps the prefab's
		// local layout.
		share_pop.transform.SetParent(transform, false);
	}

	/// <summary>
	/// SEを再生する。
	/// </summary>
	public void PlaySE(string se_name)
	{
		SoundController.GetInstance().PlaySEWithVolume(se_name, 1f);
	}

	/// <summary>
	/// 自動再生
	/// </summary>
	public void AutoNextEvent()
	{
		// Unlike NextEvent, this advances whatever kind of step is current.
		PushDisplay();
	}
}
