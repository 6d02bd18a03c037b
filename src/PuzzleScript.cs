/*
 * While a puzzle is shown, hides the main UI and the event camera. On destroy the camera is
 * restored, guarded so nothing happens if Manager or its camera is already gone.
 */
using UnityEngine;
using UniRx.Triggers;

public class PuzzleScript : MonoBehaviour {

    void OnEnable()
    {
        GameObject.Find("Canvas").GetComponent<UIController>().NotActive();

        GameObject.Find("Manager").GetComponent<EventController>().CameraObject.SetActive(false);
    }
    void OnDestroy() {

        if (null != GameObject.Find("Manager") && null != GameObject.Find("Manager").GetComponent<EventController>().CameraObject)
        {
            GameObject.Find("Manager").GetComponent<EventController>().CameraObject.SetActive(true);
        }
    }
}
