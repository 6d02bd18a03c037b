/*
 * Startup scene step: enables UI input, then loads the game scene with the "title" argument.
 */
using UnityEngine;

public class LoadScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameData.GetInstance ().CanPushUIFlg = true;
		GlobalObject.LoadLevelWithString (define.SCENE_NAME_GAME, "title");
	}
}
