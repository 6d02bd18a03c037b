/*
 * Plays an occasional ambient sound effect picked for the current place. The countdown in sec
 * starts at a random 40 to 60 seconds, and Update lowers it by each frame's time. When it reaches
 * zero, the countdown is rerolled and PlaySound picks one of two or three sound ids, each with a
 * fixed volume, for GameData's place key. Nothing plays while touch is disabled or for a place
 * with no branch, but the countdown keeps cycling.
 */
using UnityEngine;

public class RandomSoundManager : MonoBehaviour {

	/// <summary>
	/// Seconds left before the next sound. A negative value stops the countdown, because Update
	/// only runs it while sec is zero or more.
	/// </summary>
	public float sec;

	void Start()
	{
		SetRundomSec ();
	}
	void Update()
	{
		if (0.0f <= sec) {
			sec -= Time.deltaTime;
			// Example: with sec at 0.01 and a 0.02 s frame, sec becomes -0.01, so a new 40 to 60 s
			// wait is drawn and a sound is attempted.
			if (sec <= 0) {
				sec = -1.0f;
				SetRundomSec ();
				PlaySound ();
			}
		}
	}
	/// <summary>
	/// Sets the rundom sec.
	/// </summary>
	private void SetRundomSec()
	{
		// The float overload includes both ends, so each wait runs from 40 to 60 seconds.
		sec = UnityEngine.Random.Range (40.0f, 60.0f);
	}
	/// <summary>
	/// Plaies the sound.
	/// </summary>
	private void PlaySound()
	{
		Debug.Log ("Place " + GameData.GetInstance ().GetNowPlaceKey () );

		// The timer has already been rerolled by this point, so a skipped sound is dropped until
		// the next countdown ends.
		if (!GameData.GetInstance().CanTouchFlg) {
			return;
		}

		//病院廊下
		if ( GameData.GetInstance ().GetNowPlaceKey().Equals("HospitalRoom")) {
			// The int overload excludes the upper bound, so Range(0, 3) yields 0, 1 or 2, each
			// with a one-in-three chance. The final else takes 2.
			int IntRand = UnityEngine.Random.Range(0, 3);
			if (IntRand == 0) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("13",0.5f);
			}
			else if(IntRand == 1) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("37",0.3f);
			}
			else {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("251",0.3f);
			}
		}
		//検査室
		else if ( GameData.GetInstance ().GetNowPlaceKey ().Equals ("ExaminationRoom") ) {
			// Range(0, 2) yields 0 or 1, which splits the two sounds evenly.
			int IntRand = UnityEngine.Random.Range(0, 2);
			if (IntRand == 0) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("232", 1.0f);
			}
			else{
				SoundController.GetInstance ().PlayRandumSEWithVolume ("250", 0.3f);
			}
		}
		//解剖室
		else if (GameData.GetInstance().GetNowPlaceKey().Equals("OpeRoom")) {
			int IntRand = UnityEngine.Random.Range(0, 2);
			if (IntRand == 0) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("234", 0.3f);
			}
			else {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("9", 0.3f);
			}

		} else if (GameData.GetInstance().GetNowPlaceKey().Equals("StaffRoom")) {
			int IntRand = UnityEngine.Random.Range(0, 3);
			if (IntRand == 0) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("30", 0.1f);
			}
			else if(IntRand == 1) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("231", 1.0f);
			}
			else {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("152", 0.5f);
			}
		}
		else if (GameData.GetInstance().GetNowPlaceKey().Equals("Mortuary")) {
			int IntRand = UnityEngine.Random.Range(0, 2);
			if (IntRand == 0) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("229", 0.8f);
			}
			else {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("230", 0.1f);
			}
		}
		else if (GameData.GetInstance().GetNowPlaceKey().Equals("Lobby")) {
			int IntRand = UnityEngine.Random.Range(0, 3);
			if (IntRand == 0) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("14", 0.5f);
			}
			else if (IntRand == 1) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("217", 0.8f);
			}
			else{
				SoundController.GetInstance ().PlayRandumSEWithVolume ("153", 0.5f);
			}
		}
		else if (GameData.GetInstance().GetNowPlaceKey().Equals("WC")) {
			int IntRand = UnityEngine.Random.Range(0, 2);
			if (IntRand == 0) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("226", 1.0f);
			}
			else {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("235", 0.3f);
			}
		}
		else if (GameData.GetInstance().GetNowPlaceKey().Equals("Garden")) {
			int IntRand = UnityEngine.Random.Range(0, 2);
			if (IntRand == 0) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("200", 1.0f);
			}
			else {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("203", 0.3f);
			}
		} else if (GameData.GetInstance().GetNowPlaceKey().Equals("WareHouse")) {
			// WareHouse has sounds here, though InSphareController has no branch for it.
			int IntRand = UnityEngine.Random.Range(0, 2);
			if (IntRand == 0) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("225", 1.0f);
			}
			else {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("24", 0.5f);
			}
		}
		else if (GameData.GetInstance().GetNowPlaceKey().Equals("Living")) {
			int IntRand = UnityEngine.Random.Range(0, 2);
			if (IntRand == 0) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("250", 0.3f);
			}
			else {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("14", 0.5f);
			}
		}
		else if (GameData.GetInstance().GetNowPlaceKey().Equals("Study")) {
			int IntRand = UnityEngine.Random.Range(0, 2);
			if (IntRand == 0) {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("229", 0.8f);
			}
			else {
				SoundController.GetInstance ().PlayRandumSEWithVolume ("153", 0.5f);
			}
		}
	}
}
