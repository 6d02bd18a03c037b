/*
 * Calendar puzzle: each TouchCorner call shakes the calendar, plays a sound and checks the touched
 * corner against a six-step order. A wrong corner restarts at step 1, and a right corner at step 6
 * plays the fall animation and starts EVENT_CLEAR_CALENDER.
 */
using System.Collections.Generic;
using UnityEngine;

public class CalenderScript : MonoBehaviour {

	//タッチ終わったら更新する右上から時計回り
	private int now_touch_no = 1;

	//触る場所を格納
	private Dictionary<int,int> right_array = new Dictionary<int,int>();

	private int RIGHT_UP = 1;
	private int RIGHT_DOWN = 2;
	private int LEFT_UP = 3;
	private int LEFT_DOWN = 4;

	// Use this for initialization
	void Start () {
		// Required order by step: right-up, right-down, left-up, right-up, left-down, right-up.
		right_array.Add(1, RIGHT_UP);
		right_array.Add(2, RIGHT_DOWN);
		right_array.Add(3, LEFT_UP);
		right_array.Add(4, RIGHT_UP);
		right_array.Add(5, LEFT_DOWN);
		right_array.Add(6, RIGHT_UP);
	}

	public void TouchCorner( int corner ){
		//どこ触ってもシェイクする
		Animator anim= GetComponent<Animator>();
		anim.Play("Anim_staffroom_calender_shake",0, 0.0f);
		SoundController.GetInstance().PlaySEWithVolume("228", 1f);

		if( right_array[now_touch_no] == corner ){
			//クリアしました
			if( now_touch_no == 6 ){

				//アニメーション

				anim.Play("Anim_staffroom_calender_fall",0, 0.0f);
				GameObject.Find("Manager").GetComponent<EventController>().SetEvent("EVENT_CLEAR_CALENDER", false);
				GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
			}else{
				Debug.Log("OK:"+now_touch_no);
				now_touch_no++;
			}

		}else{
			// A miss resets without counting the touch as step 1, even if it was the right-up
			// corner.
			now_touch_no = 1;
		}
	}

}
