using UniRx;
using UnityEngine;

public class MortuaryDollScript : MonoBehaviour
{

    private float angleY;
	// Use this for initialization
	void Start ()
	{
		angleY = this.transform.eulerAngles.y;
	}
	
    // 首をこてんとした時
	// Update is called once per frame
	void Update ()
	{
        if (angleY + 10f < this.transform.eulerAngles.y || this.transform.eulerAngles.y < angleY - 10f)
        {
            GameObject.Find("Manager").GetComponent<EventController>().SetEvent("EVENT_DOLL_GHOST", false);
            GameObject.Find("Manager").GetComponent<EventController>().StartEvent();

            Destroy(this);
        }

	}
}
