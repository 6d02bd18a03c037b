/*
 * Config popup for BGM, SE and vibration. Start sets each ON/OFF toggle pair from GameData, blocks
 * the top button when a TitleMain object exists, and shows the stored user id. OnClick reads the
 * active toggle of the named group and writes it back to GameData, starting or stopping both BGM
 * tracks for BGM. Closing destroys the popup when TitleMain exists and otherwise goes through the
 * Canvas UIController.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;


public class ConfigScript : MonoBehaviour {

	/// <summary>
	/// True until Start ends, so OnClick calls made during setup play no click sound.
	/// </summary>
	private bool isStart = true;
	[SerializeField]
	private ToggleGroup toggleGroupBGM;
	[SerializeField]
	private ToggleGroup toggleGroupSE;
	[SerializeField]
	private ToggleGroup toggleGroupVIBRATE;

	[SerializeField]
	private GameObject TopPopup;
	[SerializeField]
	private GameObject NotPush;
	[SerializeField]
	private GameObject UserIDText;

	// Use this for initialization
	void Start () {

		if( GameData.GetInstance().IsBGM ){
			transform.FindChild("BGM/ON").GetComponent<Toggle>().isOn = true;
			transform.FindChild("BGM/OFF").GetComponent<Toggle>().isOn = false;
		}else{
			transform.FindChild("BGM/ON").GetComponent<Toggle>().isOn = false;
			transform.FindChild("BGM/OFF").GetComponent<Toggle>().isOn = true;
		}

		if( GameData.GetInstance().IsSE ){
			transform.FindChild("SE/ON").GetComponent<Toggle>().isOn = true;
			transform.FindChild("SE/OFF").GetComponent<Toggle>().isOn = false;
		}else{
			transform.FindChild("SE/ON").GetComponent<Toggle>().isOn = false;
			transform.FindChild("SE/OFF").GetComponent<Toggle>().isOn = true;
		}

		if( GameData.GetInstance().IsVIBRATE ){
			transform.FindChild("VIBRATE/ON").GetComponent<Toggle>().isOn = true;
			transform.FindChild("VIBRATE/OFF").GetComponent<Toggle>().isOn = false;
		}else{
			transform.FindChild("VIBRATE/ON").GetComponent<Toggle>().isOn = false;
			transform.FindChild("VIBRATE/OFF").GetComponent<Toggle>().isOn = true;
		}

		// When TitleMain exists, NotPush is shown and the top button's GraphicCast is disabled.
		if( null != GameObject.Find("TitleMain") ){
			NotPush.SetActive(true);
			transform.FindChild("TopBtn/GraphicCast").GetComponent<GraphicCast>().enabled = false;
		}


		if( PlayerPrefs.HasKey("user_id") ){
			// The stored id is shown with a "No:" prefix; with no key the text is empty.
			UserIDText.GetComponent<Text>().text = "No:"+PlayerPrefs.GetString("user_id");
		}else{
			UserIDText.GetComponent<Text>().text = string.Empty;
		}
		isStart = false;

	}

	public void OnClick( string kind ){
		if( kind.Equals("BGM") ){
			// Needs at least one active toggle in the group, since First throws on an empty
			// sequence; the toggle's object name, ON or otherwise, gives the setting.
			string bgm_result = toggleGroupBGM.ActiveToggles().First().name;
			if( bgm_result.Equals("ON") ){
				GameData.GetInstance().IsBGM = true;
				// Turning BGM on calls both play methods with an empty name and 0 volume; turning
				// it off stops both BGM and environmental BGM.
				SoundController.GetInstance().PlayBGMWithVolume(string.Empty,0f);
				SoundController.GetInstance().PlayEnvironmentalBGM(string.Empty,0f);
			}else{
				GameData.GetInstance().IsBGM = false;
				SoundController.GetInstance().StopBGM();
				SoundController.GetInstance().StopEnvironmentalBGM();
			}

		}else if( kind.Equals("SE") ){
			string se_result = toggleGroupSE.ActiveToggles().First().name;
			if( se_result.Equals("ON") ){
				GameData.GetInstance().IsSE = true;
			}else{
				GameData.GetInstance().IsSE = false;
			}
		}else if( kind.Equals("VIBRATE") ){
			string vibrate_result = toggleGroupVIBRATE.ActiveToggles().First().name;
			if( vibrate_result.Equals("ON") ){
				GameData.GetInstance().IsVIBRATE = true;
			}else{
				GameData.GetInstance().IsVIBRATE = false;
			}
		}

		// The click sound plays for any kind, even one not matched above, once Start has finished.
		if( !isStart ){
			Debug.Log("selected " );
			SoundController.GetInstance().PlaySEWithVolume("140", 1f);
		}



	}

	public void PlaySE( string se_name ){
		SoundController.GetInstance().PlaySEWithVolume(se_name, 1f);
	}


	public void CloseConfigPopup(){
		if( null != GameObject.Find("TitleMain") ){
			Destroy(this.gameObject);
		}else{
			GameObject.Find("Canvas").GetComponent<UIController>().ClosePopup(true);
		}
	}



	public void PushTopBtn () {
		TopPopup.SetActive(true);
	}

	public void PushPopupBtn( bool flg ){
		if( flg ){
			// true leaves for the Black level; false just hides the confirmation popup.
			GlobalObject.LoadLevelWithString("Black", string.Empty);
		}else{
			TopPopup.SetActive(false);
		}
	}

}
