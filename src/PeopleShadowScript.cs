/*
 * Plays the shadow's entry animation from its first frame on Start, and the exit animation from
 * frame zero when TouchScreen is called.
 */
using UnityEngine;

public class PeopleShadowScript : MonoBehaviour {

	// Use this for initialization
	void Start () {

        Animator anim = this.GetComponent<Animator>();
        anim.Play("Anim_people_shadow_in", 0, 0f);
	}
	public void TouchScreen () {
		
        Animator anim = this.GetComponent<Animator>();
        anim.Play("Anim_people_shadow_out", 0, 0f);

	}
}
