/*
 * Endlessly slides this object 1 unit along x and back, linear ping-pong.
 */
using UnityEngine;

public class ArrowScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		iTween.MoveBy(  this.gameObject , iTween.Hash( "x", 1, "speed", 5, "loopType", "pingPong"
			, "easeType", "linear") );
	}
	
}
