/*
 * Popup that offers to use magatama or to go to the store, depending on whether the player owns
 * enough. Start compares the total from GameData with magatama_count, set in the inspector, and
 * shows exactly one of the two button groups. The store buttons end the running event, open the
 * store and destroy the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupScript : MonoBehaviour {

    // マガタマを選択するボタンが表示されているobj
    [SerializeField]
    private GameObject MagatamaSelect;

    // ストアに移動するボタンが表示されているobj
    [SerializeField]
    private GameObject ShopBtn;

    [SerializeField]
    private int magatama_count;

	// Use this for initialization
	void Start () {

        // マガタマの表示数を比較する
        if (GameData.GetInstance().GetAllMagatama() < magatama_count)
        {
            ShopBtn.SetActive(true);
            MagatamaSelect.SetActive(false);
        }
        else {
            ShopBtn.SetActive(false);
            MagatamaSelect.SetActive(true);
        }
	}
	
    public void OnDestroyObject() {

        // Clears CanPushUIFlg before the popup is destroyed.
        GameData.GetInstance().CanPushUIFlg = false;
        Destroy(this.gameObject);
    }

    public void PushStoreFromOverRiver() {

        GameObject.Find("Manager").GetComponent<EventController>().EndEvent(string.Empty, string.Empty);
        GameObject.Find("Canvas").GetComponent<UIController>().DisplayStore();

        Destroy(this.gameObject);
    }

    public void PushStoreFromBlockPuzzle() {

        // The block puzzle objects are removed only if present, so this works whether or not the
        // puzzle is open.
        if (null != GameObject.Find("PREFAB_PUZZLE")) {
            Destroy(GameObject.Find("PREFAB_PUZZLE"));
        }

        if (null != GameObject.Find("FullImgCanvas/PREFAB_PUZZLE_BACK"))
        {
            Destroy(GameObject.Find("FullImgCanvas/PREFAB_PUZZLE_BACK"));
        }

        GameObject.Find("Manager").GetComponent<EventController>().EndEvent(string.Empty, string.Empty);
        GameObject.Find("Canvas").GetComponent<UIController>().DisplayStore();

        Destroy(this.gameObject);
    }
}
