/*
 * Debug shortcut that starts the game at scene_key: it clears flags and items, reapplies the
 * flags, archives and items that the DBGData asset lists for that key, then loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class DbgListBtn : MonoBehaviour
{
    public string scene_key;

    public void PushButton()
    {
        GameData.GetInstance().SceneString = scene_key;

		GameData.GetInstance ().InitFlgData ();
		GameData.GetInstance ().InitItemData ();
		GameData.GetInstance ().SetItem = string.Empty;

		var dbg_data = Resources.Load<DBGData> ("Xml/Data/DBGData");

		foreach (var param in dbg_data.list) {
			if (scene_key.Equals (param.event_key)) {
				for (int i = 0; i < param.flg_array.Length; i++) {
					GameData.GetInstance().SetEventFlg (param.flg_array [i]);
				}

				for (int i = 0; i < param.item_flg_array.Length; i++) {
					// Entries starting with "archive" are added as archives, empty entries are
					// skipped, and anything else becomes an owned item.
					if (param.item_flg_array [i].StartsWith ("archive")) {
						GameData.GetInstance ().SetArchiveGet (param.item_flg_array [i]);

					} else if (string.Empty != param.item_flg_array [i]) {
						GameData.GetInstance ().SetItemGet (param.item_flg_array [i]);
					}
				}
			}
		}
		SoundController.GetInstance().StopEnvironmentalBGM();
        GlobalObject.LoadLevelWithString(define.SCENE_NAME_GAME, define.SCENE_OPT_GAME);
    }
}
