/*
 * Turns the object about the y axis from drag gestures, with the turn speed easing off each frame,
 * and runs two place-based events. In Mortuary or ExaminationRoom, a 60-second timer counts down
 * only while the view is still and input is allowed. When it runs out, the people-shadow prefab is
 * spawned once and its flag is set. In Living or WC, a fast turn has a 20% chance per frame to
 * spawn a ghost on the side of the turn. Drags arrive from IT_Gesture only while the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;


public class RotateCamera : MonoBehaviour
{
	[SerializeField]
	private GameObject Left;

	[SerializeField]
	private GameObject Right;

	[SerializeField]
	private GameObject LightObject;

	private float dist;


	public float rotYSpeedModifier = 0.25f;

	/// <summary>
	/// Degrees added to the yaw each frame; set by drags and decayed in Update.
	/// </summary>
	private float orbitSpeedY;

	public float maxRotX = 70;
	public float panSpeedModifier = 1;

	private bool isGhost;

	private bool isShadow;

	/// <summary>
	/// Seconds of still viewing needed before the shadow appears. It is set to -1 when the shadow
	/// fires, so the 0 &lt; check stops any further counting.
	/// </summary>
	private float peopleShadowTimer = 60;

	private void Start ()
	{
		dist = transform.localPosition.z;

	}
	
	private void OnEnable ()
	{
		IT_Gesture.onDraggingE += OnDragging;
		// Resetting here keeps a leftover spin from carrying over when the object is re-enabled.
		orbitSpeedY = 0;
	}
	
	private void OnDisable ()
	{
		IT_Gesture.onDraggingE -= OnDragging;
	}

	private void Update ()
	{
		Quaternion rot = transform.rotation;

		float lastRotY = rot.eulerAngles.y;

		//transform.rotationに合成するQuaternion
		Quaternion angles = Quaternion.Euler(0, lastRotY, 0) * Quaternion.Euler(0, orbitSpeedY, 0);

		//モルグの死体はちょっとした時間でテキスト出す
		if (GameData.GetInstance().GetNowPlaceKey().Equals ("Mortuary") || GameData.GetInstance().GetNowPlaceKey().Equals ("ExaminationRoom")) {
			
			// transform.rotation is compared with angles before they are assigned, so the view
			// counts as still only while orbitSpeedY is close to zero. The early returns below
			// leave Update before the rotation is applied and before the decay.
			if(0 < peopleShadowTimer && transform.rotation == angles && ! isShadow){

                if (GameData.GetInstance().CanPushUIFlg == false)
                {
                    return;
                }

                if (GameData.GetInstance().CanTouchFlg == false)
                {
                    return;
                }
                if (GameObject.Find("Canvas").GetComponent<UIController>().isOpenUI() == true)
                {
                    return;
                }


                
                // Counting by deltaTime makes the 60 seconds real time, paused whenever any of the
                // checks above fail.
                peopleShadowTimer -= Time.deltaTime;
				
				if(peopleShadowTimer <= 0){
					
					peopleShadowTimer =-1;
					//位置調整してTextをテキストを出す
					isShadow = true;
					var peopleShadow = Instantiate(Resources.Load<GameObject>("Prefab/Common/PREFAB_PEOPLE_SHADOW"), Vector3.zero, Quaternion.identity);
					peopleShadow.name="PREFAB_PEOPLE_SHADOW";

					GameData.GetInstance().SetEventFlg("FLG_PEOPLE_SHADOW");
				}
			}
		}
		transform.rotation = angles;

		// Each frame the speed is multiplied by 1 - 3·deltaTime. At 60 fps that is 0.95, so a
		// speed of 10 falls below 5 in about 14 frames.
		orbitSpeedY *= 1 - Time.deltaTime*3;

		//幽霊移動
		if (GameData.GetInstance().GetNowPlaceKey().Equals ("Living") || GameData.GetInstance().GetNowPlaceKey().Equals ("WC")) {

			//移動中でなかったら
			if (isGhost == false) {

				//左回転
				if (5 < orbitSpeedY) {

					bool randomResult;

					//出現20%
					randomResult = Random.Range (0f, 1f) < 0.2;

					if (randomResult == false) {
						return;
					}

					// The ghost also needs the yaw to have grown this frame. If it wraps past 360,
					// for example 355 turned by 10 gives 5, the check fails for that frame.
					if (lastRotY < angles.eulerAngles.y) {
						// isGhost is never cleared in this script, so at most one ghost spawns per
						// instance.
						isGhost = true;	
						var ghost = Instantiate (Left, Vector3.zero, Quaternion.identity);
						ghost.name="GHOST_LEFT";
						GameData.GetInstance ().SetEventFlg ("FLG_ROTATE_GHOST");
					}
				}

				//右回転
				if (orbitSpeedY < -5) {

					bool randomResult;

					randomResult = Random.Range (0f, 1f) < 0.2;
			
					if (randomResult == false) {
						return;
					}

					if (lastRotY > angles.eulerAngles.y) {
						isGhost = true;	
						var ghost = Instantiate (Right, Vector3.zero, Quaternion.identity);
						ghost.name="GHOST_RIGHT";
						GameData.GetInstance ().SetEventFlg ("FLG_ROTATE_GHOST");
					}
				}	
			}
		}
	}
	
	private void OnDragging (DragInfo dragInfo)
	{


        if (GameData.GetInstance().CanTouchFlg == false)
        {
            return;
        }

		//フルイメージが表示されている場合は抜ける
		if (GameObject.Find ("FullImgCanvas/Image").GetComponent<Image>().isActiveAndEnabled) {
			
			return;
			
		}

		
		// Mouse drags with index 1 go to OnMFDragging, which does nothing. Every other drag sets
		// the speed from the horizontal delta, e.g. 20 × 0.25 = 5, which is not enough for a ghost
		// because the check needs more than 5.
		if (dragInfo.isMouse && dragInfo.index == 1) {
	
			OnMFDragging (dragInfo);
	
		}
		else
		{			
			orbitSpeedY = dragInfo.delta.x * rotYSpeedModifier;	
		}		
	}

	
	
	private void OnMFDragging (DragInfo dragInfo)
	{

	}	

}
