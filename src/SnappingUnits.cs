/*
 * Lets the player drag a circuit-board piece with the mouse, aligned to a grid, and undoes any
 * drop that lands on another piece. Child IntersectionTrigger components report overlap through
 * SetIntersecting. The parent's CorrectValueScript is flagged while a drag is under way and is
 * asked to check the solution after each release.
 */
using UnityEngine;

/*
* Class: SnappingUnits
* Desc:  回路板のピース
*        マウスでドラッグするとグリッドに揃って動き、他の回路板と重なる所には置けない
*        離したときに親の CorrectValueScript に完成判定を頼む
*/
public class SnappingUnits : MonoBehaviour {

	//揃えるグリッド
	public GFGrid grid;

	//正解の位置(ローカル座標)
	public Vector3 correct_position;

	//正解とみなす距離
	private const float CORRECT_DISTANCE = 0.01f;

	//他の回路板と重なっているか(IntersectionTrigger が知らせる)
	private bool isIntersecting;

	//掴んでいるか
	private bool beingDragged;

	//掴んだときの位置(重なっている所で離したら戻す)
	private Vector3 old_position;

	void Awake() {
		//重なり検知に自分を教える
		foreach (IntersectionTrigger trigger in GetComponentsInChildren<IntersectionTrigger>(true)) {
			// Passing true to GetComponentsInChildren also registers triggers on inactive
			// children.
			trigger.SetSnappingScript(this);
		}
	}

	//-------------------------------------------------
	//掴む
	//-------------------------------------------------
	void OnMouseDown() {
		// The world position at the grab is kept so a blocked drop can go back to it.
		old_position = transform.position;
		beingDragged = true;

		CorrectValueScript correct = GetCorrectValueScript();
		if (null != correct) {
			correct.dragObject = true;
		}
	}

	//-------------------------------------------------
	//ドラッグ: ポインタの位置に移してグリッドに揃える
	//-------------------------------------------------
	void OnMouseDrag() {
		if (!beingDragged) {
			return;
		}

		Camera camera = Camera.main;
		if (null == camera) {
			return;
		}

		//ピースと同じ奥行きでポインタの位置をワールド座標にする
		Vector3 cursor = Input.mousePosition;
		// The camera-to-piece distance along the view direction becomes the screen point's depth.
		// ScreenToWorldPoint then keeps the piece at the same depth as it follows the cursor.
		cursor.z = Vector3.Dot(transform.position - camera.transform.position, camera.transform.forward);
		transform.position = camera.ScreenToWorldPoint(cursor);

		if (null != grid) {
			grid.AlignTransform(transform);
		}
	}

	//-------------------------------------------------
	//離す: 重なっていたら戻して、完成判定
	//-------------------------------------------------
	void OnMouseUp() {
		if (!beingDragged) {
			return;
		}
		beingDragged = false;

		// Overlap is whatever the triggers last reported, so a drop onto another piece returns to
		// where the drag began.
		if (isIntersecting) {
			transform.position = old_position;
		}

		CorrectValueScript correct = GetCorrectValueScript();
		if (null != correct) {
			correct.dragObject = false;
			correct.CheckCorrect();
		}
	}

	//-------------------------------------------------
	//重なりフラグ(IntersectionTrigger から)
	//-------------------------------------------------
	public void SetIntersecting(bool flg) {
		isIntersecting = flg;
	}

	//-------------------------------------------------
	//正解の位置にあるか
	//-------------------------------------------------
	public bool IsCollectPosition() {
		// Compares local position, so the check is relative to the parent. Within 0.01 units
		// counts as in place.
		return Vector3.Distance(transform.localPosition, correct_position) < CORRECT_DISTANCE;
	}

	private CorrectValueScript GetCorrectValueScript() {
		if (null == transform.parent) {
			return null;
		}
		return transform.parent.GetComponent<CorrectValueScript>();
	}
}
