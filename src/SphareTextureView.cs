/*
 * Loads background textures from Resources onto this object's renderer, choosing them by place
 * key, scene number and prefab_no. The fade path keeps the old material in slot 1 under a new
 * slot-0 material, and Update then eases slot 1's alpha to zero.
 */
using UnityEngine;

public class SphareTextureView : CommonController {
	[SerializeField]
	private string prefab_no;
	[SerializeField]
	private Shader material_shader;

	// フェードアウトフラグ
	private bool isAlpha = false;
	// フェードスピード
	private float fadeSpeed = 3f;

	// Update
	void Update () {

		// アルファ値の設定
		if(isAlpha) {

			// Materialを取ってくる
			Material[] materials = GetComponent<Renderer>().materials;
			// Colorを取ってくる
			Color frontColor = materials[1].color;

			// 現在の値が0なら終了
			if(FloatFormat(frontColor.a, 2) == 0) {

				Debug.Log("END");

				isAlpha = false;
				return;
			}

			// Each frame Lerp closes fadeSpeed * deltaTime of the remaining gap, about 5% at 60
			// fps.
			frontColor.a = 0f;

			materials[1].color = Color.Lerp(materials[1].color, frontColor, fadeSpeed * Time.deltaTime);
		}
	}

	public void SetSceneTexture() {

		int scene_no = 0;

		// 初期化
		if (! int.TryParse(GameData.GetInstance().GetSceneNoPerRoom(), out scene_no)) {
			Debug.LogError("背景テクスチャのシーンナンバーがおかしい");
			return;
		}

		// Tries scene numbers downward to 1 and uses the first texture that exists, e.g. scene 3
		// with only folder 2 present loads .../2/<prefab_no>_2.
		for(int i = scene_no; 0 < i; i--) {
			string path = "Background/" + GameData.GetInstance().GetNowPlaceKey() + "/" + i + "/" + prefab_no + "_" + i;

			if(null != Resources.Load(path)) {
				GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>(path);

				return;
			}
		}
	}

	public void ChangeSceneTextureImmediate(int scene_no) {

		string path = "Background/" + GameData.GetInstance().GetNowPlaceKey() + "/" + scene_no + "/" + prefab_no + "_" + scene_no;

		if(null != Resources.Load(path)) {
			GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture>(path);

			return;
		}
	}

	public bool ChangeSceneTextureFade(int scene_no) {

		Debug.Log("ChangeSceneTextureFade");

		string path = "Background/" + GameData.GetInstance().GetNowPlaceKey() + "/" + scene_no + "/" + prefab_no + "_" + scene_no;

		if(null != Resources.Load(path)) {

			Material[] materials = GetComponent<Renderer>().materials;

			// 以前のと、名前が同じならフェードはない
			if(materials[0].mainTexture.name.Equals(prefab_no + "_" + scene_no)) {
				// Returns false when slot 0 already shows this texture name, so no fade starts.
				return false;
			}

			Material tmpMaterial = materials[0];
			if (1 < materials.Length) Destroy(materials[1]);

			// Any earlier slot-1 material is destroyed before the old slot-0 material moves to
			// slot 1.
			materials = new Material[2];
			materials[1] = tmpMaterial;

			materials[0] = new Material(material_shader);
			materials[0].color = tmpMaterial.color;
			materials[0].mainTexture = Resources.Load<Texture>(path);

			GetComponent<Renderer>().materials = materials;

			isAlpha = true;
		}

		return true;
	}

}
