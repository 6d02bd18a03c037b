/*
 * Extension methods for Transform that rotate a UI element to face a point and set single
 * components of local position, scale and rotation.
 */
using UnityEngine;

public static class TransformExtensions {

	public static void LookAt2D(this Transform self, Transform target, Vector2 forward) {
		LookAt2D (self, target.GetComponent<RectTransform> ().position, forward);
	}

    public static void LookAt2D(this Transform self, Vector3 target, Vector2 forward)
    {
		float diff_rd = GetForwardDiffPoint (forward);

		Vector3 p = target - self.transform.position;
        // Angle of the offset in degrees, measured from +x; forward's own angle is then subtracted
        // so that side points at the target. Example: a target straight above with forward up
        // gives 90 − 90 = 0, no rotation.
        float rd = Mathf.Atan2(p.y, p.x) * Mathf.Rad2Deg;
		self.GetComponent<RectTransform>().rotation = Quaternion.AngleAxis(rd - diff_rd, Vector3.forward);
    }

	private static float GetForwardDiffPoint(Vector2 forward) {
		if(forward.Equals(Vector2.up)) {
			return 90.0f; // 上を向
		}

		if(forward.Equals(Vector2.right)) {
			return 0.0f; // 右を向
		}

		// Any forward other than up is treated like right.
		return 0.0f; // 右を向
	}

	/// <summary>
	/// ローカル座標の x, y を変える(z はそのまま)
	/// </summary>
	public static void SetLocalPosition(this Transform self, float x, float y) {
		// localPosition returns a copy, so it is changed and assigned back; z is kept.
		Vector3 pos = self.localPosition;
		pos.x = x;
		pos.y = y;
		self.localPosition = pos;
	}

	public static void SetLocalScale(this Transform self, float x, float y, float z) {
		self.localScale = new Vector3(x, y, z);
	}

	/// <summary>
	/// ローカル回転の y だけを変える
	/// </summary>
	public static void SetLocalEulerAnglesY(this Transform self, float y) {
		Vector3 angles = self.localEulerAngles;
		angles.y = y;
		self.localEulerAngles = angles;
	}
}
