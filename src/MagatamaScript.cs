/*
 * Keeps a label equal to GameData's total magatama count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using UniRx.Triggers;

public class MagatamaScript : MonoBehaviour {

	[SerializeField]
	private GameObject Text;

	void Start () {
		Text.GetComponent<Text> ().text = GameData.GetInstance ().GetAllMagatama ().ToString ();
		// ObserveEveryValueChanged checks the value every frame and fires only when it changes.
		// AddTo ends the subscription when this GameObject is destroyed.
		GameData.GetInstance ().ObserveEveryValueChanged (x => x.GetAllMagatama ())
								.Subscribe (_ =>{
										Text.GetComponent<Text>().text = GameData.GetInstance().GetAllMagatama().ToString();
		}).AddTo (this);
	}
	
}
