/*
 * Handles the confirm dialog for starting a new game. A true answer resets all game data and the
 * free magatama data and changes the title background. Half a second later it stops the
 * environmental BGM, removes the title screen, activates the game manager and destroys the dialog.
 * A false answer only destroys the dialog.
 */
using UnityEngine;
using UniRx;
using System;

public class NewGameScript : MonoBehaviour {

	public void PushBtn(bool flg)
	{
		if(flg) {
            GameData.GetInstance().AllInit();
			GameData.GetInstance().InitFreeMagatamaData();

            GameObject.Find("TitleManager").GetComponent<TitleController>().SetBackground();
            
            Observable.Timer(TimeSpan.FromSeconds(0.5f)).Subscribe(
                _ =>
                {
                    StartGame();
                }
            );

		}
		else {
			Destroy(this.gameObject);
		}
	}
	private void StartGame() {

        SoundController.GetInstance().StopEnvironmentalBGM();
		Destroy(GameObject.Find("TitleMain"));
		GameObject.Find("TitleManager").GetComponent<TitleController>().ActiveGameManager();
        Destroy(this.gameObject);

	}


    public void PlaySE(string se_name)
    {
        SoundController.GetInstance().PlaySEWithVolume(se_name, 1.0f);
    }

}
