/*
 * Runs when any camera starts rendering this object while the bed ghost flag is set and its end
 * flag is not. It then starts the event named after this object, removes the lamp and destroys
 * itself.
 */
using UnityEngine;

public class OpeRoomGhostView : MonoBehaviour
{

    void OnBecameVisible()
    {
        Debug.Log("OnBecameVisible");

        if (GameData.GetInstance().GetEventFlg("FLG_OPE_ROOM_BED_GHOST") && !GameData.GetInstance().GetEventFlg("FLG_OPE_ROOM_BED_GHOST_END"))
        {

            GameObject.Find("Manager").GetComponent<EventController>().SetEvent(this.transform.name, false);
            GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
            Destroy(GameObject.Find("View/Lamp"));

            Destroy(this.gameObject);
        }
    }

}
