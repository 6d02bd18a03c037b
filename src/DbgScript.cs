/*
 * Builds the debug scene list. It shows the scroll view and adds one button per SceneData entry
 * under its Content child, setting each button's DbgListBtn key and label text. Reset clears all
 * Google Play achievements.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DbgScript : MonoBehaviour
{
    [SerializeField]
    private RectTransform prefab;

    [SerializeField]
    private GameObject scroll;

    public void SetList()
    {
        scroll.SetActive(true);
        SceneData scene_data = Resources.Load<SceneData>("Xml/Data/SceneData");
        Dictionary<string, SceneData.Param> scene_dictionary = new Dictionary<string, SceneData.Param>();

        foreach (var param in scene_data.list)
        {
            // Dictionary.Add throws on a repeated scene_key, so every key in SceneData must be
            // unique.
            scene_dictionary.Add(param.scene_key, param);
        }

        foreach (var key in scene_dictionary.Keys)
        {
            RectTransform listbtn = Instantiate(prefab);

            listbtn.SetParent(scroll.transform.FindChild("Content").transform, false);

            listbtn.GetComponent<DbgListBtn>().scene_key = key;

            Text scene_text = listbtn.GetComponentInChildren<Text>();
            scene_text.text = scene_dictionary[key].scene_content;
        }
    }

    public void Reset()
    {
        SA_Singleton<GooglePlayManager>.Instance.ResetAllAchievements();
    }
}
