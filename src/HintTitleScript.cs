/*
 * Shows one entry in the hint list. SetInfo stores the hint key, fills in the title and calls
 * UpdateBack, which picks the background sprite and label depending on whether GameData reports
 * the hint as released. PushBtn sends the same key to the HintScript on Canvas/HintPop: a released
 * hint opens its content, and a locked one opens the magatama popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// ヒント目次
/// </summary>
public class HintTitleScript : MonoBehaviour {
	[SerializeField]
	private GameObject TitleObject;
    [SerializeField]
    private GameObject Magatamaobject;
    [SerializeField]
    private GameObject BackObject;

    /// <summary>
    /// Hint key. SetInfo must assign it before UpdateBack or PushBtn run, because both pass it to
    /// GameData.
    /// </summary>
    private string no;

    public void SetInfo(string no)
    {
        this.no = no;
        TitleObject.GetComponent<Text>().text = GameData.GetInstance().GetHintTitle(no);
        UpdateBack();
    }

    /// <summary>
    /// 背景表示更新
    /// </summary>
    public void UpdateBack()
    {
        // Loads every sprite in img/ui on each call and picks one by name. Array.Find returns null
        // if no sprite has that name, which leaves the Image without a sprite.
        Sprite[] SpriteArray = Resources.LoadAll<Sprite>("img/ui");
        if (GameData.GetInstance().IsHintRelease(no))
        {
            Magatamaobject.GetComponent<Text>().text = "済";
			BackObject.GetComponent<Image>().sprite = Array.Find<Sprite> (SpriteArray, (Sprite sprite) => sprite.name.Equals ("hint_cleared"));
        }
        else
        {
            // A locked hint shows "×" followed by GameData's magatama value for this key.
            Magatamaobject.GetComponent<Text>().text = "×" + GameData.GetInstance().GetHintMagatama(no);
			BackObject.GetComponent<Image>().sprite = Array.Find<Sprite> (SpriteArray, (Sprite sprite) => sprite.name.Equals ("hint_thinking"));
        }
    }

    /// <summary>
    /// ヒントボタンイベント
    /// </summary>
    public void PushBtn()
    {
        if (GameData.GetInstance().IsHintRelease(no)){
            // GameObject.Find needs HintPop to exist under Canvas when the button is pressed.
            GameObject.Find("Canvas/HintPop").GetComponent<HintScript>().DisplayContent(no);
        }else{
            GameObject.Find("Canvas/HintPop").GetComponent<HintScript>().DisplayMagatamaPop(no);
        }
    }

    /// <summary>
    /// 指定シートの効果音を鳴らす
    /// </summary>
    /// <param name="se_name"></param>
    public void PlaySE(string se_name)
    {
        SoundController.GetInstance().PlaySEWithVolume(se_name, 0.3f);
    }
}
