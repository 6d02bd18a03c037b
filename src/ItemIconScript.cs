/*
 * Item icon in the item list. When pushed, it greys itself and reports its GameObject name, which
 * is the item key, to the ItemScript on Canvas/ItemPop.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemIconScript : MonoBehaviour {

	public void PushItemIcon()
	{
        gameObject.GetComponent<Image>().color =new Color(0.5f,0.5f,0.5f,1f);
        GameObject.Find("Canvas/ItemPop").GetComponent<ItemScript>().SelectItem(transform.name);     
	}

	/// <summary>
	/// Private, but ItemScript reaches it through BroadcastMessage when it rebuilds the icon list.
	/// </summary>
	private void DestroyIcon()
	{
		Destroy(gameObject);
	}

    public void PlaySE(string se_name)
    {
        SoundController.GetInstance().PlaySEWithVolume(se_name, 1);
    }
}
