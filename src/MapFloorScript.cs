/*
 * Floor button on the map. It passes its place name to the MapScript on its parent, so the parent
 * must have a MapScript component.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class MapFloorScript : MonoBehaviour {

	public void PushFloorButton(string place_name)
	{
        transform.parent.GetComponent<MapScript>().MovePlace(place_name);
	 }
}
