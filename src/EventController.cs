/*
 * Interprets scripted events stored as rows of an EventData resource, where each row carries an
 * event key, a step number, a content type and two string arguments. SetEvent gathers one key's
 * rows into event_dic and resets the step to 1. StartEvent then dispatches the current step's
 * content type to a handler, and most handlers finish by calling SetEventNo, which bumps the step
 * and dispatches again. Steps that must wait resume the chain later from UniRx timers or, for
 * timed messages, from Update's countdown, and an END step without isNext ends it. GameData's
 * CanTouchFlg and CanPushUIFlg are locked by SetEvent and restored by EndEvent or SetScene, while
 * GameStart prepares the place and arms a one-off blindfold timer that Update fires.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UniRx;


/// <summary>
/// EndEvent looks up a component of this type on the object named "Manager". Other objects drive
/// events through the public methods: SetEvent, StartEvent, SetEventNo, EndEvent, DisplayBackBtn
/// and the achievement calls.
/// </summary>
public class EventController : CommonController {

	/// <summary>
	/// Message panel whose child named "Text" receives the text. ShowMsg and GetItem show it;
	/// Update, SetEvent, EndEvent and StartBlindfold hide it.
	/// </summary>
	[SerializeField]
	GameObject Message;

	/// <summary>
	/// Holds the full-screen picture in its child "Image" and is the default parent for prefabs
	/// made by CreatePrefab. EndEvent and ShakeCamera broadcast to its children, and EndEvent and
	/// the full-image jump read whether that Image is enabled.
	/// </summary>
	[SerializeField]
	GameObject FullImgObj;

	/// <summary>
	/// Back button for leaving a full image. DisplayBackBtn or an END step with isDspBackBtn shows
	/// it; SetEvent and other END steps hide it.
	/// </summary>
	[SerializeField]
	GameObject FullImageBackBtn;

	/// <summary>
	/// Item popup whose child "Image" gets the picked-up sprite; GetItem hides it again after
	/// SHOW_TEXT_SECOND.
	/// </summary>
	[SerializeField]
	GameObject Item;

	[SerializeField]
	GameObject UICamera;

	public GameObject CameraObject;

	//	----------------------
	//	Private
	//	----------------------
	EventData data;

	EventNameData event_list_data;

	/// <summary>
	/// Key of the running event. Empty means none, and StartEvent then returns at once. The TEXT_
	/// and MAGATAMA_ prefixes mark keys that have no step list.
	/// </summary>
	string event_key = string.Empty;
	/// <summary>
	/// Step number within event_dic, starting at 1. The conditional jump handlers store the target
	/// minus one because SetEventNo increments before it dispatches.
	/// </summary>
	int event_context_no = 1;
	/// <summary>
	/// Sub-second part of the message countdown. A new message does not reset it. After a full
	/// countdown it rests at 1.0, which gives the next message whole seconds. On the very first
	/// message it starts at 0, so the first second is used up on the first frame.
	/// </summary>
	float timeleft;
	/// <summary>
	/// Rows of the current event keyed by step number. When two rows share a number, the first row
	/// is kept and the second is logged.
	/// </summary>
	Dictionary<int, EventData.Param> event_dic = new Dictionary<int, EventData.Param>();
	/// <summary>
	/// Message timer in whole seconds. -1 means idle, 100 means shown until replaced, a positive
	/// value counts down, and 0 means hide now and advance the script.
	/// </summary>
	int msg_remaining_sec = -1;

	/// <summary>
	/// Seconds until Update tries the blindfold event. It starts at 0, so nothing happens before
	/// GameStart arms it, and it is set to -1 once it fires, so it is tried once per GameStart.
	/// </summary>
	float event_sec;

	bool isPlusRotate = true;

	// Use this for initialization
	void Start () {
		// Without the data there is nothing to run, so the entry-event check below is skipped.
		data  = Resources.Load<EventData>("Xml/Data/EventData");

		if (null == data) {
			Debug.Log("イベント詳細データでエラー中");
			return;
		}

		Dictionary<string,SceneData.Param> sceneDic = GameData.GetInstance().GetSceneDic();
		// Scenes whose entry event is flagged isTitleEvent start it here; other scenes start
		// theirs in SetScene. Indexing the scene dictionary throws if SceneString has no entry.
		if(sceneDic[GameData.GetInstance().SceneString].isTitleEvent && sceneDic[GameData.GetInstance().SceneString].event_key != null && string.Empty != sceneDic[GameData.GetInstance().SceneString].event_key)
		{
			Debug.Log("シーンイベント:" + sceneDic[GameData.GetInstance().SceneString].event_key);
			SetEvent(sceneDic[GameData.GetInstance().SceneString].event_key);
			StartEvent();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// ShowMsg's sentinel 100 holds the message here indefinitely. The sentinel is cleared only
		// when SetEvent, EndEvent or another ShowMsg replaces it.
		if (msg_remaining_sec == 100) {

		} else if (0 < msg_remaining_sec) {
			// Takes one whole second off each time timeleft runs out. Example: with
			// SHOW_TEXT_SECOND of 3 and timeleft at 1.0, the value reaches 0 after about three
			// seconds, and the message is hidden on the next frame.
			timeleft -= Time.deltaTime;
			if(timeleft <= 0.0f)
			{
				timeleft = 1.0f;
				msg_remaining_sec -=1;
			}
		} else if (msg_remaining_sec == 0) {
			// Resetting to -1 first makes this branch run once per message.
			msg_remaining_sec = -1;
			Message.SetActive(false);
			// A message shown by a MESSAGE step advances the script here, which is how such steps
			// wait out their display time. A TEXT_ event is a lone message with no further steps.
			if(!event_key.StartsWith("TEXT_")){
				SetEventNo();
			}
		}

		// One-off timer armed by GameStart. The blindfold starts only in the OpeRoom or Lobby
		// places; elsewhere the timer simply expires.
		if (0.0f < event_sec) {
			event_sec -= Time.deltaTime;
			if(event_sec <= 0.0f)
			{
				event_sec = -1;
				if(GameData.GetInstance().GetNowPlaceKey().Equals("OpeRoom") || GameData.GetInstance().GetNowPlaceKey().Equals("Lobby")) {
					StartBlindfold();
				}
			}
				
		}
	}

	/// <summary>
	/// Prepares play. It reloads the event data, turns on the SE source and redraws the held-item
	/// icons. It then sets up the place through SetScene and finally arms the blindfold timer.
	/// </summary>
	public void GameStart() {

		data  = Resources.Load<EventData>("Xml/Data/EventData");

		if (null == data) {
			Debug.Log("イベント詳細データでエラー中");
			return;
		}

		//音の設定
		SoundController.GetInstance ().SwitchSEAudioSource (true);

		//現在持っているアイテム表示
		UIController ui = GameObject.Find ("Canvas").GetComponent<UIController> ();
		ui.SetUserItemIcon ();

		SetScene ();
		// Picks a delay of 60 to 180 seconds into event_sec for the blindfold attempt that Update
		// makes.
		RandomEvent();

		Resources.Load<GameObject>("Prefab/StaffRoom/PREFAB_OPEN_UNDER_BED_DRAW_CARDBORD");
		
	}



	void OnApplicationPause(bool pauseStatus) {

	}

	/// <summary>
	/// Sets up the current place from GameData. The map button stays hidden until FLG_GET_MAP is
	/// set. The ED_1 to ED_4 and OP places lock input and hide the UI. Every other place is
	/// reported to analytics, gets the header and a room-name label, and has input unlocked. The
	/// method then starts or stops the environmental BGM and finally runs a non-title entry event.
	/// </summary>
	private void SetScene() {

		if (!GameData.GetInstance().GetEventFlg("FLG_GET_MAP")) {

			//MAPに行く前に退場エンドしている人はMAPのアイコン消す
			UIController ui = GameObject.Find ("Canvas").GetComponent<UIController> ();
			ui.UndisplayMapButton ();
		}


		Dictionary<string, SceneData.Param> dic = GameData.GetInstance ().GetSceneDic ();
		string place_key = GameData.GetInstance ().GetNowPlaceKey (); 
		if (place_key.Equals ("ED_1") || place_key.Equals ("ED_2") || place_key.Equals ("ED_3") || place_key.Equals ("ED_4")
			|| place_key.Equals ("OP")) {

			UIController ui = GameObject.Find ("Canvas").GetComponent<UIController> ();
			ui.NotActive ();
			GameData.GetInstance ().CanTouchFlg = false;
			GameData.GetInstance ().CanPushUIFlg = false;


		} else {
			AnalyticsManager a_m = GameObject.Find ("GAv4").GetComponent<AnalyticsManager> ();
			a_m.SendScene (place_key);

			UIController ui = GameObject.Find ("Canvas").GetComponent<UIController> ();
			ui.DisplayHeader ();

			if (place_key.Equals ("ED_1") || place_key.Equals ("ED_2") || place_key.Equals ("ED_3") || place_key.Equals ("ED_4")
				|| place_key.Equals ("OP")) {

			} else {
				///ルームネーム表記
				var pref = Resources.Load<GameObject>("Prefab/RoomName");
				// The label becomes the Canvas's first child. Unity UI draws later siblings on
				// top, so the label sits under the rest of the UI.
				GameObject instance = Instantiate(pref,Vector3.zero,Quaternion.identity);
				instance.transform.SetParent(GameObject.Find("Canvas").transform, false);
				instance.transform.SetAsFirstSibling ();
				instance.GetComponentInChildren<Text>().text = dic[GameData.GetInstance().SceneString].room_name;
			}

			// Input is unlocked before the entry event below, so an entry event can lock it again
			// through SetEvent.
			GameData.GetInstance ().CanTouchFlg = true;
			GameData.GetInstance ().CanPushUIFlg = true;

		}

		//事前にロードしているクリップを指定してBGMを再生
		if (string.Empty != dic [GameData.GetInstance ().SceneString].bgm_name) {
			// An empty bgm_name instead stops the environmental BGM and resets it.
			SoundController.GetInstance ().PlayEnvironmentalBGM (dic [GameData.GetInstance ().SceneString].bgm_name, dic [GameData.GetInstance ().SceneString].bgm_vol);
		} else {
			//BGMがない時は止める作業をする
			SoundController.GetInstance().StopEnvironmentalBGM();
			SoundController.GetInstance().ResetEnvironmentalBGM();

		}

		//画面入場時にイベントがある場合
		if(!dic[GameData.GetInstance().SceneString].isTitleEvent && dic[GameData.GetInstance().SceneString].event_key != null && string.Empty != dic[GameData.GetInstance().SceneString].event_key)
		{
			// Runs after the flags and BGM are set, so the event's own locks and sounds take
			// effect last.
			Debug.Log("シーンイベント:" + dic[GameData.GetInstance().SceneString].event_key);
			SetEvent(dic[GameData.GetInstance().SceneString].event_key);
			StartEvent();
		}
	}


	/// <summary>
	/// Loads an event without starting it; callers follow with StartEvent. TEXT_ keys only show
	/// GameData's text for the key as a timed message, and MAGATAMA_ keys only grant one free
	/// magatama; neither touches the input flags. Other keys lock touch (unless touch is true) and
	/// UI, clear the message and back button, and rebuild event_dic from every row with this key.
	/// </summary>
	public void SetEvent(string key , bool touch = false) {

		// Stored before the prefix checks, so a following StartEvent sees the prefix and does
		// nothing.
		event_key = key;

		//テキストイベントの場合は指定したメッセージを出す
		if (key.StartsWith("TEXT_")) {
			string context = GameData.GetInstance().GetTextEventContext(key);
			if(context != string.Empty) {
				ShowMsg(context,string.Empty);
			} else {
				Debug.LogError("テキストメッセージが表示されていないようです");
			}
			return;
		}

		if (key.StartsWith ("MAGATAMA_")) {
			GetMagatama();
			return;
		}

		//テキストイベント以外はイベント中にボタンが押せないようにする
		if (!touch) {
			GameData.GetInstance().CanTouchFlg = false;
		}
		//UIも押せないようにする（UI側ではキーを見て、チュートリアル中だけは出していいようにしてある）
		GameData.GetInstance().CanPushUIFlg = false;

		// Cancelling the countdown keeps a previous message's expiry from calling SetEventNo on
		// this new event.
		msg_remaining_sec = -1;
		Message.SetActive(false);
		FullImageBackBtn.SetActive (false);


		event_dic.Clear ();

		//初めから一番最初から
		event_context_no = 1;


		// Scans all rows on every call. Because rows are keyed by no, they may appear in any
		// order.
		foreach (EventData.Param p in data.list) {

			if (p.event_key.Equals(key)) {
				if(!event_dic.ContainsKey(p.no)) {
					event_dic.Add(p.no, p);
				} else {
					Debug.LogError("イベントのキー重なってるっぽい:" + key + ":" + p.no);
				}
			}
		}

	}

	/// <summary>
	/// Runs only the current step and leaves advancing to the handler. A step number with no row is
	/// logged, and the event stops there with whatever input locks are in place. A content type
	/// that matches no branch also runs nothing.
	/// </summary>
	public void StartEvent() {

		if(string.Empty == event_key)
		{
			return;
		}
		//テキストイベントと勾玉の場合はメソッドだけの処理は行わない
		if (event_key.StartsWith("TEXT_") || event_key.StartsWith("MAGATAMA_")) {
			return;
		}


		if(!event_dic.ContainsKey(event_context_no)) {
			Debug.LogError("イベントキー飛んでる？:" + event_context_no + " event_key:" + event_key);
			return;

		}
		// content names the step type. The row's content and other fields are that type's two
		// arguments, passed as strings and parsed by the handler.
		string content = event_dic[event_context_no].event_content;

		if ( define.EVE_CONTENT_MESSAGE.Equals(content)) {
			ShowMsg(event_dic[event_context_no].content, event_dic[event_context_no].other);
		} else if (define.EVE_CONTENT_FULL_IMAGE.Equals(content)) {
			ShowFullImg(event_dic[event_context_no].content, event_dic[event_context_no].other);
		} else if (define.EVE_GET_ITEM.Equals(content)) {
			GetItem(event_dic[event_context_no].content , event_dic[event_context_no].other);
		} else if (define.EVE_DELAY.Equals(content)) {
			PutDelay(event_dic[event_context_no].content );
		} else if (define.EVE_CREATE_PREFAB.Equals(content)) {
			CreatePrefab(event_dic[event_context_no].content, event_dic[event_context_no].other);
		} else if (define.EVE_END_EVENT.Equals(content)) {
			EndEvent(event_dic[event_context_no].content, event_dic[event_context_no].other);
		} else if (define.EVE_ACTIVE_EVENT_FLG.Equals(content)) {
			ActiveEventFlg(event_dic[event_context_no].content);
		} else if (define.EVE_NONACTIVE_EVENT_FLG.Equals(content)) {
			NonActiveEventFlg(event_dic[event_context_no].content);
		} else if (define.EVE_CHANGE_CAMERA_Y.Equals(content)) {
			ChangeCameraY(event_dic[event_context_no].content);
		} else if (define.EVE_FADE_IN.Equals(content)) {
			FadeIn();
		} else if (define.EVE_FADE_OUT.Equals(content)) {
			FadeOut();
		} else if (define.EVE_ZOOM_CAMERA.Equals(content)) {
			ZoomCamera(event_dic[event_context_no].content);
		} else if (define.EVE_ROTATE_CAMERA_X.Equals(content)) {
			RotateCameraX(event_dic[event_context_no].content);
		} else if (define.EVE_ROTATE_CAMERA_Y.Equals(content)) {
			RotateCameraY(event_dic[event_context_no].content , event_dic[event_context_no].other);
		} else if (define.EVE_CHANGE_SCENE_VALUE.Equals(content)) {
			ChangeSceneValue(event_dic[event_context_no].content);
		} else if (define.EVE_VIBRATE.Equals(content)) {
			StartVibrate(event_dic[event_context_no].content);
		} else if (define.EVE_JUMP_EVENT.Equals(content)) {
			JumpEvent(event_dic[event_context_no].content, event_dic[event_context_no].other);
		} else if (define.EVE_JUMP_EVENT_NO_WHEN_HAS_EVENT_FLG.Equals(content)) {
			JumpEventNOWhenHasEventFlg(event_dic[event_context_no].content, event_dic[event_context_no].other);
		} else if (define.EVE_JUMP_EVENT_NO_WHEN_USE_ITEM.Equals(content)) {
			JumpEventNOWhenUseItem(event_dic[event_context_no].content, event_dic[event_context_no].other);
		} else if (define.EVE_JUMP_EVENT_NO_WHEN_SPECIFIED_FULL_IMG.Equals(content)) {
			JumpEventNOWhenSpecifiedFullImg(event_dic[event_context_no].content, event_dic[event_context_no].other);
		} else if (define.EVE_DESTROY_PREFAB.Equals(content)) {
			DestroyPrefab(event_dic[event_context_no].content);
		} else if (define.EVE_SET_UI_FLG_FALSE.Equals(content)) {
			SwitchUIFlg(false, event_dic[event_context_no].other);
		} else if (define.EVE_SET_UI_FLG_TRUE.Equals(content)) {
			SwitchUIFlg(true, string.Empty);
		} else if (define.EVE_LOAD_SCENE.Equals(content)) {
			LoadScene(event_dic[event_context_no].content);
		} else if (define.EVE_INVISIBLE_FULL_IMG.Equals(content)) {
			InvisibleFullImg();
		} else if (define.EVE_VISIBLE_FULL_IMG.Equals(content)) {
			VisibleFullImg();
		} else if (define.EVE_DELETE_ITEM.Equals(content)) {
			DeleteItem(event_dic[event_context_no].content);
		} else if (define.EVE_SET_OBJECT_TEXTURE.Equals(content)) {
			SetObjectTexture(event_dic[event_context_no].content, event_dic[event_context_no].other);
		} else if (define.EVE_RANDUM_EVENT.Equals(content)) {
			RandumEvent(event_dic[event_context_no].content, event_dic[event_context_no].other);
		} else if (define.EVE_CAMERA_SHAKE.Equals(content)) {
			ShakeCamera(event_dic[event_context_no].content);
		} else if (define.EVE_UPDATE_UI.Equals(content)) {
			UpdateUI(event_dic[event_context_no].content);
		} else if (define.EVE_IMPOSSIBLE_MAP.Equals(content)) {
			ImpossibleMap();
		} else if (define.EVE_PLAY_SE.Equals(content)) {
			PlaySE(event_dic[event_context_no].content,event_dic[event_context_no].other);
		} else if (define.EVE_PLAY_SE_REPEAT.Equals(content)) {
			PlaySERepeat(event_dic[event_context_no].content,event_dic[event_context_no].other);
		} else if (define.EVE_STOP_SE.Equals(content)) {
			StopSE();
		} else if (define.EVE_PLAY_SE_ENVIROMENT.Equals(content)) {
			PlaySEEnviroment(event_dic[event_context_no].content,event_dic[event_context_no].other);
		} else if (define.EVE_PLAY_LOOPING_SE.Equals(content)) {
			PlayLoopingSE(event_dic[event_context_no].content,event_dic[event_context_no].other);
		} else if (define.EVE_STOP_SE_ENVIROMENT.Equals(content)) {
			StopEnviromentSE();
		} else if (define.EVE_GET_ACHIEVEMENT.Equals(content)) {
			SetAchievement(event_dic[event_context_no].content);
		} else if (define.EVE_REDUCE_MAGATAMA.Equals(content)) {
			ReduceMagatama(event_dic[event_context_no].content);
		} else if (define.EVE_SUBMIT_ACHIEVEMENT.Equals(content)) {
			SubmitAchievement(event_dic[event_context_no].content);
		} else if (define.EVE_CHANGE_360VIEW_IMMEDIATE.Equals(content)) {
			Change360ViewImmediate(event_dic[event_context_no].content, event_dic[event_context_no].other);
		} else if (define.EVE_CHANGE_360VIEW_FADE.Equals(content)) {
			Change360ViewFade(event_dic[event_context_no].content, event_dic[event_context_no].other);
		} else if ("MORTUARY_DOLL_EVENT".Equals(content)) {
			MortuaryDollEvent();
		} else if (define.EVE_DISPLAY_AD.Equals(content)) {
			DisplayAd();
		} else if (define.EVE_UNUSE_ITEM.Equals(content)) {
			UnUseItem();
		} else if (define.EVE_UPDATE_IN_SPHERE.Equals(content)) {
			UpdateInSphere();
		}
	
	}

	/// <summary>
	/// Lets other objects show the full-image back button without ending the event.
	/// </summary>
	public void DisplayBackBtn() {
		FullImageBackBtn.SetActive (true);
	}


	/// <summary>
	/// Advances and dispatches in one call. A run of instant steps therefore executes as nested
	/// calls within the same frame, until a step waits on a timer, a message or the player.
	/// </summary>
	public void SetEventNo() {

		event_context_no++;

		StartEvent ();
	}

	/// <summary>
	/// Switches SceneString, which selects the scene row that EndEvent reads camera_fov from.
	/// Objects under View are then asked to refresh through SetTouchInScene.
	/// </summary>
	private void ChangeSceneValue(string scene_no) {
		GameData.GetInstance ().SceneString = scene_no;

		if (null != GameObject.Find ("View")) {
			GameObject.Find("View").BroadcastMessage("SetTouchInScene", SendMessageOptions.DontRequireReceiver );
		}

		SetEventNo ();

	}

	//メッセージを表示するのです
	private void ShowMsg(string msg , string prm) {
		// prm "not" keeps the message up until it is replaced; anything else starts the
		// SHOW_TEXT_SECOND countdown. ShowMsg never advances the script itself: Update does that
		// when the countdown ends.
		if (prm.Equals ("not")) {
			//ずっと表示するイベント
			msg_remaining_sec = 100;
		} else {
			msg_remaining_sec = define.SHOW_TEXT_SECOND;
		}
		Message.SetActive (true);
		Message.transform.FindChild ("Text").GetComponent<Text> ().text = msg;
	}

	//フルイメージを表示するのです
	private void ShowFullImg(string img_name , string atlas_name) {

		// Loads every sprite under Event/<atlas_name> and picks the one whose name equals
		// img_name. When none matches, Array.Find returns null and the Image shows no sprite. The
		// script advances at once.
		FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;

		//口とか目とかがパック（Atlas）になっている場合
		Sprite[] sprites_list = Resources.LoadAll<Sprite>("Event/" + atlas_name);
		FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().sprite = Array.Find (sprites_list, (sprite) => sprite.name.Equals(img_name));


		SetEventNo ();
	}

	//アイテムを取得
	private void GetItem(string item_name , string text) {
		
		// Grants and shows an item or archive entry, chosen by prefix. item_ names come from the
		// item atlas. archive_picture_ names come from Album. Other archive_ names and unprefixed
		// names come from Archive. Only item_ and archive_ names are recorded in GameData. The
		// message text is set directly, so msg_remaining_sec is untouched and timers handle hiding
		// and the advance.
		Item.SetActive(true);

		///1.アイテムモードか、
		//　アーカイブモードかを見て、それぞれのマップからスプライトを探索し、アイテムを決定する。

		//("item_"から始まる場合はアイテム）
		Sprite[] sprite_list = new Sprite[] { };

		// ITEM ○○○
		if (item_name.StartsWith ("item_")) {
			//アイテムを取得させる
			GameData.GetInstance().SetItemGet(item_name);
			SoundController.GetInstance().PlaySEWithVolume(define.GET_ITEM_SOUND_NO, 1.0f);

			sprite_list = Resources.LoadAll<Sprite>("img/item/item");

			//１部のみイメージが違うものがあるので、見つからなかった場合は探索ファイルを別のものにする
			if(null == Array.Find (sprite_list, (sprite) => sprite.name.Equals(item_name))) {
			// Example: a name missing from item but present in item2 is found on this second load.
			// A name missing from both leaves the sprite null.
			sprite_list = Resources.LoadAll<Sprite>("img/item/item2");
			}

		//アーカイブの場合は
		} else if (item_name.StartsWith ("archive_")) {

			//アイテムを取得させる
			GameData.GetInstance().SetArchiveGet(item_name);
			
			//アーカイブした後の処理
			if (item_name.StartsWith ("archive_picture_")) {

				sprite_list = Resources.LoadAll<Sprite>("img/item/Album");


			} else {
				
				SoundController.GetInstance().PlaySEWithVolume("25", 1.0f);
				sprite_list = Resources.LoadAll<Sprite>("img/item/Archive");
			}

		} else {
			
			SoundController.GetInstance().PlaySEWithVolume("25", 1.0f);
			sprite_list = Resources.LoadAll<Sprite>("img/item/Archive");
		}

		//共通処理＝保存して、セットアウトする

		Message.SetActive(true);
		Message.transform.FindChild ("Text").GetComponent<Text> ().text = text;

		Item.transform.FindChild ("Image").GetComponent<Image> ().sprite = Array.Find (sprite_list, (sprite) => sprite.name.Equals(item_name));

		//アイテムとメッセージの消去
		Observable.Timer (TimeSpan.FromSeconds (define.SHOW_TEXT_SECOND)).Subscribe (_ => {
			Item.SetActive(false);
		}
		);
		Observable.Timer (TimeSpan.FromSeconds (define.SHOW_TEXT_SECOND)).Subscribe (_ => {
			Message.SetActive(false);
		}
		);
		Observable.Timer (TimeSpan.FromSeconds (define.SHOW_TEXT_SECOND)).Subscribe (_ => {
			SetEventNo();
		}
		);


		//一つでもアーカイブを見ていないものがあれば取得
		bool isGetArchiveAll = true;
		// Counts as complete when every entry is true, skipping archive_magazine_clip_2 and
		// archive_magazine_clip_3. Example: all true except archive_magazine_clip_2 is complete,
		// but any other false entry is not. The check runs on every call, including item_ pickups.
		Dictionary<string,bool> hasArchiveDic = GameData.GetInstance().GetHasArchiveDic();
		foreach(string hasarchive_key in hasArchiveDic.Keys) {
			
			if(!hasArchiveDic[hasarchive_key]) {
				//残り2つがクリッピングデータ
				if(hasarchive_key.Equals("archive_magazine_clip_2") || hasarchive_key.Equals("archive_magazine_clip_3")) {
					continue;
				}
				
				isGetArchiveAll = false;
				break;
			}
		}
		//全てのアーカイブを手にしていたらポイントゲット
		if(isGetArchiveAll) {
			// Submitted without advancing, since the timer above already advances the script.
			SubmitAchievementInNotEvent("18");
		}
	}


	//ディレイをかける
	private void PutDelay(string str_delay_sec) {
		
		// Parses content as seconds. A valid value waits that long on a timer before advancing; an
		// unparseable one is logged and the script advances at once.
		float delay_sec = 0;
		if (float.TryParse (str_delay_sec, out delay_sec)) {
			//時間経過の処理を追加
			
			Observable.Timer (TimeSpan.FromSeconds (delay_sec)).Subscribe (_ => {
				//イベントコンチェンジ
				SetEventNo();
			});
		} else {
			Debug.LogError("ディレイの時間がfloatにできません:"+delay_sec + " EVENT:" + event_key + " NO:" + event_context_no);
			//とりあえずすすめて終わる
			SetEventNo();
		}
		
	}	//時間だけ止める
	
	//プレハブなどを作る

	
	private void CreatePrefab(string prefab_name,string parent_info) {
		
		//今表示しているプレファブのシーンから取得
		string pref_folder_key = GameData.GetInstance ().GetNowPlaceKey (); 
		
		// Looks first in Prefab/<place key>/ and then in Prefab/Common/. When neither holds the
		// prefab, it logs and advances. On success this handler does not advance the script.
		GameObject prefab = null;
		if (null != Resources.Load<GameObject> ("Prefab/" + pref_folder_key + "/" + prefab_name)) {
			//存在した場合は最優先
			prefab = Resources.Load<GameObject> ("Prefab/" + pref_folder_key + "/" + prefab_name);
			
		} else if (null != Resources.Load<GameObject> ("Prefab/Common/" + prefab_name)) {
			//シーン共通アレイイメージ
			prefab = Resources.Load<GameObject> ("Prefab/Common/" + prefab_name);
		} else {
			//ない場合は処理を先に進める
			Debug.LogError ("作成するプレハブがありません:Prefab/" + pref_folder_key + "/" + prefab_name + " EVENT:" + event_key + " NO:" + event_context_no);
			SetEventNo();
			return;
		}
		
		GameObject instance = Instantiate(prefab,Vector3.zero,Quaternion.identity);
		
		// The instance takes the bare prefab name, which lets DestroyPrefab find it later with
		// GameObject.Find.
		instance.name = prefab_name;

		//親の指定がない場合はフルイメージの下に設定
		if (parent_info == string.Empty) {
			// parent_info rules: empty puts the instance under FullImgObj, and "first" leaves it
			// at the scene root. An integer puts it under FullImgObj at that sibling index. Any
			// other text names the parent to look up; an unknown name is logged and the instance
			// stays at the root.
			instance.transform.SetParent(FullImgObj.transform, false);
		} else {

			if (parent_info.Equals("first")) {

			} else {
				int parent_number = 0;
				if (int.TryParse (parent_info, out parent_number)) {
					instance.transform.SetParent(FullImgObj.transform, false);
					// Sibling order sets drawing order in UI, so "0" places the prefab behind
					// FullImgObj's other children.
					instance.transform.SetSiblingIndex(parent_number);
				} else if(null != GameObject.Find(parent_info)) {
					//指定した親の下に作成
					instance.transform.SetParent(GameObject.Find(parent_info).transform, false);
				} else {
					Debug.LogError("prefabの親オブジェクト名がおかしい:" + parent_info + " EVENT:" + event_key + " NO:" + event_context_no);
				}
				
			}
			
		}
		
	}

	//イベントを終了する
	public void EndEvent(string all_param , string event_name="") {

		// Ends the current event and restores state from a comma list of flags in all_param:
		// isNotEndPrefab, isDspBackBtn, isDspImg, isNotEndFullImg, isNotTouch, isNotUI, isNotMap,
		// isMap, isNotCamera and isNext. With an empty list, as from the back button, prefabs are
		// destroyed and the back button hidden. The full image stays visible only for a fixed
		// camera. Touch and UI are unlocked, the camera is reset and event_key is cleared.
		Message.SetActive(false);
		msg_remaining_sec = -1;
		Item.SetActive(false);

		// Tokens are matched exactly, since Split does not trim them. "isNext, isNotUI" therefore
		// yields " isNotUI" with a leading space.
		string[] param_array = all_param.Split(',');	//余計なスペースも消しておく
		List<string> param_list = new List<string>();
		param_list.AddRange(param_array);

//		isEndPrefab:PrefabCreateで作ったものまで消す判定
		if (param_list.Contains("isNotEndPrefab")) {

		} else {
		
			//まずはプレハブを全削除
			FullImgObj.BroadcastMessage("EndEventInDestoryPrefabOnly",SendMessageOptions.DontRequireReceiver );
		}


		// Below, a camera_fov of 0 marks a fixed-camera scene. Any other value marks a moving
		// camera and is also the field of view restored later.
		Dictionary<string,SceneData.Param> dic = GameData.GetInstance().GetSceneDic();

		//戻るボタンの処理 isDspBackBtn
		if (param_list.Contains("isDspBackBtn")) {

			// With isDspBackBtn, a shown image with a moving camera keeps both the button and the
			// image. A hidden image with a fixed camera shows the button. Otherwise a fixed camera
			// or isNotEndFullImg forces the image on, and in every other case it is hidden. The
			// last three branches leave the button as it was.
			if(FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().isActiveAndEnabled && dic[GameData.GetInstance().SceneString].camera_fov != 0) {
				//2回戻るボタンの場合
				FullImageBackBtn.SetActive (true);
				FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;


			} else if(!FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().isActiveAndEnabled && dic[GameData.GetInstance().SceneString].camera_fov == 0) {

				//固定カメラの場合は元々画像なしが原則なので、後ろで前の画像がある場合
				FullImageBackBtn.SetActive (true);

			} else if(dic[GameData.GetInstance().SceneString].camera_fov == 0) {
				//BGが消える処理が固定カメラで入っているので、強制的に表示
				FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;


			} else if(param_list.Contains("isNotEndFullImg")) {
				//カメラが動いている画面の場合　はっきりしないとき？
				FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;

			} else {
				FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().enabled = false;
			}



		} else {
			// Without isDspBackBtn the button is hidden. The image stays for a fixed camera,
			// isDspImg or isNotEndFullImg, and is hidden otherwise.
			FullImageBackBtn.SetActive (false);

			//固定カメラの場合は元々画像なしが原則なので、後ろで前の画像がある場合
			if(dic[GameData.GetInstance().SceneString].camera_fov == 0) {
				FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;


			} else  if(param_list.Contains("isDspImg")) {
				//カメラが動いている画面で、フルイメージを表示したままにするとき
				FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;

			} else if(param_list.Contains("isNotEndFullImg")) {
				//カメラが動いている画面の場合で、戻るボタンがない場合
				FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;

			} else {
				FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().enabled = false;
			}
		}
	
		//イベントのタッチ設定を変更
		if (param_list.Contains("isNotTouch")) {
			// Both input flags are set on every END step, so leaving out isNotTouch or isNotUI
			// unlocks that input.
			GameData.GetInstance().CanTouchFlg = false;
		} else {
			GameData.GetInstance().CanTouchFlg = true;
		}

		//UI
		if (param_list.Contains("isNotUI")) {
			GameData.GetInstance().CanPushUIFlg = false;
		} else {
			GameData.GetInstance().CanPushUIFlg = true;
		}

		//マップボタンの表示
		if (param_list.Contains("isNotMap")) {
			// isMap is applied after isNotMap, so a list with both ends with the map button on.
			UIController ui = GameObject.Find ("Canvas").GetComponent<UIController> ();
			ui.ChangeMapBtn (false);
		}

		if (param_list.Contains("isMap")) {
			UIController ui = GameObject.Find ("Canvas").GetComponent<UIController> ();
			ui.ChangeMapBtn (true);
		}

		//カメラの持ち帰り処理

		if (!param_list.Contains ("isNotCamera") && null != GameObject.Find ("CameraObject/Main Camera")) {
			//Fovを戻す
			GameObject.Find ("CameraObject/Main Camera").GetComponent<Camera> ().fieldOfView = dic [GameData.GetInstance ().SceneString].camera_fov;
			//角度を戻す（横軸）
			GameObject p = GameObject.Find ("CameraObject");
			// Pitch is zeroed while yaw and roll are kept, which undoes RotateCameraX and leaves
			// the facing direction alone.
			p.transform.eulerAngles = new Vector3 (0.0f, p.transform.eulerAngles.y,p.transform.eulerAngles.z);
		}

		//イベント名指定ある場合はそっち優先
		if (event_name != null && string.Empty != event_name) {
			// A named follow-up event takes precedence over isNext. It starts on the
			// EventController found on the "Manager" object.
			GameObject.Find ("Manager").GetComponent<EventController> ().SetEvent (event_name);
			GameObject.Find ("Manager").GetComponent<EventController> ().StartEvent ();
		} else {
			//次のイベントをどうするか
			if (param_list.Contains ("isNext")) {
				// isNext lets an END step restore input mid-script and carry on with the next
				// step.
				SetEventNo ();
			} else {
				// Clearing the key makes later StartEvent calls do nothing until SetEvent runs.
				event_key = string.Empty;
			}
		}

	}
	
	//イメージ画面から戻る
	public void PushReturnBtnFromFullImg() {
		
		//ボタンを押して0.2秒くらいから表示する
		Observable.Timer (TimeSpan.FromSeconds (0.2f)).Subscribe (_ => EndEvent(string.Empty,string.Empty) );

	}
	
	//指定したフラグのトリガーをオンにする
	private void ActiveEventFlg(string event_name) {
		// After the flag is set, objects under View and FullImgCanvas receive SetTouchInFlg, so
		// flag-dependent touch areas update before the next step.
		GameData.GetInstance ().SetEventFlg (event_name);
		
		
		if (null != GameObject.Find ("View")) {
			GameObject.Find("View").BroadcastMessage("SetTouchInFlg", SendMessageOptions.DontRequireReceiver );
		}
		if (null != GameObject.Find ("FullImgCanvas")) {
			GameObject.Find("FullImgCanvas").BroadcastMessage("SetTouchInFlg", SendMessageOptions.DontRequireReceiver );
		}

		
		SetEventNo ();
	}
	
	//指定したフラグのトリガーをオフにする
	private void NonActiveEventFlg(string event_name) {
		// Sends the same broadcast as ActiveEventFlg, after clearing the flag instead.
		GameData.GetInstance ().SetNonActiveEventFlg (event_name);


		if (null != GameObject.Find ("View")) {
			GameObject.Find("View").BroadcastMessage("SetTouchInFlg", SendMessageOptions.DontRequireReceiver );
		}
		if (null != GameObject.Find ("FullImgCanvas")) {
			GameObject.Find("FullImgCanvas").BroadcastMessage("SetTouchInFlg", SendMessageOptions.DontRequireReceiver );
		}
		
		SetEventNo ();
	}
	
	//CAMERAを横にスライドさせる
	//値は文字で入る
	private void ChangeCameraY(string angle) {
		// Sets the rig's absolute rotation to (0, y, 0), which also zeroes pitch and roll. A bad
		// value is logged, and the script still advances.
		float y_degree = 0;
		if (float.TryParse (angle, out y_degree)) {
			GameObject.Find ("CameraObject").transform.eulerAngles = new Vector3 (0.0f, y_degree, 0.0f);
		} else {
			Debug.LogError("ChangeCameraYの値がおかしい");
		}
		
		SetEventNo ();
	}
	
	//カメラを縦に回転させる
	//値は文字で入る
	private void RotateCameraX(string angle) {
		// Starts the pitch animation on a 10 ms timer and advances at once, so later steps run
		// while the camera moves.
		float rotate = 0;
		if (float.TryParse (angle, out rotate)) {
			//時間経過の処理を追加
			float startTime = Time.time;
			Observable.Timer (TimeSpan.FromSeconds (0.010)).Subscribe (_ => {
				PlayRotateAnimX(rotate , startTime);
			});
		} else {
			Debug.LogError("RotateCameraXの値がおかしい");
		}
		
		SetEventNo ();
	}
	
	/// <summary>
	/// Unity reports eulerAngles.x in the range 0 to 360, so the comparison uses that range: a
	/// pitch of -10 reads as 350, and a target of 20 then takes the snap branch. A target above the
	/// current reading slerps, with the fraction set to the seconds since startTime. Each call
	/// starts from the current rotation, and once a second has passed Slerp reaches the target and
	/// rescheduling stops.
	/// </summary>
	private void PlayRotateAnimX(float rotate ,float startTime) {
		
		GameObject cObj = GameObject.Find ("CameraObject");

		//プラスとマイナスにとで足さなきゃ終わりがあったりなかったりの違いがあるから
		if (rotate <= cObj.transform.eulerAngles.x) {
			cObj.transform.eulerAngles = new Vector3 (rotate,cObj.transform.eulerAngles.y,cObj.transform.eulerAngles.z);
		} else {

		Quaternion target_rotation = Quaternion.Euler(rotate, cObj.transform.eulerAngles.y, cObj.transform.eulerAngles.z);
			float time = Time.time - startTime;
			cObj.transform.rotation = Quaternion.Slerp(cObj.transform.rotation, target_rotation, time);
			if (time < 1) {
				Observable.Timer (TimeSpan.FromSeconds (0.010)).Subscribe (_ => {
					PlayRotateAnimX(rotate , startTime);
				});
			}


		}
		
	}
	
	//カメラを横に回転させる
	//値は文字で入る
	//秒数も文字で入る
	private void RotateCameraY(string angle ,string s_time) {
		// Both content (the target yaw) and other (seconds) must parse. The seconds are a wait
		// before the animation starts, not its length, and the script advances immediately.
		float rotate = 0;
		float time = 0;


		if (float.TryParse (angle, out rotate) && float.TryParse(s_time ,out time)) {
			GameObject obj = GameObject.Find ("CameraObject");
			
			if (obj.transform.eulerAngles.y < rotate) {
				isPlusRotate = true;
			} else {
				isPlusRotate = false;
			}
			
			//時間経過の処理を追加
			float startTime = Time.time;
			Observable.Timer (TimeSpan.FromSeconds (time)).Subscribe (_ => {
				PlayRotateAnimY (rotate ,startTime,time);
			});
			
		} else {
			Debug.LogError("RotateCameraYの値がおかしい");
		}
		
		SetEventNo ();
	}
	
	
	
	
	
	/// <summary>
	/// While input is locked, each tick turns 30% of the remaining angle and reschedules after 1
	/// ms. Once CanTouchFlg is true, the yaw snaps to the target and the chain stops. Example: 90
	/// degrees left becomes 63, then about 44.
	/// </summary>
	private void PlayRotateAnimY(float rotate ,float startTime , float time) {
		
		GameObject cObj = GameObject.Find ("CameraObject");
		
		if (GameData.GetInstance ().CanTouchFlg) {
			//瞬時に回転させる場合
			cObj.transform.eulerAngles = new Vector3 (cObj.transform.eulerAngles.x, rotate, cObj.transform.eulerAngles.z);
		} else {
			//回転させを徐々に動かす場合
			Vector3 th = cObj.transform.eulerAngles;
			Quaternion target_rotation = Quaternion.Euler(th.x, rotate, cObj.transform.eulerAngles.z);
			cObj.transform.rotation = Quaternion.Slerp (cObj.transform.rotation, target_rotation, 0.3f);

			Observable.Timer (TimeSpan.FromSeconds (0.001f)).Subscribe (_ => {
				PlayRotateAnimY (rotate ,startTime,time);
			});
		}
		
	}
	
	private void RepeatCameraRotateAnimY(float rotate ,float startTime) {
		
	}
	
	//Fadeinの処理
	private void FadeIn() {
		
		
		// Spawns the FADE_IN prefab at the root and advances without waiting.
		var pref = Resources.Load<GameObject>("Prefab/Common/FADE_IN");
		GameObject instance = Instantiate(pref,Vector3.zero,Quaternion.identity);
		
		instance.name = "FADE_IN";
		
		SetEventNo ();
	}
	
	//fadeout
	private void FadeOut() {
		
		
		// The instance is renamed FADE_OUT, so a DestroyPrefab step with that name can remove it.
		// The script resumes after 0.5 seconds.
		var pref = Resources.Load<GameObject>("Prefab/Common/FADE_OUT_NOT_DELETE");
		GameObject instance = Instantiate(pref,Vector3.zero,Quaternion.identity);
		
		instance.name = "FADE_OUT";
		
		Observable.Timer (TimeSpan.FromSeconds (0.5)).Subscribe (_ => {
			SetEventNo ();
		});
		
	}
	
	/// <summary>
	/// Only zooms in: a target above the current field of view is logged and skipped. The zoom runs
	/// on timers while the script advances at once.
	/// </summary>
	private void ZoomCamera(string str_fov) {
		float fov = 0;
		
		if (float.TryParse (str_fov, out fov)) {
			
			if(GameObject.Find ("CameraObject/Main Camera").GetComponent<Camera> ().fieldOfView < fov) {
				//ここでは処理してはいけない状態
				Debug.LogError("ZoomCamera でズームになってない: EVENT:" + event_key + " NO:" + event_context_no);
			} else {
				Observable.Timer (TimeSpan.FromSeconds (0.010)).Subscribe (_ => {
					RepeatCameraZoom(fov);
				});
			}
		} else {
			
			Debug.LogError("ZoomCamera の値が変: EVENT:" + event_key + " NO:" + event_context_no);
			
		} 		
		SetEventNo ();
	}
	
	/// <summary>
	/// Lowers the field of view by one per 10 ms tick until it is no longer above fov, so it can
	/// stop up to one below the target. Example: going from 60 to 40.5 takes 20 ticks and ends at
	/// 40.
	/// </summary>
	private void RepeatCameraZoom(float fov) {
		if (fov < GameObject.Find ("CameraObject/Main Camera").GetComponent<Camera> ().fieldOfView) {
			GameObject.Find ("CameraObject/Main Camera").GetComponent<Camera> ().fieldOfView -= 1;
			Observable.Timer (TimeSpan.FromSeconds (0.010)).Subscribe (_ => {
				RepeatCameraZoom (fov);
			});
		}
		
	}
	
	//バイブレーションをする
	private void StartVibrate(string str_sec) {
		
		//バイブレーションがOFFの時は終了
		if (!GameData.GetInstance ().IsVIBRATE) {
			SetEventNo ();
			return;
		}
		
		// With vibration on and a valid integer, the script advances first, and then
		// Handheld.Vibrate and VibrateScript.vibrate run with that value. With vibration off, the
		// script advances without vibrating.
		int sec = 0;
		if (int.TryParse (str_sec, out sec)) {
			
			SetEventNo ();
			
			Handheld.Vibrate ();
			VibrateScript.vibrate(sec);
			
		} else {
			
			Debug.LogError("StartVibrate の値が変: EVENT:" + event_key + " NO:" + event_context_no);
			
		}
	}

	//途中からイベントを始める（長すぎる場合に分割するとき使う）
	private void JumpEvent(string event_name , string str_event_no) {

		// Switches to another event at exactly step event_no: SetEvent resets the step to 1, and
		// this line overwrites it. The conditional jumps subtract one, but this one does not,
		// because StartEvent is called directly.
		int event_no = 0;
		if (int.TryParse (str_event_no, out event_no)) {
			SetEvent(event_name);
			event_context_no = event_no;
			Debug.Log("JumpEvent:" + event_name);

			StartEvent ();
		} else {
			Debug.LogError("JumpEvent の値が変: EVENT:" + event_key + " NO:" + event_context_no);
		}
		
	}

	//フラグがある場合にジャンプする
	private void JumpEventNOWhenHasEventFlg(string flg_name , string jump_event_no) {

		// With the flag set, "12" stores 11 and SetEventNo turns it into 12. Without the flag, the
		// next step runs.
		if (GameData.GetInstance ().GetEventFlg (flg_name)) {
			int event_no = 0;
			if (int.TryParse (jump_event_no, out event_no)) {
				event_context_no = event_no -1;
			} else {
				Debug.LogError("JumpEventWhenHasEventFlg のジャンプする値が変: EVENT:" + event_key + " NO:" + event_context_no);
				return;
			}
		}

		SetEventNo ();
	}

	/// <summary>
	/// Jumps when GameData's selected item (SetItem) equals item_name, using the same minus-one
	/// rule. Otherwise the next step runs.
	/// </summary>
	private void JumpEventNOWhenUseItem(string item_name , string jump_event_no) {

		//現在選択しているアイテムによってジャンプするとき
		if (GameData.GetInstance ().SetItem.Equals (item_name)) {
			int event_no = 0;
			if (int.TryParse (jump_event_no, out event_no)) {
				event_context_no = event_no - 1;

				//イベント全体が止まるので、次のイベント用を実行させる
				SetEventNo ();
			} else {
				Debug.LogError("JumpEventWhenUseItem のジャンプする値が変: EVENT:" + event_key + " NO:" + event_context_no);
				return;
			}

		} else {
			SetEventNo ();
		}
	}

	
	/// <summary>
	/// An empty texture name jumps whenever the full image is visible. A non-empty name also
	/// requires the visible sprite's name to match. The jump uses the minus-one rule, and a
	/// non-match runs the next step.
	/// </summary>
	private void JumpEventNOWhenSpecifiedFullImg(string full_img_texture_name , string jump_event_no) {
		
		//full_img_texture_nameが空の場合はtrueの条件として書いておく
		if (string.Empty == full_img_texture_name) {
			if (FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().isActiveAndEnabled) {
				int event_no = 0;
				if (int.TryParse (jump_event_no, out event_no)) {
					event_context_no = event_no - 1;
					//イベント全体が止まるので、次のイベント用を実行させる
					SetEventNo ();
				} else {
					Debug.LogError("JumpEventNOWhenSpecifiedFullImg のジャンプする値が変: EVENT:" + event_key + " NO:" + event_context_no);
					return;
				}
			} else {
				SetEventNo ();
			}
		} else if (FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().sprite.name.Equals (full_img_texture_name)
		    && FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().isActiveAndEnabled) {
			int event_no = 0;
			if (int.TryParse (jump_event_no, out event_no)) {
				event_context_no = event_no - 1;
				//イベント全体が止まるので、次のイベント用を実行させる
				SetEventNo ();
			} else {
				Debug.LogError("JumpEventNOWhenSpecifiedFullImg のジャンプする値が変: EVENT:" + event_key + " NO:" + event_context_no);
				return;
			}

		} else {
			SetEventNo ();
		}
		
	}
	
	
	//指定したプレハブを消す
	private void DestroyPrefab(string prefab_name) {
		
		// GameObject.Find returns an active object by name, which matches the names CreatePrefab
		// gives. Unity performs Destroy at the end of the frame, so the object still exists for
		// steps that run synchronously after this one.
		if (null != GameObject.Find (prefab_name)) {
			Destroy (GameObject.Find (prefab_name));
		}
		
		SetEventNo ();
	}
	
	//UIボタンが押されるフラグを操作する
	private void SwitchUIFlg(bool flg , string option) {
		
		// Disabling UI with an empty option also closes any open popup. The FALSE step passes its
		// other column as the option, so any text there keeps the popup open.
		GameData.GetInstance ().CanPushUIFlg = flg;
		
		if (!flg && string.Empty == option) {
			UIController ui = GameObject.Find ("Canvas").GetComponent<UIController> ();
			ui.ClosePopup (false);
		}
		
		SetEventNo ();
	}
	
	//シーンを読み込む
	private void LoadScene(string scene_name) {
		
		//ロード前に削除する
			Destroy(GameObject.Find("MainThreadDispatcher"));
		// The MainThreadDispatcher object is destroyed before loading. The target is stored in
		// SceneString, which Start and SetScene read, and the script does not advance.
		GameData.GetInstance ().SceneString = scene_name;
		
		GlobalObject.LoadLevelWithString(define.SCENE_NAME_GAME, define.SCENE_OPT_GAME);
		
	}

	//メインイメージを不可視状態にする
	private void InvisibleFullImg() {
		// EndEvent and JumpEventNOWhenSpecifiedFullImg read this enabled state.
		FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().enabled = false;
		SetEventNo ();	
	}
	
	//メインイメージを可視状態にする
	private void VisibleFullImg() {
		FullImgObj.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;
		SetEventNo ();	
	}

	//アイテムを削除
	private void DeleteItem(string item_name) {
		
		// Removes the item and clears the current selection, then redraws the icons and advances.
		GameData.GetInstance ().DeleteItem (item_name);
		GameData.GetInstance ().SetItem = string.Empty;

		UIController ui = GameObject.Find ("Canvas").GetComponent<UIController> ();
		ui.SetUserItemIcon ();
		
		SetEventNo ();	
		
	}
	
	//オブジェクトのスプライトを変更する
	private void SetObjectTexture(string object_name , string texture_info) {
		
		// texture_info has the form "atlas,sprite". The sprite is picked from Event/<atlas> and
		// set on the named object's Image; if no object has that name, it is skipped.
		string[] sprite_info = texture_info.Split(',');	//余計なスペースも消しておく
		
		
		Sprite[] sprites = Resources.LoadAll<Sprite> ("Event/" + sprite_info [0]);
		if (null != GameObject.Find (object_name)) {
			GameObject.Find (object_name).GetComponent<Image> ().sprite = Array.Find (sprites, (sprite) => sprite.name.Equals (sprite_info [1]));
		}
		
		//イベントコンテをナンバーあてしてくり返し
		SetEventNo ();
	}
	
	//ランダムにイベコンを作動させるものを作る
	private void RandumEvent(string event_name , string event_no) {

		Debug.Log("RandumEvent");
		
		// Random.Range(0f, 1f) below 0.1 gives about a one-in-ten chance. Otherwise the next step
		// runs.
		bool isEvent = UnityEngine.Random.Range (0f, 1f) < 0.1f;
		Debug.Log("isEvent:" + isEvent);
		if(isEvent) {
			
			//数値が実装されているかのチェックを先にする
			foreach(char c in event_no) {
				
				// Only digits pass, so signs, spaces and letters advance without leaving the
				// current event. A value that passes yet fails Int32.Parse, such as an empty
				// string or one above Int32.MaxValue, reaches the catch after SetEvent has already
				// switched events.
				if (!('0' <= c && c <= '9')) {
					Debug.Log("event_no:" + event_no);
					Debug.LogError("intにできない");

					SetEventNo() ;
					return;
				}
				
			}
			
			
			SetEvent(event_name);
			try {
				// Starts the chosen event at exactly this step, as JumpEvent does.
				event_context_no = Int32.Parse(event_no);
				StartEvent();
			} catch {
				Debug.Log("event_no:" + event_no);
				Debug.LogError("intにできない");
				SetEventNo(); 
			}
		} else {
			SetEventNo() ;
		}
	}


	//Cameraを揺らす
	private void ShakeCamera(string context) {
		float time = 0;
		if (float.TryParse (context, out time)) {
			
			// Children of FullImgObj get a Shake message, and iTween shakes the main camera by up
			// to 0.5 on x and y for the parsed seconds. With vibration on, the device also
			// vibrates. The script resumes after the same time, and an unparseable time advances
			// at once.
			FullImgObj.BroadcastMessage("Shake", SendMessageOptions.DontRequireReceiver );
			
			if (null != GameObject.Find ("CameraObject/Main Camera")) {
				iTween.ShakePosition (GameObject.Find ("CameraObject/Main Camera"), iTween.Hash ("x", 0.5f, "y", 0.5f, "time", time));
			}
			
			//バイブレーションをつける
			if (GameData.GetInstance ().IsVIBRATE) {
				Handheld.Vibrate ();
				VibrateScript.vibrate (2);
			}
			
			Observable.Timer (TimeSpan.FromSeconds (time)).Subscribe (_ => {
				SetEventNo ();
			});
			
			
		} else {
			SetEventNo ();
		}
		
	}
	
	//UIを更新する
	private void UpdateUI(string key) {
		// Passes key to the UIController on Canvas, then advances.
		UIController ui = GameObject.Find ("Canvas").GetComponent<UIController> ();
		ui.UpdateUI (key);
		SetEventNo ();
		
	}
	
	//マップを無効にする
	private void ImpossibleMap() {
		UIController ui = GameObject.Find ("Canvas").GetComponent<UIController> ();
		ui.ChangeMapBtn (false);
		SetEventNo ();
		
	}
	
	//SEを鳴らす
	private void PlaySE(string se_name,string volume) {
		
		// An unparseable or empty volume plays at 1.0, while an explicit 0 becomes 0.5.
		float ph_volume =0.0f;
		if (float.TryParse (volume, out ph_volume)) {
			//ミュートっぽくしない
			if(ph_volume == 0 ) {
				ph_volume = 0.5f;
			}
			SoundController.GetInstance().PlaySEWithVolume(se_name, ph_volume);
		} else { 
			SoundController.GetInstance().PlaySEWithVolume(se_name, 1.0f);
		}

		SetEventNo ();
	}

	//ループでSEを鳴らす コインの音
	private void PlayLoopingSE(string se_name,string volume) {
		
			// Starts the loop at volume 1.0 and advances.
			SoundController.GetInstance().PlayLoopSEWithVolume(se_name, 1.0f);
		
		SetEventNo ();
	}

	//SEを繰り返す
	private void PlaySERepeat(string bgm_name , string volume) {
		
		// Plays through the BGM channel so the sound repeats. A volume of 0 or an unparseable
		// value plays at 1.0. StopSE ends it by stopping that channel.
		float ph_volume =0.0f;
		if (float.TryParse (volume, out ph_volume)) {
			
			//指定がなければ通常の大きさ
			if(ph_volume == 0 ) {
				ph_volume = 1.0f;
			}
			SoundController.GetInstance().PlayBGMWithVolume(bgm_name , ph_volume);
			
		} else { 
			
			SoundController.GetInstance().PlayBGMWithVolume(bgm_name , 1.0f);
		}
		SetEventNo ();
	}
	
	//ループSEを止める
	private void StopSE() {
		//一時停止ではなく、ストップが一般的にはとられている模様
		SoundController.GetInstance().StopBGM();
		SetEventNo ();
	}
	
	//フルイメージのランダムイベント
	//PictureViewerからのイベントや、他のイベントコントローラの
	//作動時間から、ランダムな時間で表示する
	private void RandomEvent() {
		//1分から3分くらいでランダムに再生する時間を決める（ゲーム開始時のみ）
		event_sec = UnityEngine.Random.Range(60f, 180f);
	}
	
	//画面共通イベント
	private void StartCommonEvent() {
		
	}
	
	
	/// <summary>
	/// Gives up when UI input is locked or a UI panel is open. Because event_sec is already -1, the
	/// blindfold is then skipped for this game rather than postponed. Otherwise it locks input,
	/// hides the message, spawns PREFAB_BLIND_FOLD and sets FLG_BLIND_SHADOW.
	/// </summary>
	private void StartBlindfold() {
		
		//BLIND_FORLD イベント
		if (!GameData.GetInstance ().CanPushUIFlg) {
			return;
		}
		
		//UIがひらいている場合は動作不可にする
		if (GameObject.Find ("Canvas").GetComponent<UIController> ().isOpenUI ()) {
			return;
		}
		
		
		//タッチ
		//UIイベント

		GameData.GetInstance ().CanTouchFlg = false;
		GameData.GetInstance().CanPushUIFlg = false;

		
		Message.SetActive (false);

		
		var pref = Resources.Load<GameObject>("Prefab/Common/PREFAB_BLIND_FOLD");
		GameObject instance = Instantiate(pref,Vector3.zero,Quaternion.identity);
		
		instance.name = "PREFAB_BLIND_FOLD";

		//手をかざしちゃったフラグ
		GameData.GetInstance().SetEventFlg("FLG_BLIND_SHADOW");

		//プレハブ側で開放

	}			

	//環境SEを鳴らす
	private void PlaySEEnviroment(string se_name,string volume) {
		
		// Plays on the environmental channel. A volume of 0 or an unparseable value plays at 0.5.
		float ph_volume =0.0f;
		if (float.TryParse (volume, out ph_volume)) {
			//ミュートっぽくしない
			if(ph_volume == 0 ) {
				ph_volume = 0.5f;
			}
			SoundController.GetInstance().PlayEnvironmentalBGM(se_name, ph_volume);
		} else { 
			SoundController.GetInstance().PlayEnvironmentalBGM(se_name, 0.5f);
		}
		
		SetEventNo ();
	}
	
	//環境SEを止める
	private void StopEnviromentSE() {
		
		
		SoundController.GetInstance().StopEnvironmentalBGM();
		
		SetEventNo ();
	}
	
	//勾玉を取得する
	private void GetMagatama() {
		//入手時の音
		SoundController.GetInstance ().PlaySE ("150" , 0.3f);

		// Called from SetEvent for MAGATAMA_ keys only. Those keys have no steps, so nothing
		// advances.
		GameData.GetInstance ().AddFreeMagatama (1);
	}

	//アチーブメント処理
	private void SetAchievement(string context) {
		// Records through GameData and advances. SetAchievementInNotEvent records the same way
		// without advancing, for callers outside a script.
		GameData.GetInstance ().SetAchievement (context);
		SetEventNo();
	}
	//イベント処理せずに取得させたい
	public void SetAchievementInNotEvent(string context) {
		GameData.GetInstance ().SetAchievement (context);
	}


	//勾玉を削減する(銅貨に両替)
	private void ReduceMagatama(string context) {
		//金貨を銅貨に両替するとき用
		try {
			// Parses the amount and passes it to GameData.ReduceMagatama before advancing.
			int reduce_point = Int32.Parse(context);
			GameData.GetInstance().ReduceMagatama(reduce_point);
			SetEventNo();
		} catch {
		}
	}
	
	//Achievementを送信する
	public void SubmitAchievement(string context) {
		// Sends the achievement to analytics. When GooglePlayConnection.CheckState is true, it
		// also unlocks the Android achievement whose ID GameData maps from context, then advances.
		// SubmitAchievementInNotEvent does the same without advancing.
		GameObject.Find ("GAv4").GetComponent<AnalyticsManager> ().SendGameCenterAchievement (context);
		if (GooglePlayConnection.CheckState ()) {
			SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById (GameData.GetInstance().GetAndroidAchievementID(context));
		}
		SetEventNo();
	}

	//イベント以外からAchievementを送信する
	public void SubmitAchievementInNotEvent(string context) {
		GameObject.Find ("GAv4").GetComponent<AnalyticsManager> ().SendGameCenterAchievement (context);
		if (!GooglePlayConnection.CheckState ()) {
			return;
		}
		SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById (GameData.GetInstance().GetAndroidAchievementID(context));
	}

	//360度処理を呼び出す
	private void Change360ViewImmediate(string all_change_prefab_no , string str_scene_no) {

		// all_change_prefab_no lists polygon suffixes: "1,3" targets View/Sphere/polygon_1 and
		// polygon_3. An unparseable scene number is logged and the script advances.
		int view_scene_no = 0;
		if (!int.TryParse (str_scene_no, out view_scene_no)) {
			Debug.LogError("360度viewチェンジのシーン設定おかしい:" + str_scene_no + " EVENT:" + event_key + " NO:" + event_context_no);
			SetEventNo();
			return;
		}

		string[] prefab_no_array = all_change_prefab_no.Split (',');
		List<string> target = new List<string> ();
		target.AddRange (prefab_no_array);


		foreach(string key in target) {
			if (null != GameObject.Find ("View/Sphere/polygon_" + key)) {
				GameObject.Find ("View/Sphere/polygon_" + key).GetComponent<SphareTextureView> ().ChangeSceneTextureImmediate (view_scene_no);
			}
		}

		SetEventNo ();
	}

	/// <summary>
	/// Works like Change360ViewImmediate but with a fade. When any polygon reports no texture for
	/// the scene, polygons already changed keep their change, and the event is ended and replaced
	/// by its text counterpart.
	/// </summary>
	private void Change360ViewFade(string all_change_prefab_no , string str_scene_no) {

		int view_scene_no = 0;
		if (!int.TryParse (str_scene_no, out view_scene_no)) {
			Debug.LogError("360度view Fadeチェンジのシーン設定おかしい:" + str_scene_no + " EVENT:" + event_key + " NO:" + event_context_no);
			SetEventNo();
			return;
		}

		string[] prefab_no_array = all_change_prefab_no.Split (',');
		List<string> target = new List<string> ();
		target.AddRange (prefab_no_array);
		foreach(string key in target) {
			if (null != GameObject.Find ("View/Sphere/polygon_" + key) ) {

				//データがない場合はfalseが帰ってくる
				if(!GameObject.Find ("View/Sphere/polygon_" + key).GetComponent<SphareTextureView> ().ChangeSceneTextureFade (view_scene_no)) {
					//指定したシーン場所がない場合はテキストへ飛ぶ
					string text_key = event_key.Replace("EVENT", "TEXT");
					// The text key replaces every "EVENT" in the key with "TEXT", so EVENT_X
					// becomes TEXT_X. EndEvent with no flags unlocks input, and the TEXT_ event
					// then shows its message.
					EndEvent (string.Empty , string.Empty);
					SetEvent(text_key);
					StartEvent();
					return;
				}

			}
		}
		SetEventNo ();
	}

	private void MortuaryDollEvent() {
		
		// Adds a MortuaryDollScript to the camera rig and advances at once.
		GameObject.Find ("CameraObject").AddComponent<MortuaryDollScript>();		//人形イベントのように任意のイベントクラスを作成して、いろんな
		//case分岐しているイベンコンを何かしよう！
		SetEventNo ();

	}

	//広告の表示
	private void DisplayAd() {
		// Calls ShowAdfurikunIntersAd(2) on the AdfrikunScript component and advances.
		GameObject.Find ("AdfurikunUtility").GetComponent<AdfrikunScript> ().ShowAdfurikunIntersAd (2);
		SetEventNo ();
	}

	//アイテムを使わなかったときの処理
	private void UnUseItem() {
		// Delegates to the UIController's UnUseItem; this step does not call SetEventNo.
		GameObject.Find ("Canvas").GetComponent<UIController> ().UnUseItem ();

	}

	/// <summary>
	/// Refreshes InSphere's texture before its motion, then advances.
	/// </summary>
	private void UpdateInSphere() {
		GameObject.Find ("View/InSphere").GetComponent<InSphareController>().SetTexture ();
		GameObject.Find ("View/InSphere").GetComponent<InSphareController>().SetMotion ();
		SetEventNo ();
	}

}
