/*
 * A three-digit lock: each button cycles its digit upward from 1 through 9 and back to 0 and shows
 * the matching number_ sprite. Once the digits read 0, 7, 7, input is disabled and the
 * door-opening event starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class StudyDoorNumberScript : MonoBehaviour {

	// １つ目の数字
	private int num1 = 1;
	// ２つ目の数字
	private int num2 = 1;
	// ３つ目の数字
	private int num3 = 1;
	// タッチできるかどうか
	private bool canTouch = true;

	// ボタンのタッチ
	public void PushButton (int no) {

		// タッチできなかったらスルー
		if (!canTouch) {
			return;
		}

		int set_no = 0;

		if(no == 1) {
			// 数字のセット
			set_no = SetNo(num1);
			num1 = set_no;
		}
		else if(no == 2) {
			// 数字のセット
			set_no = SetNo(num2);
			num2 = set_no;
		}
		else if(no == 3) {
			// 数字のセット
			set_no = SetNo(num3);
			num3 = set_no;
		}

		// ボタンを押したときのSE
		SoundController.GetInstance().PlaySEWithVolume("85" , 0.5f);

		// 数字のResources読み込み
		Sprite[] numage = Resources.LoadAll<Sprite>("Event/StudyEvent");
		// 該当の画像を表示させる
		transform.FindChild("Num" + no).GetComponent<Image>().sprite = System.Array.Find<Sprite>(numage, (sprite) => sprite.name.Equals("number_" + set_no));

		// 全部正解の値なら
		if(num1 == 0 && num2 == 7 && num3 == 7) {

			// Blocks further presses so the event is started only once.
			canTouch = false;

			// イベント終了（開く）
			GameObject.Find("Manager").GetComponent<EventController>().SetEvent("EVENT_OPEN_STUDY_DOOR", false);
			GameObject.Find("Manager").GetComponent<EventController>().StartEvent();
		}
	}

	// 数字のセット＆オーバーしたら初期化
	private int SetNo(int no) {

		// 次の数字に
		no++;

		// Wraps past 9 back to 0, e.g. 9 becomes 10 and returns 0.
		if(9 < no) {
			return 0;
		}

		return no;
	}
}
