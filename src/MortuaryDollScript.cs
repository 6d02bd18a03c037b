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
        if (10f < Mathf.Abs(Mathf.DeltaAngle(angleY, this.transform.eulerAngles.y)))
        {
            GameObject.Find("Manager").GetComponent<EventController>().SetEvent("EVENT_DOLL_GHOST", false);
            GameObject.Find("Manager").GetComponent<EventController>().StartEvent();

            Destroy(this);
        }

	}
}
