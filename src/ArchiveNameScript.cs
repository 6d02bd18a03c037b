/*
 * Per-entry archive button: a press sends this object's name to the ArchiveScript on
 * "Canvas/ArchivePop", and the other methods disable the button or hide its "New" icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArchiveNameScript : MonoBehaviour {
	public void PushArchiveName(){
		GameObject.Find("Canvas/ArchivePop").GetComponent<ArchiveScript>().SelectArchive(transform.name);
	}
	
	public void InteractableBtn(){
		GetComponent<Button>().interactable = false;
		transform.FindChild("New").GetComponent<Image>().enabled = false;
	}
	public void NotDisplayNewIcon(){
		transform.FindChild("New").GetComponent<Image>().enabled = false;
	}

	public void PlaySE(string se_name){
		SoundController.GetInstance().PlaySEWithVolume (se_name , 0.3f);
	}	
}
