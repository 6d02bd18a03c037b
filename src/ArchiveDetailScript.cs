/*
 * Shows an archive entry's text in one Text child, split into pages with a counter and prev/next
 * buttons when the text contains a comma.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArchiveDetailScript : MonoBehaviour {

	[SerializeField] 
	private GameObject PageBtn;

	[SerializeField]
	private GameObject PrevBtn;

	[SerializeField]
	private GameObject NextBtn;

	private string[] text_array;
	private int page = 0;
	private int max_page = 0;

	public void SetText(string text){
		// Any comma turns paging on, but the split is on a comma followed by a newline. For
		// example, "a,\nb" gives two pages with the counter reading "1/2", while "a,b" gives a
		// single page.
		if (text.Contains(",")) {
			PageBtn.SetActive(true);
			text_array = text.Split(new string[] {",\n"},System.StringSplitOptions.None);
			max_page = text_array.Length;
			PageBtn.GetComponentInChildren<Text>().text = (page+1).ToString() + "/" + max_page.ToString();
			GetComponentInChildren<Text>().text = text_array[page];
			SetPageBtn();
		} else {
			// PageBtn is not touched here, so it keeps whatever active state it already has.
			GetComponentInChildren<Text>().text = text;
		}
	}

	/// <summary>
	/// With one page, both Prev and Next hide. On the first page, Next shows only if another page
	/// exists. On the last page, only Prev shows.
	/// </summary>
	private void SetPageBtn(){
		if (page == 0) {
			PrevBtn.SetActive(false);
			NextBtn.SetActive(page + 1 < max_page);
		}else if (max_page == page + 1 ) {
			PrevBtn.SetActive(true);
			NextBtn.SetActive(false);
		} else {
			PrevBtn.SetActive(true);
			NextBtn.SetActive(true);
		}
	}

	public void PushPrev(){
		// page is 0-based and the counter shows page+1. The button states keep page within
		// 0..max_page-1.
		page -= 1;
		PageBtn.GetComponentInChildren<Text>().text = (page+1).ToString() + "/" + max_page.ToString();
		GetComponentInChildren<Text>().text = text_array[page];
		SetPageBtn();

	}


	public void PushNext(){
		page += 1;	
		PageBtn.GetComponentInChildren<Text>().text = (page+1).ToString() + "/" + max_page.ToString();
		GetComponentInChildren<Text>().text = text_array[page];
		SetPageBtn();
	}

	public void PushCloseBtn(){
		transform.parent.GetComponent<ArchiveScript>().CloseArchiveDetail();
		Destroy(gameObject);
	}

	public void PlaySE(string se_name){
		SoundController.GetInstance().PlaySEWithVolume (se_name , 1.0f);
	}	
}
