/*
 * Carries one string from the code that starts a scene load to the scripts of the loaded scene,
 * through a lazily created instance that outlives the load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/*
* Class: GlobalObject
* Desc:  シーンをまたいで値を渡すためのシングルトン
*        LoadLevelWithString でパラメータを残してシーンを読み込み、読み込んだ先で StringParam を見る
*/
public class GlobalObject {

	private static GlobalObject instance;

	// 次のシーンに渡すパラメータ("game":ゲーム開始 "title":タイトルに戻る 空:起動直後)
	private string string_param = string.Empty;

	public static GlobalObject getInstance() {
		if (instance == null) {
			instance = new GlobalObject();
		}
		return instance;
	}

	public string StringParam {
		get { return string_param; }
		set { string_param = value; }
	}

	/// <summary>
	/// パラメータを残してシーンを読み込む
	/// </summary>
	public static void LoadLevelWithString(string scene_name, string param) {
		// The parameter is set before LoadScene, so it is already in place when the new scene's
		// scripts read StringParam.
		getInstance().StringParam = param;
		SceneManager.LoadScene(scene_name);
	}
}
