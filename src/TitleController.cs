/*
 * Runs the title scene. Start lays out the background from scene data, then branches on the scene
 * parameter. The game-start value hands control to EventController, and "title" silences audio and
 * shows the title menu at once. Any other value counts as a fresh launch: it shows Attention,
 * blocks touch, and after two seconds fades in, connects to Google Play and shows the menu. UniRx
 * timers chain these steps, and the menu schedules an interstitial ad one second after it appears.
 * Google Play handlers are attached under a static flag and detached in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;
using System;

/// <summary>
/// タイトル
/// </summary>
public class TitleController : MonoBehaviour {

	/// <summary>
	/// Achievement id used by ResetAchievement and by the achievements-loaded listener.
	/// </summary>
	private const string UNLOCK_ACHIEVEMENT_ID_1 = "ACHIEVEMENT_ID_PLACEHOLDER";

	/// <summary>
	/// Holds the child Image that shows flat backgrounds, and it parents touch prefabs in flat
	/// scenes.
	/// </summary>
	[SerializeField]
	private GameObject FullImage;

	/// <summary>
	/// Carries the EventController that ActiveGameManager starts.
	/// </summary>
	[SerializeField]
	private GameObject GameManager;

	// Use this for initialization
	void Start () {
		
		// Runs before the branch, so every path, including game start, sees the scene's layout
		// first.
		SetBackground ();
		string baseScene = GlobalObject.getInstance ().StringParam;
		//ゲーム開始
		if (baseScene.Equals (define.SCENE_OPT_GAME) ) {
			ActiveGameManager();
		}//タイトルに戻る
		else if(baseScene.Equals ("title")) {
			SoundController.GetInstance ().StopEnvironmentalBGM ();
			SoundController.GetInstance ().StopBGM ();
			SoundController.GetInstance ().SwitchSEAudioSource (false);
			DisplayTitleMain ();
		}
		//起動直後
		else { 
			//Attentionの表示
			GameObject Attention = Instantiate( Resources.Load<GameObject>("Prefab/Title/Attention"), Vector3.zero, Quaternion.identity );
			// Named so that DisplayTitleMain can find and destroy it through GameObject.Find.
			Attention.name = "Attention";
			//タップさせない
			GameData.GetInstance().CanTouchFlg = false;

			// Launch timeline: Attention at 0 s, fade-in and Google Play setup at 2 s, title menu
			// at 2.5 s, interstitial ad at 3.5 s.
			Observable.Timer (TimeSpan.FromSeconds (2))
				.Subscribe (_ =>
					{
						//タイトルの表示
						TransformTitleMain();
					});
			//サウンド停止
			SoundController.GetInstance ().StopEnvironmentalBGM ();
			SoundController.GetInstance ().StopBGM ();
			SoundController.GetInstance ().SwitchSEAudioSource (false);
		}
	}

	/// <summary>
	/// Sets the background.
	/// </summary>
	public void SetBackground()
	{
		//シーンデータ取得
		Dictionary<string, SceneData.Param> scene_dic = GameData.GetInstance ().GetSceneDic ();

		//Stringの場合は一度シーンデータを設定する必要があるため設定されたキーが無かったらリターン
		if (string.Empty != GameData.GetInstance ().SceneString && !scene_dic.ContainsKey (GameData.GetInstance ().SceneString)) {
			// Only a non-empty key that is missing from the dictionary returns early. The code
			// below indexes the dictionary with SceneString directly.
			Debug.Log ("そんなシーンない：" + GameData.GetInstance ().SceneString);
			return;
		}
		Debug.Log ("シーン：" + GameData.GetInstance ().SceneString);
		//Float0の場合は背景画像を使用
		if (scene_dic [GameData.GetInstance ().SceneString].camera_fov == 0) {
			//FullImage
			//カメラ関連を削除
			if ((null != GameObject.Find ("CameraObject"))) {
				// A field of view of 0 marks a flat-image scene, so the camera rig and the sphere
				// view are hidden. GameObject.Find only sees active objects, so each one is
				// checked for null first.
				GameObject.Find ("CameraObject").SetActive (false);
			}
			if ((null != GameObject.Find ("View"))) {
				GameObject.Find ("View").SetActive (false);
			}
			Sprite[] loadSprites = Resources.LoadAll<Sprite> ("Background/Background");
			// Picks the sprite whose name equals texture_info. Array.Find returns null when
			// nothing matches, which leaves the Image with no sprite.
			FullImage.transform.FindChild ("Image").GetComponent<Image> ().sprite = Array.Find<Sprite> (loadSprites, sprite => sprite.name.Equals (scene_dic [GameData.GetInstance ().SceneString].texture_info));
			FullImage.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;

			//Touchプレハブが設定されていたら配置
			if (string.Empty != scene_dic [GameData.GetInstance ().SceneString].touch_prefab) {
				GameObject touch_obj = Instantiate (Resources.Load<GameObject> ("Prefab/Touch/" + scene_dic [GameData.GetInstance ().SceneString].touch_prefab), Vector3.zero, Quaternion.identity);
				touch_obj.transform.SetParent (FullImage.transform, false);
				// Sibling index 1 puts the prefab right after FullImage's first child, so in UI
				// draw order it renders above that child and below later ones.
				touch_obj.transform.SetSiblingIndex(1);
			}
			//そうでなければ球体
		} else {
			//カメラ設定
			GameObject.Find ("CameraObject/Main Camera").GetComponent<Camera> ().fieldOfView = scene_dic [GameData.GetInstance ().SceneString].camera_fov;
			GameObject.Find ("CameraObject").transform.eulerAngles = new Vector3 (0, scene_dic [GameData.GetInstance ().SceneString].camera_rotate, 0);
			//球体
			GameObject.Find ("View/Sphere").BroadcastMessage ("SetSceneTexture",SendMessageOptions.DontRequireReceiver);
			//画像表示
			FullImage.transform.FindChild ("Image").GetComponent<Image> ().enabled = false;
			//Touchプレハブが設定されていたら配置
			if (string.Empty != scene_dic [GameData.GetInstance ().SceneString].touch_prefab) {
				GameObject touch_obj = Instantiate (Resources.Load<GameObject> ("Prefab/Touch/" + scene_dic [GameData.GetInstance ().SceneString].touch_prefab), Vector3.zero, Quaternion.identity);
				// Passing false parents the prefab under View while keeping its local position,
				// rotation and scale.
				touch_obj.transform.SetParent (GameObject.Find( "View").transform, false);
			}
		}

	}

	/// <summary>
	/// Transforms to the title main.
	/// </summary>
	private void TransformTitleMain()
	{		
		//FADE_IN
		Instantiate( Resources.Load<GameObject>("Prefab/Common/FADE_IN"), Vector3.zero, Quaternion.identity );

		//googleplay系の設定
		if (!IsInitialized) {
			// IsInitialized is static and is never reset here, so these subscriptions and the
			// connect attempt happen at most once, even across instances.
			GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
			GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
			GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
			GooglePlayManager.ActionAchievementUpdated += OnAchievementUpdated;

			GooglePlayManager.ActionOAuthTokenLoaded += ActionOAuthTokenLoaded;
			GooglePlayManager.ActionAvailableDeviceAccountsLoaded += ActionAvailableDeviceAccountsLoaded;
			GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoadedInfoListener;

			// Covers a connection made before these handlers were attached.
			if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
				OnPlayerConnected();
			}
			IsInitialized = true;

			//Connect
			ConnectButtonPress ();
		}

		Observable.Timer (TimeSpan.FromSeconds (0.5f))
			.Subscribe (_ =>
				{
					DisplayTitleMain ();
				});
	}

	/// <summary>
	/// Displays the title main.
	/// </summary>
	private void DisplayTitleMain()
	{
		// Shared by the launch path and the "title" path. It removes the Attention screen, starts
		// ambient sound "83" at half volume, and schedules the ad.
		Instantiate( Resources.Load<GameObject>("Prefab/Common/FADE_OUT"), Vector3.zero, Quaternion.identity );
		//Title_Mainの表示
		GameObject title_main = Instantiate( Resources.Load<GameObject>("Prefab/Title/TitleMain"), Vector3.zero, Quaternion.identity );
		title_main.name = "TitleMain";
		//Attentionのコンポーネントを破棄
		Destroy (GameObject.Find ("Attention"));

		//環境音
		SoundController.GetInstance ().PlayEnvironmentalBGM("83",0.5f);

		//インターステイシャル広告
		Observable.Timer (TimeSpan.FromSeconds (1))
			.Subscribe (_ =>
				{
					DisplayInterAd();
				});
	}

	/// <summary>
	/// インター広告の表示
	/// </summary>
	private void DisplayInterAd()
	{
		// Looks the ad helper up by scene name when the one-second timer fires, so the helper must
		// exist then.
		GameObject.Find( "AdfurikunUtility").GetComponent<AdfrikunScript>().ShowAdfurikunIntersAd(0);
	}

	/// <summary>
	/// Actives the game manager.
	/// </summary>
	public void ActiveGameManager()
	{
		//ゲーム開始
		GameManager.GetComponent<EventController> ().GameStart ();
	}

	void OnDestroy() {
		// Handlers are removed only from singletons that are not yet destroyed, so this works
		// whichever object is torn down first.
		if(!SA_Singleton<GooglePlayConnection>.IsDestroyed ){
			GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
			GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
			GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
		}

		if(!SA_Singleton<GooglePlayManager> .IsDestroyed){
			GooglePlayManager.ActionAchievementUpdated -= OnAchievementUpdated;
			GooglePlayManager.ActionAvailableDeviceAccountsLoaded -= ActionAvailableDeviceAccountsLoaded;
			GooglePlayManager.ActionOAuthTokenLoaded -= ActionOAuthTokenLoaded;

			GooglePlayManager.ActionAchievementsLoaded -= OnAchievementsLoadedInfoListener;
		}
	}

	//--------------------------------------
	//  GET/SET
	//--------------------------------------

	private static bool IsInitialized = false;


	//--------------------------------------
	//  EVENTS
	//--------------------------------------

	private void  ConnectButtonPress() {

		Debug.Log("GooglePlayManager State  -> " + GooglePlayConnection.State.ToString());
		// Skips Connect when already connected, so repeated calls don't start a second attempt.
		if(GooglePlayConnection.State !=  GPConnectionState.STATE_CONNECTED ) {
			GooglePlayConnection.Instance.Connect();
		}
	}

	private void GetAccs() {
		GooglePlayManager.Instance.RetrieveDeviceGoogleAccounts();
	}

	private void RetrieveToken() {
		GooglePlayManager.Instance.LoadToken();
	}

	private void showAchievementsUI () {
		GooglePlayManager.Instance.ShowAchievementsUI();
		SA_StatusBar.text = "Showing Achievements UI";
	}
	
	private void loadAchievements () {
		// Subscribes before loading so the result reaches OnAchievementsLoaded, which removes
		// itself after the first result.
		GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoaded;
		GooglePlayManager.Instance.LoadAchievements();
		SA_StatusBar.text = "Loading Achievements Data...";
	}
	
	private void reportAchievement(string achieveIdStr) {
		GooglePlayManager.Instance.UnlockAchievementById(achieveIdStr);
	}
	
	private void incrementAchievement() {
		GooglePlayManager.Instance.IncrementAchievementById("increment achieve id", 1);
	}
	
	private void revealAchievement(string achieveIdStr) {
		GooglePlayManager.Instance.RevealAchievementById(achieveIdStr);
	}

	private void ResetAchievement() {
		GooglePlayManager.Instance.ResetAchievement(UNLOCK_ACHIEVEMENT_ID_1);
	}

	private void ResetAllAchievements() {
		GooglePlayManager.Instance.ResetAllAchievements();
	}
	
	private void OpenInbox() {
		GooglePlayManager.Instance.ShowRequestsAccepDialog();
	}


	public void clearDefaultAccount() {
		GooglePlusAPI.Instance.ClearDefaultAccount ();
	}

	//--------------------------------------
	//  EVENTS
	//--------------------------------------
	void OnAchievementsLoadedInfoListener(GooglePlayResult res) {


		GPAchievement achievement1 = GooglePlayManager.Instance.GetAchievement(UNLOCK_ACHIEVEMENT_ID_1);
		if(achievement1 != null) {

		}
	}

	private void OnAchievementsLoaded(GooglePlayResult result) {
		// One-shot handler: it unsubscribes first, so each loadAchievements call logs at most
		// once.
		GooglePlayManager.ActionAchievementsLoaded -= OnAchievementsLoaded;

		if(result.IsSucceeded) {
			// Logs every field of each achievement, and only when loading succeeded.
			foreach(GPAchievement a in GooglePlayManager.Instance.Achievements) {
				Debug.Log(a.Id);
				Debug.Log(a.Name);
				Debug.Log(a.Description);
				Debug.Log(a.Type);
				Debug.Log(a.State);
				Debug.Log(a.CurrentSteps);
				Debug.Log(a.TotalSteps);
			}
		}
	}


	private void OnAchievementUpdated(GP_AchievementResult result) {
	}
	
	private void OnPlayerDisconnected() {
	}

	private void OnPlayerConnected() {
	}

	private void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
		if(result.IsSuccess) {
			Debug.Log("Connected!");

		} else {
			Debug.Log("Cnnection failed with code: " + result.code.ToString());
		}
	}

	private void ActionAvailableDeviceAccountsLoaded(List<string> accounts) {
		string accs_string = "Device contains following google accounts:" + "\n";




		// Reads the manager's account list rather than the accounts argument, one account per
		// line.
		foreach(string acc in GooglePlayManager.Instance.deviceGoogleAccountList) {
			accs_string += acc + "\n";
		}
		
		
		// The button labels offer signing in with the first listed account, and SignDialogComplete
		// acts on the answer.
		AndroidDialog dialog =  AndroidDialog.Create("Accounts Loaded", accs_string, "Sign With Fitst one", "Do Nothing");
		dialog.ActionComplete += SignDialogComplete;

	}

	private void SignDialogComplete(AndroidDialogResult res) {
		if(res == AndroidDialogResult.YES) {
			
			// Connects with the first device account, so the list must not be empty here.
			GooglePlayConnection.Instance.Connect(GooglePlayManager.Instance.deviceGoogleAccountList[0]);
		}
	}

	private void ActionOAuthTokenLoaded(string token) {
		// Shows the token stored on the manager, not the token argument.
		AN_PoupsProxy.showMessage("Token Loaded", GooglePlayManager.Instance.loadedAuthToken);
	}
}
