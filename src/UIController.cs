/*
 * Runs the in-game header: five buttons that each open a popup prefab, the equipped-item icon, the
 * map button and the ad button. Only one popup is tracked at a time, in OpenPopup.
 * CheckCreateHeaderPopup gates each open: it destroys the current popup, or returns false when the
 * same one is asked for again, and callers treat that false as a close. GameData holds the shared
 * state. CanPushUIFlg drives button interactivity, CanTouchFlg is cleared while a popup is open
 * and restored by ClosePopup after a short delay, and IsDisplayAds shows the ad button. Closing
 * the item popup also checks whether an item starts an event at the current place.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;
using UniRx;

public class UIController : MonoBehaviour
{

    /// <summary>
    /// Each created popup is renamed to one of these names, so CheckCreateHeaderPopup can tell
    /// which one is open by comparing OpenPopup.name.
    /// </summary>
    string BTN_ITEM = "ItemPop";
    string BTN_ARCHIVE = "ArchivePop";
    string BTN_MAP = "MapPop";
    string BTN_HINT = "HintPop";
    string BTN_CONFIG = "ConfigPop";
    /// <summary>
    /// Snapshot of GameData.SetItem taken when the item popup opens. SetUserItemIcon checks this
    /// earlier item for an event too, not only the item equipped on close.
    /// </summary>
    string used_item = string.Empty;

    [SerializeField]
    GameObject SetItemIcon;
    [SerializeField]
    GameObject MapButton;
    [SerializeField]
    GameObject Header;
    [SerializeField]
    GameObject Ads;

    // PRESS UI
    GameObject OpenPopup;

    /// <summary>
    /// Filled in Start from the objects tagged UIButton; the null checks below skip entries that
    /// have since been destroyed.
    /// </summary>
    GameObject[] ui_buttons;

    // ---------------------------------------------
    // 初期化
    // ---------------------------------------------
    void Start()
    {
        // フラスコ・UI・オブジェクト全てをUIButtonのタグで取得
        ui_buttons = GameObject.FindGameObjectsWithTag("UIButton");
        
        // ObserveEveryValueChanged polls CanPushUIFlg each frame and emits its first value and
        // then each change, setting interactable on every tagged object that has a Button. AddTo
        // ends the subscription with this component.
        GameData.GetInstance().ObserveEveryValueChanged(x => x.CanPushUIFlg)
            .Subscribe(_ =>
            {
                var gameData = GameData.GetInstance();
                if (gameData.CanPushUIFlg)
                {
                    foreach (var ui_button in ui_buttons)
                    {
                        if (null != ui_button && null != ui_button.GetComponent<Button>())
                        {
                            ui_button.GetComponent<Button>().interactable = true;
                        }
                    }
                }
                else
                {
                    foreach (var ui_button in ui_buttons)
                    {
                        if (null != ui_button && null != ui_button.GetComponent<Button>())
                        {
                            ui_button.GetComponent<Button>().interactable = false;
                        }
                    }
                }
            }).AddTo(this);
        // Same polling pattern for IsDisplayAds, showing or hiding the ad button.
        GameData.GetInstance().ObserveEveryValueChanged(x => x.IsDisplayAds)
            .Subscribe(_ =>
            {
                var gameData = GameData.GetInstance();
                if (gameData.IsDisplayAds)
                {
                    Ads.SetActive(true);
                }
                else
                {
                    Ads.SetActive(false);
                }
            }).AddTo(this);
    }

    // ---------------------------------------------
    // 地図ボタンを消す
    // ---------------------------------------------
    public void UndisplayMapButton()
    {
        MapButton.SetActive(false);
    }

    // ---------------------------------------------
    // 各ポップアップの生成可能かのチェック
    // ---------------------------------------------
    bool CheckCreateHeaderPopup(string btn_name)
    {
        // While UI pushes are blocked it returns false before touching CanTouchFlg, and the caller
        // falls back to ClosePopup.
        if (!GameData.GetInstance().CanPushUIFlg)
            return false;

        // Touch stays blocked from here on, even on the same-popup path below, so restoring it is
        // left to ClosePopup.
        GameData.GetInstance().CanTouchFlg = false;
        // Asking for the popup that is already open returns false, which the Push methods treat as
        // a close. For example, pressing the hint button twice opens HintPop and then closes it.
        if (BTN_ITEM == btn_name)
        {
            if (null != OpenPopup && OpenPopup.name.Equals(BTN_ITEM))
                return false;
        }
        else if (BTN_ARCHIVE == btn_name)
        {
            if (null != OpenPopup && OpenPopup.name.Equals(BTN_ARCHIVE))
                return false;
        }
        else if (BTN_MAP == btn_name)
        {
            if (null != OpenPopup && OpenPopup.name.Equals(BTN_MAP))
                return false;
        }
        else if (BTN_HINT == btn_name)
        {
            if (null != OpenPopup && OpenPopup.name.Equals(BTN_HINT))
                return false;
        }
        else if (BTN_CONFIG == btn_name)
        {
            if (null != OpenPopup && OpenPopup.name.Equals(BTN_CONFIG))
                return false;
        }

        // ここまで来たら元々開いているポップアップを削除
        if (null != OpenPopup)
        {
            // A different popup is open, so it is destroyed and cleared before the new one may be
            // created.
            Destroy(OpenPopup);
        }
        OpenPopup = null;

        return true;
    }

    // ---------------------------------------------
    // 所持アイテム
    // ---------------------------------------------
    public void PushItem()
    {
        // Close path for the item popup. SetUserItemIcon refreshes the icon and returns true when
        // it started an item event, and then ClosePopup(false) leaves CanTouchFlg false instead of
        // restoring it.
        if(!CheckCreateHeaderPopup(BTN_ITEM))
        {
            if (!SetUserItemIcon())
                ClosePopup();
            else
                ClosePopup(false);
            return;
        }
		// Stored so that SetUserItemIcon can also check the item that was equipped when the popup
		// opened.
		used_item = GameData.GetInstance().SetItem;

        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/ItemPop"), Vector3.zero, Quaternion.identity);
        obj.transform.SetParent(this.transform, false);
        obj.name = BTN_ITEM;
        // Sibling index 2 draws the popup over this transform's first two children and under any
        // later ones.
        obj.transform.SetSiblingIndex(2);
        if (null == OpenPopup)
        {
            // Integer Range(0, 100) returns 0 to 99, so the ghost overlay has a 1 in 100 chance of
            // appearing. It is placed at sibling index 1 inside the new ItemPop.
            bool appear_ghost = UnityEngine.Random.Range(0, 100) < 1;
            if (appear_ghost)
            {
                var ghost = Instantiate(Resources.Load<GameObject>("Prefab/Common/PREFAB_ITEM_POP_GHOST"), Vector3.zero, Quaternion.identity);
                // The new popup is found by the name set above, so the ghost becomes its child.
                ghost.transform.SetParent(this.transform.FindChild(BTN_ITEM), false);
                ghost.name = "PREFAB_ITEM_POP_GHOST";
                ghost.transform.SetSiblingIndex(1);
            }
        }

        OpenPopup = obj;

        // Each successful open may also show the ads popup; see CheckAdsPop.
        CheckAdsPop();
    }

    // ---------------------------------------------
    // アーカイブ
    // ---------------------------------------------
    public void PushArchive()
    {
        if (!CheckCreateHeaderPopup(BTN_ARCHIVE))
        {
            ClosePopup();
            return;
        }

		GameData.GetInstance ().CanTouchFlg = false;
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/ArchivePop"), Vector3.zero, Quaternion.identity);
        obj.transform.SetParent(this.transform, false);
        obj.name = BTN_ARCHIVE;
        obj.transform.SetSiblingIndex(2);

        OpenPopup = obj;

        CheckAdsPop();
    }

    // ---------------------------------------------
    // マップ
    // ---------------------------------------------
    public void PushMap()
    {
        // In OpeRoom, after the door is open and before the camera is lost, the map button starts
        // the footsteps event instead, and no popup logic runs.
        if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("OpeRoom") &&
            GameData.GetInstance ().GetEventFlg ("FLG_OPE_DOOR_OPEN") &&
            !GameData.GetInstance ().GetEventFlg ("FLG_OPE_LOST_CAMERA")) {
			GameObject.Find("Manager").GetComponent<EventController> ().SetEvent ("EVENT_FOOTSTEPS_APPROCHING", false);
			GameObject.Find("Manager").GetComponent<EventController> ().StartEvent ();
            return;
        }

        if (!CheckCreateHeaderPopup(BTN_MAP))
        {
            ClosePopup();
            return;
        }

		GameData.GetInstance ().CanTouchFlg = false;
		// Undoes what UpdateUI("MAP") set up: the Blinker is dropped and the Animator is turned
		// back on.
		MapButton.RemoveComponent<Blinker> ();
		var anim = MapButton.GetComponent<Animator> ();
		anim.enabled = true;
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/UI/MapPop"), Vector3.zero, Quaternion.identity);
        obj.transform.SetParent(this.transform, false);
        obj.name = BTN_MAP;
        obj.transform.SetSiblingIndex(2);
        
        OpenPopup = obj;

        CheckAdsPop();
    }

    // ---------------------------------------------
    // ヒント
    // ---------------------------------------------
    public void PushHint()
    {
        if (!CheckCreateHeaderPopup(BTN_HINT))
        {
            ClosePopup();
            return;
        }

		GameData.GetInstance ().CanTouchFlg = false;

        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/UI/HintPop"), Vector3.zero, Quaternion.identity);
        obj.transform.SetParent(this.transform, false);
        obj.name = BTN_HINT;
        obj.transform.SetSiblingIndex(2);

        OpenPopup = obj;

        CheckAdsPop();

    }

    // ---------------------------------------------
    // 設定
    // ---------------------------------------------
    public void PushConfig()
    {
        if (!CheckCreateHeaderPopup(BTN_CONFIG))
        {
            ClosePopup();
            return;
        }

		GameData.GetInstance ().CanTouchFlg = false;

        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/UI/ConfigPop"), Vector3.zero, Quaternion.identity);
        obj.transform.SetParent(this.transform, false);
        obj.name = BTN_CONFIG;
        obj.transform.SetSiblingIndex(2);

        OpenPopup = obj;

        CheckAdsPop();
    }


    // ---------------------------------------------
    // 広告再生
    // ---------------------------------------------
    public void PushAds()
    {
        // Both objects are looked up by name on each press, so each must exist in the scene.
        GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendAdsPlay("Header");

        GameObject.Find("UnityAds").GetComponent<UnityAdsScript>().ShowRewardVideo();
    }

    // ---------------------------------------------
    // セットしたアイテムのアイコン獲得
    // ---------------------------------------------
    public bool SetUserItemIcon()
    {
        // First pass updates the icon. It is hidden when no item is equipped. Otherwise it shows
        // the sprite named "icon_" plus the item key, looked up in img/item/item and then in
        // img/item/item2 if the first sheet lacks it.
        if (string.Empty == GameData.GetInstance().SetItem)
        {
            SetItemIcon.SetActive(false);
        }
        else
        {
            var icon_sprites = Resources.LoadAll<Sprite>("img/item/item");
            if(null == Array.Find(icon_sprites, sprite =>  { return sprite.name.Equals("icon_" + GameData.GetInstance().SetItem); }))
            {
                icon_sprites = Resources.LoadAll<Sprite>("img/item/item2");
            }
            SetItemIcon.transform.FindChild("Item").gameObject.GetComponent<Image>().sprite = Array.Find(icon_sprites, sprite => { return sprite.name.Equals("icon_" + GameData.GetInstance().SetItem); });
            SetItemIcon.SetActive(true);
        }

        // Item-use entries have the form event+place, split on '+'. When the place part equals the
        // current place key, the event is started and true is returned. For example,
        // "EVENT_A+OpeRoom" fires EVENT_A only in OpeRoom, and entries without a '+' are skipped.
        if (string.Empty != GameData.GetInstance().SetItem &&
            null != GameData.GetInstance().GetItemUseEvent(GameData.GetInstance().SetItem))
        {
            foreach (string event_info in GameData.GetInstance().GetItemUseEvent(GameData.GetInstance().SetItem))
            {
                string[] current_key_info = event_info.Split('+');

                if (current_key_info.Length < 2)
                    continue;

                if (GameData.GetInstance().GetNowPlaceKey().Equals(current_key_info[1]))
                {
                    GameObject.Find("Manager").GetComponent<EventController>().SetEvent(current_key_info[0], false);
                    GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
                    return true;
                }
            }
        }

        Debug.Log("used_item:"+used_item);

		// Second pass does the same match for the item equipped when the popup opened. The
		// currently equipped item is checked first, so its match wins.
		if (string.Empty != used_item && null != used_item &&
			null != GameData.GetInstance().GetItemUseEvent(used_item))
		{
			foreach (string event_info in GameData.GetInstance().GetItemUseEvent(used_item))
			{
				string[] current_key_info = event_info.Split('+');

				if (current_key_info.Length < 2)
					continue;

				if (GameData.GetInstance().GetNowPlaceKey().Equals(current_key_info[1]))
				{
					Debug.Log ("event_info[0]:" + current_key_info [0]);
					GameObject.Find("Manager").GetComponent<EventController>().SetEvent(current_key_info[0], false);
					GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
					return true;
				}
			}
		}


        // False means no event was started, so PushItem restores touch through ClosePopup().
        return false;
    }

    // ---------------------------------------------
    // ポップアップを閉じる
    // ---------------------------------------------
    public void ClosePopup(bool flg = true)
    {
        // OpenPopup is cleared at once, so isOpenUI reports closed right away even though Destroy
        // takes effect later.
        if (null != OpenPopup)
        {
            Destroy(OpenPopup);
        }
        OpenPopup = null;

        // With flg false, CanTouchFlg stays off. In the Mortuary it also stays off unless
        // item_penlight_on is equipped.
        if (flg)
        {
            if (GameData.GetInstance().GetNowPlaceKey().Equals("Mortuary") && !GameData.GetInstance().SetItem.Equals("item_penlight_on"))
                return;

            // Touch is restored 0.1 seconds later on a UniRx timer, not in this frame.
            Observable.Timer(TimeSpan.FromSeconds(0.1f)).Subscribe(_ =>
            {
                GameData.GetInstance().CanTouchFlg = true;
            });
        }

    }

    // ---------------------------------------------
    // ボタンを点灯
    // ---------------------------------------------
    public void UpdateUI(string key)
    {
        // Only "MAP" is handled. It shows the map button, adds a Blinker and disables its
        // Animator, and PushMap reverses the last two.
        if (key.Equals("MAP"))
        {
			MapButton.SetActive(true);
			MapButton.AddComponent<Blinker>();
			var anim = MapButton.GetComponent<Animator>();
			anim.enabled = false;
        }
    }

    // ---------------------------------------------
    // マップボタンの表示非表示を切り替え
    // ---------------------------------------------
    public void ChangeMapBtn(bool isEnable)
    {
        // Until FLG_GET_MAP is set, the button's visibility is left unchanged either way.
        if (!GameData.GetInstance().GetEventFlg("FLG_GET_MAP"))
        {
            return;
        }

        if (isEnable)
        {
            MapButton.SetActive(true);
        }
        else
        {
            MapButton.SetActive(false);
        }
    }

    // -------------------------------------------------------
    // ポップアップが開かれているかをチェック
    // -------------------------------------------------------
    public bool isOpenUI()
    {
        if (null == OpenPopup)
        {
            return false;
        }

        return true;
    }

    // ---------------------------------------------
    // SE再生
    // ---------------------------------------------
    public void PlaySE(string se_name)
    {
        SoundController.GetInstance().PlaySEWithVolume(se_name, 1.0f);
    }

    // --- 描画 ---
    public void DisplayHeader()
    {
        // Start runs again so that ui_buttons is collected with the header active, because
        // FindGameObjectsWithTag returns only active objects.
        Header.SetActive(true);
        Start();
    }

    public void NotActive()
    {
        SetItemIcon.SetActive(false);
    }

    void CheckAdsPop()
    {
		// AdsPop appears only after FLG_HOSPITALROOM_OPEN_DOOR is set and while IsPurchaseAds
		// holds. Showing it clears IsDisplayAdsPop, so later opens skip it until that flag is set
		// again.
		if (!GameData.GetInstance ().GetEventFlg ("FLG_HOSPITALROOM_OPEN_DOOR"))
			return;

        if (!GameData.GetInstance().IsPurchaseAds)
            return;

        if(GameData.GetInstance().IsDisplayAdsPop)
        {
            var obj = Instantiate(Resources.Load<GameObject>("Prefab/UI/AdsPop"), Vector3.zero, Quaternion.identity);
            obj.transform.SetParent(this.transform, false);

            GameData.GetInstance().IsDisplayAdsPop = false;
        }
    }

    // ---------------------------------------------
    // 店
    // ---------------------------------------------
    public void DisplayStore()
    {
		// Opens the same HintPop under the hint name, so the hint button toggles it closed. Unlike
		// PushHint, it does not call CheckAdsPop.
		if (!CheckCreateHeaderPopup(BTN_HINT))
		{
			ClosePopup();
			return;
		}

		GameData.GetInstance ().CanTouchFlg = false;

		GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/UI/HintPop"), Vector3.zero, Quaternion.identity);
		obj.transform.SetParent(this.transform, false);
		obj.name = BTN_HINT;
		obj.transform.SetSiblingIndex(2);

		OpenPopup = obj;
    }

    public void UnUseItem()
    {
        // Unequips the item and hides its icon without running the item-use event check in
        // SetUserItemIcon.
        GameData.GetInstance().SetItem = string.Empty;
        SetItemIcon.SetActive(false);
    }

}
