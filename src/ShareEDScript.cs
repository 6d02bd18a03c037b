/*
 * Ending-screen share prompt. Yes opens the share popup under FullImgCanvas. No resets all game
 * data and loads the Black level, with the opening scene queued in SceneString.
 */
using UnityEngine;

/*
 * EDでの共有ボタンで起動
 */
public class ShareEDScript : MonoBehaviour
{


    public void PushSelect(bool flg)
    {
        if (flg)
        {

            GameObject shareGameObj = Instantiate(Resources.Load<GameObject>("Prefab/Title/SharePop"), Vector3.zero, Quaternion.identity);
            shareGameObj.name = "SharePop";
            shareGameObj.transform.SetParent(GameObject.Find("FullImgCanvas").transform, false);

        }
        else
        {

            GameData.GetInstance().SceneString = "SCENE_OP";
            GameData.GetInstance().AllInit();
            GlobalObject.LoadLevelWithString("Black", string.Empty);

        }

    }

    public void PlaySE(string se_name)
    {
        SoundController.GetInstance().PlaySEWithVolume(se_name, 1.0f);
    }




}
