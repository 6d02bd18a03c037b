/*
 * Hides its own message object on click, but only while CanPushUIFlg allows UI input.
 */
using UnityEngine;
using UnityEngine.UI;


public class MessageScript : MonoBehaviour
{
	/// <summary>
	/// ボタンクリック
	/// </summary>
	public void NotActiveMessage ()
	{
		if(GameData.GetInstance().CanPushUIFlg)
			this.gameObject.SetActive (false);
	}
}
