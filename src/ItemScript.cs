/*
 * Runs the item popup: it builds a grid of icons for owned items, shows the details of the chosen
 * one, lets it be equipped and combines two items into a new one. The icons call SelectItem, and
 * the Use and Match buttons call PushItemUse and PushItemMatch. select_item_key, match_item_key
 * and isUse form a small state machine. With isUse true, one item is inspected. After Match is
 * pressed, isUse is false, match_item_key holds the first item and select_item_key holds the
 * partner candidate. Item sprites are looked up in the img/item/item sheet first and then in
 * img/item/item2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using UniRx;
using UniRx.Triggers;

public class ItemScript : MonoBehaviour {

    [SerializeField]
    private GameObject ItemListBack;

    [SerializeField]
    private GameObject ItemBtn;

    [SerializeField]
    private GameObject ItemDetail;

    [SerializeField]
    private GameObject MatchDetail;

    [SerializeField]
    private GameObject MatchEnd;

    /// <summary>
    /// Key of the highlighted icon, which is also that icon's GameObject name. string.Empty means
    /// nothing is selected. In match mode it holds the partner candidate.
    /// </summary>
    private string select_item_key = string.Empty;
    private string match_item_key = string.Empty;
    /// <summary>
    /// True in normal mode. False while a partner is being chosen after PushItemMatch, when the Use
    /// button works as a back button.
    /// </summary>
    private bool isUse = true;

     void Start()
    {
        CreateItemIcon();
        // SetItem holds the currently equipped key. Pushing its icon reopens the popup with that
        // item greyed and selected.
        if (string.Empty != GameData.GetInstance().SetItem)
        {
            ItemListBack.transform.FindChild(GameData.GetInstance().SetItem).GetComponent<ItemIconScript>().PushItemIcon();
        }
	}

	private void CreateItemIcon()
    {
		int i = 0;

		// Only keys whose dictionary value is true get an icon, so i counts the icons shown, not
		// the keys.
		foreach (String key in GameData.GetInstance().GetItemDic().Keys) {
			if (GameData.GetInstance ().GetItemDic () [key]) {
				
				GameObject Icon = Instantiate (Resources.Load<GameObject> ("Prefab/ItemIcon"), Vector3.zero, Quaternion.identity);
				Icon.transform.SetParent (ItemListBack.transform, false);

				Sprite[] SpriteArray = Resources.LoadAll <Sprite> ("img/item/item");
				// Icon sprites are named icon_ plus the key. If the first sheet lacks one, the
				// second sheet is searched, and a key found in neither leaves the sprite null.
				if (null == Array.Find<Sprite> (SpriteArray, (Sprite sprite) => sprite.name.Equals ("icon_" + key))) {
					SpriteArray = Resources.LoadAll <Sprite> ("img/item/item2");
				}

				Icon.GetComponent<Image> ().sprite = Array.Find<Sprite> (SpriteArray, (Sprite sprite) => sprite.name.Equals ("icon_" + key));
				// Five icons per row, spaced 131 apart horizontally and 130 down per row. For i =
				// 7 the column is 2 and the row is 1, giving x = -264 + 262 = -2 and y = 67 - 130
				// = -63.
				Icon.GetComponent<RectTransform>().SetLocalPosition (-264 + 131 * (i % 5), 67 - ((i / 5) * 130));
				// Naming the icon after its key lets FindChild(key) locate it later.
				Icon.name = key;

				i++;
			}
		}
 	}

    public void SelectItem(string item_name)
    {
        MatchEnd.SetActive(false);
        // Turns the previously selected icon back to full colour. The clicked icon was already
        // greyed by ItemIconScript before this call.
        if (string.Empty != select_item_key)
        {
            ItemListBack.transform.FindChild(select_item_key).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        if (item_name.Equals(select_item_key))
        {
            // Clicking the selected item again deselects it. In normal mode this also unequips it
            // by clearing SetItem.
            if (isUse)
            {
                select_item_key = string.Empty;
                GameData.GetInstance().SetItem = string.Empty;
                ItemDetail.SetActive(false);
                ItemBtn.SetActive(false);
            }
            else
            {
                // In match mode only the partner choice is dropped: the After preview and the
                // message hide, and Match is disabled until another partner is picked.
                select_item_key = string.Empty;
                MatchDetail.transform.FindChild("After/Image").GetComponent<Image>().enabled = false;
                MatchDetail.transform.FindChild("After/Text").GetComponent<Text>().enabled = false;
                MatchDetail.transform.FindChild("Text").GetComponent<Text>().enabled = false;
                ItemBtn.transform.FindChild("Match").GetComponent<Button>().interactable = false;
            }
        }
        else{ 
            select_item_key = item_name;
            if (isUse)
            {
                ItemDetail.SetActive(true);
                ItemBtn.SetActive(true);
                Sprite[] SpriteArray = Resources.LoadAll<Sprite>("img/ui");
                ItemBtn.transform.FindChild("Use").GetComponent<Image>().sprite = Array.Find <Sprite> (SpriteArray, (Sprite sprite) => sprite.name.Equals ("item_button_use"));

                Sprite[] SpriteArray2 = Resources.LoadAll <Sprite>("img/item/item");
                if (null == Array.Find<Sprite>(SpriteArray2, (Sprite sprite) => sprite.name.Equals (item_name)))
                {
                    SpriteArray2 = Resources.LoadAll<Sprite>("img/item/item2");
                }
                ItemDetail.transform.FindChild("Image").GetComponent<Image>().sprite = Array.Find <Sprite> (SpriteArray2, (Sprite sprite) => sprite.name.Equals (item_name));

                ItemDetail.transform.FindChild("Text").GetComponent<Text>().text = GameData.GetInstance().GetItemDetailContext(item_name);
                ItemDetail.transform.FindChild("Name").GetComponent<Text>().text = GameData.GetInstance().GetItemDetailName(item_name);

                ItemBtn.transform.FindChild("Match").GetComponent<Button>().interactable = true;
            }
            else
            {
                MatchDetail.transform.FindChild("Text").GetComponent<Text>().enabled=false;
                // Choosing the first item itself as its partner is refused and handled like a
                // deselection.
                if (match_item_key.Equals(select_item_key))
                {
                    select_item_key = string.Empty;
                    MatchDetail.transform.FindChild("After/Image").GetComponent<Image>().enabled = false;
                    MatchDetail.transform.FindChild("After/Text").GetComponent<Text>().enabled = false;
                    MatchDetail.transform.FindChild("Text").GetComponent<Text>().enabled = false;
                    ItemBtn.transform.FindChild("Match").GetComponent<Button>().interactable = false;
                }
                else
                {
                    // A valid partner enables Match and previews its sprite and name in the After
                    // slot.
                    ItemBtn.transform.FindChild("Match").GetComponent<Button>().interactable = true;
                    Sprite[] SpriteArray = Resources.LoadAll<Sprite>("img/item/item");
                    if (null == Array.Find <Sprite>(SpriteArray, (Sprite sprite) => sprite.name.Equals(select_item_key)))
                    {
                        SpriteArray = Resources.LoadAll <Sprite> ("img/item/item2");
                    }
                    MatchDetail.transform.FindChild("After/Image").GetComponent<Image>().sprite = Array.Find<Sprite>(SpriteArray, (Sprite sprite) => sprite.name.Equals(select_item_key));
                    MatchDetail.transform.FindChild("After/Image").GetComponent<Image>().enabled = true;
                    MatchDetail.transform.FindChild("After/Text").GetComponent<Text>().text = GameData.GetInstance().GetItemDetailName(select_item_key);
                    MatchDetail.transform.FindChild("After/Text").GetComponent<Text>().enabled = true;
                }
            }
        }
    }

    public void PushItemUse()
    {
        if (isUse)
        {
            // Normal mode: equips the selection by storing it in SetItem, then closes the popup.
            GameData.GetInstance().SetItem = select_item_key;
            CloseItemPopup();
        }
        else{
            // Match mode: the button acts as back, so its sprite returns to the use image and the
            // match panels close.
            Sprite[] SpriteArray = Resources.LoadAll<Sprite> ("img/ui");
            ItemBtn.transform.FindChild("Use").GetComponent<Image>().sprite = Array.Find <Sprite> (SpriteArray, (Sprite sprite) => sprite.name.Equals ("item_button_use"));
            MatchDetail.SetActive(false);
            ItemBtn.SetActive(false);
            if (string.Empty != select_item_key)
            {
                ItemListBack.transform.FindChild(select_item_key).GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            }
            // The first item becomes the selection again. SelectItem then receives the current
            // key, and with isUse true it takes the deselect branch, so this ends with nothing
            // selected, SetItem cleared and ItemDetail hidden.
            select_item_key = match_item_key;
            match_item_key = string.Empty;
            isUse = true;
            SelectItem(select_item_key);
        }
    }

    public void CloseItemPopup()
    {
		// ClosePopup receives true exactly when SetUserItemIcon returns false.
		if (! GameObject.Find ("Canvas").GetComponent<UIController> ().SetUserItemIcon ()) {
			GameObject.Find ("Canvas").GetComponent<UIController> ().ClosePopup (true);
		} else {
			GameObject.Find ("Canvas").GetComponent<UIController> ().ClosePopup (false);
		} 
    }

    public void PushItemMatch()
    {
        if (isUse)
        {
            // Moves the inspected item into match_item_key and empties the selection, so the next
            // icon picked becomes the partner. Match stays disabled until SelectItem accepts a
            // partner.
            match_item_key = select_item_key;
            select_item_key = string.Empty;
            ItemBtn.transform.FindChild("Match").GetComponent<Button>().interactable = false;
            ItemDetail.SetActive(false);
            MatchDetail.SetActive(true);
            Sprite[] SpriteArray = Resources.LoadAll <Sprite> ("img/item/item");
            if (null == Array.Find<Sprite>(SpriteArray, (Sprite sprite) => sprite.name.Equals(match_item_key)))
            {
                SpriteArray = Resources.LoadAll<Sprite>("img/item/item2");
            }
            MatchDetail.transform.FindChild("Before/Image").GetComponent<Image>().sprite = Array.Find <Sprite> (SpriteArray, (Sprite sprite) => sprite.name.Equals (match_item_key));
            MatchDetail.transform.FindChild("Before/Text").GetComponent<Text>().text = GameData.GetInstance().GetItemDetailName(match_item_key);
			MatchDetail.transform.FindChild ("After/Image").GetComponent<Image> ().enabled = false;
			MatchDetail.transform.FindChild ("After/Text").GetComponent<Text> ().enabled = false;
			MatchDetail.transform.FindChild ("Text").GetComponent<Text>().enabled = false;
            Sprite[] SpriteArray2 = Resources.LoadAll<Sprite>("img/ui");
            // While isUse is false the Use button shows the back image, which matches
            // PushItemUse's match-mode branch.
            ItemBtn.transform.FindChild("Use").GetComponent<Image>().sprite = Array.Find <Sprite> (SpriteArray2, (Sprite sprite) => sprite.name.Equals ("item_back"));
            isUse = false;
        }
        else
        {
            // Only the first item's record is consulted. It names the one partner key that works,
            // so combining succeeds only when the chosen partner equals it. A null or empty key
            // means the item combines with nothing.
            string next_key = GameData.GetInstance().GetMatchItemKey(match_item_key);
            if (next_key != null && string.Empty != next_key)
            {
                if(next_key.Equals(select_item_key)){
                    string matched_item = GameData.GetInstance().GetMatchedItemName(match_item_key);
                    GameData.GetInstance().SetItemGet(matched_item);
                    GameData.GetInstance().SetItem = matched_item;

                    // Each ingredient is removed only if GameData marks it for deletion on
                    // combining.
                    if (GameData.GetInstance().isDeleteMatchedItem(select_item_key))
                    {
                        GameData.GetInstance().DeleteItem(select_item_key);
                    }
                    if (GameData.GetInstance().isDeleteMatchedItem(match_item_key))
                    {
                        GameData.GetInstance().DeleteItem(match_item_key);
                    }

                    // If the first item has a combination event, it is handed to EventController
                    // and started before the popup updates.
                    string match_item_event = GameData.GetInstance().GetMatchItemEvent(match_item_key);
                    if (match_item_event != null && string.Empty != match_item_event)
                    {
                        GameObject.Find("Manager").GetComponent<EventController>().SetEvent(match_item_event, false);
                        GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
                    }

                    SoundController.GetInstance().PlaySEWithVolume (define.GET_ITEM_SOUND_NO, 1f);
                    MatchDetail.SetActive(false);
                    ItemBtn.SetActive(false);
                    Sprite[] SpriteArray = Resources.LoadAll<Sprite> ("img/item/item");
                    if (null == Array.Find<Sprite>(SpriteArray, (Sprite sprite) => sprite.name.Equals(matched_item)))
                    {
                        SpriteArray = Resources.LoadAll<Sprite>("img/item/item2");
                    }
                    MatchEnd.transform.FindChild("Image").GetComponent<Image>().sprite = Array.Find <Sprite> (SpriteArray, (Sprite sprite) => sprite.name.Equals (matched_item));
                    MatchEnd.transform.FindChild("Text").GetComponent<Text>().text = GameData.GetInstance().GetItemDetailName(matched_item) + "ができた";
                    MatchEnd.transform.FindChild("Name").GetComponent<Text>().text = GameData.GetInstance().GetItemDetailName(matched_item);
                    // BroadcastMessage reaches each ItemIconScript under ItemListBack, including
                    // the private DestroyIcon. The list is then rebuilt from GameData, so deleted
                    // ingredients drop out and the new item appears.
                    ItemListBack.BroadcastMessage("DestroyIcon", SendMessageOptions.DontRequireReceiver);
                    CreateItemIcon();
                    isUse = true;
                    // Greys the new icon and selects it in normal mode to show its details.
                    // MatchEnd is activated only afterwards because SelectItem hides it. SetItem,
                    // set earlier, is cleared at the end so nothing stays equipped.
                    ItemListBack.transform.FindChild(matched_item).GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                    SelectItem(matched_item);
                    MatchEnd.SetActive(true);
                    select_item_key = matched_item;
                    match_item_key = string.Empty;
                    GameData.GetInstance().SetItem = string.Empty;
                }else{
                    // Wrong partner: shows MatchDetail's Text, which the next SelectItem call
                    // hides again.
                    MatchDetail.transform.FindChild("Text").GetComponent<Text>().enabled = true;
                }
            }
            else
            {
                MatchDetail.transform.FindChild("Text").GetComponent<Text>().enabled = true;
            }
        }
    }

	public void PushBackInMatch()
	{
		ItemDetail.SetActive(false);
		MatchDetail.SetActive(false);
        ItemBtn.SetActive(true);
        MatchEnd.SetActive(false);
        // With isUse true and a key selected, the empty key counts as a new selection: the old
        // icon turns white, select_item_key becomes empty and ItemDetail and ItemBtn stay active.
        // If nothing was selected, the deselect branch hides them instead.
        SelectItem(string.Empty);
	}

    /// <param name="se_name"></param>
    public void PlaySE(string se_name)
    {
        SoundController.GetInstance().PlaySEWithVolume(se_name, 1);
    }
}
