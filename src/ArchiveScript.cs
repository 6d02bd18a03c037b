/*
 * Shows the archive list and opens its entries. Start walks the archive dictionary from GameData
 * and adds one ArchiveName row under Content per listed key: unlocked keys show their title and
 * take the key as the row name, locked keys show "????". SelectArchive hides the list, marks the
 * key read, clears its New badge and opens an album, text or image detail view under this object.
 * CloseArchiveDetail shows the list again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;
using TouchScript.Gestures.TransformGestures;
using TouchScript.Gestures.UI;
using System;

public class ArchiveScript : MonoBehaviour {
	//アーカイブリスト
	[SerializeField]
	private GameObject Content;
	[SerializeField]
	private GameObject ArchiveList;
	[SerializeField]
	private GameObject CloseBtn;

	private Dictionary<string, ArchiveData.Param> dic ;

	// Use this for initialization
	void Start () {
		// Kept in a field because SelectArchive later looks up title, content and format by key.
		dic = GameData.GetInstance().GetArchiveDic();

		//アーカイブ開通チェック
		foreach (var key in dic.Keys) {
			//画像系はスルー
			if( key.Contains("archive_picture_") ){
				continue;
			}
			// Only the first magazine clip gets a row; clips 2 and 3 are reached through the
			// counter in SelectArchive.
			if( key.Contains("archive_magazine_clip_2") || key.Contains("archive_magazine_clip_3") ){
				continue;
			}

			GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/ArchiveName"),new Vector3(0f,0f,0f), Quaternion.identity );
			obj.transform.SetParent(Content.transform, false);
			if( GameData.GetInstance().GetArchive(key) ){
				obj.GetComponentInChildren<Text>().text = dic[key].archive_title;
				// The row must be named by its key, because SelectArchive finds the badge at key +
				// "/New" under Content.
				obj.name = key;

				//開いたかどうか
				if( GameData.GetInstance().ReadFile(key) ){
					obj.GetComponent<ArchiveNameScript>().NotDisplayNewIcon();
				}
			}else{
				obj.GetComponentInChildren<Text>().text = "????";
				obj.GetComponent<ArchiveNameScript>().InteractableBtn();
			}


		}

	}

	/// <summary>
	/// 開いたアーカイブファイルを選択
	/// </summary>
	/// <param name="archive_name">Archive name.</param>
	public void SelectArchive( string archive_name ){
		// Hidden while a detail view is open; CloseArchiveDetail turns both back on.
		ArchiveList.SetActive(false);
		CloseBtn.SetActive(false);
		// Read state and badge use the name as passed in, before the magazine renaming below.
		GameData.GetInstance().SetReadFile(archive_name);
		//読んだよバッチつける
		Content.transform.FindChild(archive_name+"/New")
			.GetComponent<Image>().enabled = false;

		//アルバム
		if( archive_name.Equals("archive_album") ){
			// The album is chosen by name before the format is checked, so its format value is not
			// used.
			GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/UI/ALBUM"),new Vector3(0f,0f,0f), Quaternion.identity );
			obj.transform.SetParent(transform, false);
		}else
		//テキスト
		if( dic[archive_name].archive_format.Equals("TEXT") ){
			GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/ArchiveTextDetail"),new Vector3(0f,0f,0f), Quaternion.identity );
			obj.transform.SetParent(transform, false);

			Sprite[] actorSprites = Resources.LoadAll<Sprite>("img/item/Archive");
			// Picks the sprite whose name equals the key; Array.Find gives null if none matches.
			obj.GetComponent<Image>().sprite = Array.Find(actorSprites, (sprite) => sprite.name.Equals( archive_name ));
			obj.transform.FindChild("ArchiveTextTitle").GetComponent<Text>().text = "【" + dic[archive_name].archive_title + "】\n";
			obj.GetComponent<ArchiveDetailScript>().SetText( dic[archive_name].archive_content );

		}else
		//画像
		if( dic[archive_name].archive_format.Equals("IMAGE") ){
			GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/ArchiveImageDetail"),new Vector3(0f,0f,0f), Quaternion.identity );
			obj.transform.SetParent(transform, false);

			Sprite[] actorSprites = Resources.LoadAll<Sprite>("img/item/Archive");

			//マガジンの汚れ
			if( archive_name.StartsWith("archive_magazine_clip_") ){
				GameData.GetInstance().MagazineLookCount += 1;
				// Each open of a magazine clip raises the shared counter and shows the clip with
				// that number: with the counter at 1 before the call it becomes 2 and clip_2 is
				// shown, and the lookups below use that name.
				archive_name = "archive_magazine_clip_"+ GameData.GetInstance().MagazineLookCount;
			}
			// The third clip is shown at double scale and sets the FLG_MAGAZINE_END_COUNT event
			// flag.
			if( archive_name.Equals("archive_magazine_clip_3") ){
				obj.GetComponentInChildren<Image>().transform.SetLocalScale(2f,2f,2f);
				GameData.GetInstance().SetEventFlg("FLG_MAGAZINE_END_COUNT");
			}

			obj.GetComponentInChildren<Image>().sprite = Array.Find(actorSprites, (sprite) => sprite.name.Equals( archive_name ));

			obj.transform.FindChild("ArchiveTextTitle").GetComponent<Text>().text = "【" + dic[archive_name].archive_title + "】\n";
			obj.GetComponent<ArchiveDetailScript>().SetText( dic[archive_name].archive_content );
		}
	}

	public void CloseArchiveDetail(){
		ArchiveList.SetActive(true);
		CloseBtn.SetActive(true);
	}

	public void CloseArchivePopup(){
		GameObject.Find("Canvas").GetComponent<UIController>().ClosePopup(true);
	}

	public void PlaySE( string se_name ){
		SoundController.GetInstance().PlaySEWithVolume(se_name, 1f);
	}

}
