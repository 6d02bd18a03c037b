/*
 * On Start, sets this object's rotation to a yaw of rotate_y with zero pitch and roll.
 */
using UnityEngine;

public class PrefabTrasformScript : MonoBehaviour {

    [SerializeField]
    private float rotate_y;

	// Use this for initialization
	void Start () {
        this.transform.eulerAngles = new Vector3(0f, rotate_y, 0f);
	}
}
