/*
 * Draws an OnGUI label for each EventData entry with its key and content; draws nothing when data
 * is unset.
 */
using UnityEngine;
public class ShowExample : MonoBehaviour {
	[SerializeField]
	private EventData data;
	
	void OnGUI() {
		if (data == null) return;
		foreach(EventData.Param param in data.list) {
			string text = string.Format("skill name: {0}, effect: {1}", param.event_key, param.event_content);
			GUILayout.Label(text);
		}
	}
}
