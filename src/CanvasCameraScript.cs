using UnityEngine;

public class CanvasCameraScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
	}
}
