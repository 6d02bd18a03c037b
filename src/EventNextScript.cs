using UnityEngine;

public class EventNextScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject.Find("Manager").GetComponent<EventController>().SetEventNo();
	}


}
