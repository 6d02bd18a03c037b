/*
 * Each time the primary mouse button is released, moves the particle system to the pointer's world
 * position and emits 100 particles there.
 */
using UnityEngine;

public class TapEffectController : MonoBehaviour {

	[SerializeField]
	private ParticleSystem tapEffect;
	[SerializeField]
	private Camera _camera;

	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonUp(0)) {
			Vector3 screenPosition = _camera.ScreenToWorldPoint(Input.mousePosition + _camera.transform.forward * 10f);
			tapEffect.transform.position = screenPosition; 
			tapEffect.Emit(100);
		}
	}
}
