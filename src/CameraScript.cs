/*
 * Shake saves the current pose and sets the intensity; Update then jitters position and rotation
 * around that saved pose each frame, lowering the intensity by shake_decay and restoring the pose
 * once it reaches zero.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {

	private Vector3 originPosition;
	private Quaternion originRotation;
	public float shake_decay;
	public float shake_intensity;



	void Update () {
		if (shake_intensity > 0){
			transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
			transform.rotation = new Quaternion(
				originRotation.x + Random.Range (-shake_intensity,shake_intensity) * .2f,
				originRotation.y + Random.Range (-shake_intensity,shake_intensity) * .2f,
				originRotation.z + Random.Range (-shake_intensity,shake_intensity) * .2f,
				originRotation.w + Random.Range (-shake_intensity,shake_intensity) * .2f);
			shake_intensity -= shake_decay;
			if (shake_intensity <= 0){
				transform.position = originPosition;
				transform.rotation = originRotation;
			}
		}
	}

	public  void Shake(){
		originPosition = transform.position;
		originRotation = transform.rotation;
		// 0.2 minus 0.002 per frame ends the shake after about 100 frames.
		shake_intensity  = .2f;
		shake_decay =   0.002f;
	}
}
