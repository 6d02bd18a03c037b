/*
 * Pages through album pictures numbered 1 to 5. Each picture shows its image, title and text from
 * GameData's archive dictionary when it is unlocked, and a placeholder when it is not. Start finds
 * the child objects and loads the dictionary before the first display, so the buttons depend on
 * Start having run. Closing notifies the parent ArchiveScript and then destroys this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AlbumScript : MonoBehaviour {
	[System.NonSerialized]
	GameObject imgObject;
	[System.NonSerialized]
	GameObject titleObject;
	[System.NonSerialized]
	GameObject contentObject;
	[System.NonSerialized]
	GameObject pictureNo;

	[SerializeField]
	private GameObject nextObject;
	
	[SerializeField] 
	private GameObject prevObject;

	/// <summary>
	/// Starts at 1. The buttons keep it in 1..5 because Next hides on reaching 5 and Prev hides on
	/// reaching 1.
	/// </summary>
	private int displayPictureNo = 1;
	private Dictionary <string, ArchiveData.Param> dic;

	void Start () {

		imgObject = transform.FindChild("Image").gameObject;
		contentObject = transform.FindChild ("Text").gameObject;

		titleObject = transform.FindChild ("ArchiveTextTitle").gameObject;
		pictureNo = transform.FindChild ("PictureNo").gameObject;

		prevObject.SetActive(false);
		nextObject.SetActive(true);
		dic = GameData.GetInstance().GetArchiveDic();
		DisplayPictureInfo();
	}


	public void PushNextBtn(){
		displayPictureNo += 1;
		prevObject.SetActive(true);
		// Only this equality bounds the range. For example, going from 4 to 5 hides Next, and
		// every forward step shows Prev again.
		if(displayPictureNo == 5){
			nextObject.SetActive(false);
		}
		DisplayPictureInfo();
	}
	public void PushPrevBtn(){
		displayPictureNo -= 1;
		nextObject.SetActive(true);
		if(displayPictureNo == 1){
			prevObject.SetActive(false);
		}
		DisplayPictureInfo();
	}

	private void DisplayPictureInfo(){
		pictureNo.GetComponent<Text>().text = "写真No：" + displayPictureNo.ToString();

		// All album sprites are loaded on each display and then searched by name; Array.Find
		// returns null when no sprite matches.
		Sprite[] Materials = Resources.LoadAll<Sprite>("img/item/Album");

		// The key is "archive_picture_" plus the number, e.g. "archive_picture_3". That same key
		// selects the sprite and indexes the dictionary, so the dictionary needs an entry for
		// every unlocked number.
		if(GameData.GetInstance().GetArchive("archive_picture_" + displayPictureNo.ToString())){
			imgObject.GetComponent<Image>().sprite = System.Array.Find(Materials, (Sprite sprite) => sprite.name.Equals("archive_picture_" + displayPictureNo.ToString()));
			titleObject.GetComponent<Text>().text = dic["archive_picture_" + displayPictureNo.ToString()].archive_title;
			contentObject.GetComponent<Text>().text = dic["archive_picture_" + displayPictureNo.ToString()].archive_content;
		}else{
			// Locked pictures use the "picture_00" sprite and fixed placeholder text.
			imgObject.GetComponent<Image>().sprite = System.Array.Find(Materials, (Sprite sprite) => sprite.name.Equals("picture_00"));
			titleObject.GetComponent<Text>().text = "?????";
			contentObject.GetComponent<Text>().text = "まだ撮影していないようだ";
		}
	}

	public void PushCloseBtn(){
		// The parent must have an ArchiveScript; it is notified before this popup is destroyed.
		transform.parent.GetComponent<ArchiveScript>().CloseArchiveDetail();
		Destroy(gameObject);
	}	

	public void PlaySE(string se_name){
		SoundController.GetInstance().PlaySEWithVolume (se_name , 1.0f);
	}	
}
