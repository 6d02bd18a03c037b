/*
 * Spawns Effect01 wherever this object's TapGesture is tapped, at a world point 5 units in front
 * of this camera, and destroys each copy after 0.4 seconds; Start subscribes to Tapped and
 * OnDestroy unsubscribes.
 */
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Hit;

public class TouchEffect : MonoBehaviour {
	public GameObject Effect01;

	private UIController controller;

	void Start () {
		GetComponent<TapGesture>().Tapped += TouchEvent;
	}

	void OnDestroy () {
		GetComponent<TapGesture>().Tapped -= TouchEvent;
	}

	public void TouchEvent(object sender, System.EventArgs e) {
		TapGesture gesture = sender as TapGesture;

		// タッチした時のヒット判定
		ITouchHit hit;
		gesture.GetTargetHitResult(out hit);

		// クリックされたスクリーン位置をワールド位置に変換
		// （タッチの位置をワールド位置に変換している）
		Vector3 tapPosition = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(gesture.ScreenPosition.x, gesture.ScreenPosition.y, 5f));

		// オブジェクト生成 タッチポイントに生成
		GameObject inst = Instantiate(Effect01, tapPosition, Quaternion.identity);

		// 指定した時間のあとに削除
		Destroy(inst, 0.4f);
	}
}
