/*
 * Behaviour for event prefabs driven by the EventController on the Manager object. Start can
 * schedule self-destruction after autoDestorySet seconds, first advancing the event only if the
 * first set condition field (flag, item, archive) is absent in GameData, or after
 * autoDestoryOnlySet seconds without advancing. Public methods advance the event number with
 * SetEventNo, jump to a named event with SetEvent then StartEvent, or destroy this prefab; others
 * shake the camera, vibrate, swap textures or sprites, and send analytics events.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using System;

public class EventPrefabScript :  CommonController{

	[SerializeField]
	private int autoDestorySet;	//この秒数自滅
	[SerializeField]
	private int autoDestoryOnlySet;	//イベントをそのまま進めたうえで秒数自滅
	/// <summary>
	/// These three are checked in order flag, item, archive, and only the first nonempty one is
	/// used: the event advances only when that flag, item or archive is not held.
	/// </summary>
	[SerializeField]
	private string nextEvent_nothingFlg;
	[SerializeField]
	private string nextEvent_nothingItem;
	[SerializeField]
	private string nextEvent_nothingArchive;
	[SerializeField]
	private bool isItemPrefab;
	[SerializeField]
	private string use_item_event;
	/// <summary>
	/// The jump in MultiTapAndEventJump needs more taps than this: with 2, the third tap fires it.
	/// </summary>
	[SerializeField]
	private int event_happen_touch_count;
	private int touch_count;
	/// <summary>
	/// Only EndEventInDestoryPrefabOnly honours this; the other End methods destroy regardless.
	/// </summary>
	[SerializeField]
	private bool isForceNotDestory;




	// Use this for initialization
	void Start () {

		// autoDestorySet wins; autoDestoryOnlySet is only used when autoDestorySet is 0.
		if( autoDestorySet != 0 ){
			//一定時間で破棄したいとき
			if( string.Empty != nextEvent_nothingFlg ){
				
				// AddTo(this) ties the timer to this object, so it is disposed if the prefab is
				// destroyed before it fires.
				Observable.Timer( TimeSpan.FromSeconds(autoDestorySet) ).Subscribe(_ => EndEventInDestoryPrefabFlgCheck()).AddTo(this);
			}else if( string.Empty != nextEvent_nothingItem ){
				
				Observable.Timer( TimeSpan.FromSeconds(autoDestorySet) ).Subscribe(_ => EndEventInDestoryPrefabItemCheck()).AddTo(this);
			}else if( string.Empty != nextEvent_nothingArchive ){
				
				Observable.Timer( TimeSpan.FromSeconds(autoDestorySet) ).Subscribe(_ => EndEventInDestoryPrefabArchiveCheck()).AddTo(this);
			}else{
				// No condition field set: the prefab is destroyed without advancing the event.
				Observable.Timer( TimeSpan.FromSeconds(autoDestorySet) ).Subscribe(_ => EndEventInDestoryPrefabOnly()).AddTo(this);
			}
		}else if( autoDestoryOnlySet != 0 ){
			//一定時間で破棄したいだけだけどRXは即時停止したいのでを作りました
			Observable.Timer( TimeSpan.FromSeconds(autoDestoryOnlySet) ).Subscribe(_ => EndEventInDestoryPrefabOnly()).AddTo(this);
		}

	}

	/// <summary>
	/// カメラ全体を揺らす
	/// </summary>
	/// <param name="sec">Sec.</param>
	public void ShakeCamera( float sec ){
		// DontRequireReceiver means no error when nothing under FullImgCanvas has a Shake method.
		GameObject.Find("FullImgCanvas").BroadcastMessage("Shake",SendMessageOptions.DontRequireReceiver);
		iTween.ShakePosition( GameObject.Find("CameraObject/Main Camera"),  iTween.Hash("x", 1.5f, "y", 1.5f, "time", sec));
		VibrateEvent(sec);
	}



	public void EndEventInDestoryPrefabFlgCheck(){
		// The prefab is destroyed whether or not the event advanced.
		if( ! GameData.GetInstance().GetEventFlg(nextEvent_nothingFlg) ){
			Debug.Log("フラグないから次進むよー");
			GameObject.Find("Manager").GetComponent<EventController>().SetEventNo();
		}
		Destroy(this.gameObject);
	}

	public void EndEventInDestoryPrefabItemCheck(){
		if( ! GameData.GetInstance().GetItem(nextEvent_nothingItem) ){
			Debug.Log("アイテムフラグないから次進むよー");
			GameObject.Find("Manager").GetComponent<EventController>().SetEventNo();
		}
		Destroy(this.gameObject);
	}


	public void EndEventInDestoryPrefabArchiveCheck(){
		if( ! GameData.GetInstance().GetArchive(nextEvent_nothingArchive) ){
			Debug.Log("アーカイブフラグないから次進むよー");
			GameObject.Find("Manager").GetComponent<EventController>().SetEventNo();
		}
		Destroy(this.gameObject);
	}

	public void EndEventInDestoryPrefabAndNextEvent(){
		GameObject.Find("Manager").GetComponent<EventController>().SetEventNo();
		Destroy(this.gameObject);
	}

	public void EndEventInDestoryPrefabOnly(){
		if( ! isForceNotDestory ){
			Destroy(this.gameObject);
		}
	}

	public void EndEventInDestoryPrefabAndDisplayBackBtn(){
		GameObject.Find("Manager").GetComponent<EventController>().DisplayBackBtn();
		Destroy(this.gameObject);
	}

	public void EndEventNextEvent(){
		// Same checks as the timed end methods, but this object stays alive; with no condition set
		// the event always advances.
		if( string.Empty != nextEvent_nothingFlg ){
			if( ! GameData.GetInstance().GetEventFlg(nextEvent_nothingFlg) ){
				Debug.Log("フラグないから次進むよー");
				GameObject.Find("Manager").GetComponent<EventController>().SetEventNo();
			}
		}else if( string.Empty != nextEvent_nothingItem ){
			if( ! GameData.GetInstance().GetItem(nextEvent_nothingItem) ){
				Debug.Log("アイテムフラグないから次進むよー");
				GameObject.Find("Manager").GetComponent<EventController>().SetEventNo();
			}
		}else if( string.Empty != nextEvent_nothingArchive ){
			if( ! GameData.GetInstance().GetArchive(nextEvent_nothingArchive) ){
				Debug.Log("アーカイブフラグないから次進むよー");
				GameObject.Find("Manager").GetComponent<EventController>().SetEventNo();
			}
		}else{
			GameObject.Find("Manager").GetComponent<EventController>().SetEventNo();
		}
	}

	public void Chenge360View( string texture_name ){
		// Loads Background/<name> from Resources and puts it on the View/Sphere material.
		Texture2D texture = Resources.Load<Texture2D>("Background/"+texture_name);
		GameObject.Find("View/Sphere").GetComponent<MeshRenderer> ().material.mainTexture = texture;
	}

	/// <summary>
	/// バイブレーションを実装する
	/// </summary>
	/// <param name="time">Time.</param>
	public void VibrateEvent( float time ){
		// Nothing vibrates when vibration is off in the config.
		if( ! GameData.GetInstance().IsVIBRATE ){
			return;
		}
		Handheld.Vibrate();

        VibrateScript.vibrate(5);
    }

    public void ChengeImage(string texture_name)
    {
        // Expects "folder,sprite": for example "room,room_2" loads the sprites of Event/room and
        // shows room_2; without a comma the second index is out of range.
        string[] sprite_array = texture_name.Split(',');

        Sprite[] actorSprites = Resources.LoadAll<Sprite>("Event/" + sprite_array[0]);
        GetComponentInChildren<Image>().sprite = Array.Find(actorSprites, (sprite) => sprite.name.Equals(sprite_array[1]));
    }

	public void DestroyUseItemChanging(){
		// Non-item prefabs ignore this call; an empty use_item_event destroys the prefab without
		// starting an event.
		if ( isItemPrefab ) {
			Debug.Log("DestroyUseItemChanging");
			if( use_item_event != null && string.Empty != use_item_event ){
				GameObject.Find("Manager").GetComponent<EventController>().SetEvent(use_item_event, false);
				GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
			}
			Destroy( this.gameObject );
		}
	}

	public void EndEventInDestoryAndEventJump( string event_key ){

		if( event_key != null && string.Empty != event_key ){
			GameObject.Find("Manager").GetComponent<EventController>().SetEvent(event_key, false);
			GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
		}
		// Destroyed even when no event key was given; EndEventAndEventJump below jumps without
		// destroying.
		Destroy( this.gameObject );
	}
	public void EndEventAndEventJump(string event_key )
	{
		if (event_key != null && string.Empty != event_key)
		{
			GameObject.Find("Manager").GetComponent<EventController>().SetEvent(event_key, false);
			GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
		}
	}

	public void MultiTapAndEventJump( string event_key ){
		
		// The count keeps rising, so once past the threshold every further tap starts the event
		// again.
		touch_count++;
		if( event_happen_touch_count < touch_count && event_key != null && string.Empty != event_key ){
			GameObject.Find("Manager").GetComponent<EventController>().SetEvent(event_key, false);
			GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
		}
	}

	/// <summary>
	/// 川マガタマをクリアしたら
	/// </summary>
	public void ClearOverRiverInMagatama(){
		// Sends through the AnalyticsManager on the GAv4 object.
		GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendMagatamaEvent("42");
	}
	public void ClearBlockPuzzleInMagatama(){
		GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendMagatamaEvent("41");
	}



}
