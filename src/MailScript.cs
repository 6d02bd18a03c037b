/*
 * Mail popup. It plays its opening animation and, half a second later, a sound chosen by
 * isExorism. Pushing it plays the close animation; the exorcism variant also shows a crack object
 * and plays another sound. DestroyObject either passes control to the EventController on Manager
 * or restores the touch and UI flags, then removes the popup.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class MailScript : MonoBehaviour {

	[SerializeField]
	private bool isExorism;

    [SerializeField]
    private GameObject CrackObj;

	void Start () {
		Animator anim = gameObject.GetComponent<Animator>();
		// Layer 0, normalized time 0, so the animation always restarts from its first frame.
		anim.Play("Anim_mail_in", 0, 0);

		Observable.Timer (System.TimeSpan.FromSeconds (0.5))
			.Subscribe(_ =>{
			PlaySound();
		});
	}

	void PlaySound()
	{
		if (!isExorism) {
			SoundController.GetInstance().PlaySEWithVolume ("252", 0.3f);
		} else {
			SoundController.GetInstance().PlaySEWithVolume ("253", 0.3f);
		}
	}

	public void PushMail(){

		if (isExorism) {
            CrackObj.SetActive(true);
            SoundController.GetInstance().PlaySEWithVolume("88", 1f);
		}

		Animator anim = gameObject.GetComponent<Animator>();
		anim.Play("Anim_mail_close", 0, 0);
	}

	public void DestroyObject(){
		if (isExorism) {
			// The exorcism mail leaves the touch and UI flags unchanged and lets
			// EventController.SetEventNo continue.
			GameObject.Find ("Manager").GetComponent<EventController>().SetEventNo();
		} else {
			GameData.GetInstance().CanTouchFlg = true;
			GameData.GetInstance().CanPushUIFlg = true;
		}
        Destroy(gameObject);
	}
}
