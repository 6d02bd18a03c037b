/*
 * Puts a given material on this object's Renderer, or default_material when null is passed.
 */
using UnityEngine;

/*
* Class: DefaultMaterial
* Desc:  デフォルトマテリアル設定クラス
*/
public class DefaultMaterial : MonoBehaviour {

	//マテリアルが指定されなかった場合に使用するマテリアル
	[SerializeField]
	private Material default_material;


	//-------------------------------------------------
	//マテリアル設定メソッド
	//-------------------------------------------------
	public void SetMaterial( Material mate ){
		
		//マテリアルが指定されなければ、default_materialに差し替える
		if( null == mate )
		{
			// Passing null picks the fallback assigned in the Inspector.
			this.GetComponent<Renderer>().material = default_material;
		}
		else
		{
			this.GetComponent<Renderer>().material = mate;
		}
	}
	
	
}
