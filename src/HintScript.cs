/*
 * Drives the hint popup: Start wires Android billing callbacks, ties the ads object's visibility
 * to GameData.IsDisplayAds, and lists one HintTitle per hint whose place, scene and flag
 * conditions match the current state. DisplayMagatamaPop stores select_no and offers spending or
 * the shop; PushPopup then pays, unlocks the hint and shows it via DisplayContent. Purchases go
 * from StartPurchase to the billing manager, OnProductPurchased forwards the result to the server
 * client, and CreateAppPurchaseDataSuccess credits magatama and adopts the server's count. Product
 * ids map to shop rows 1 to 5 by fixed strings shared across these methods.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;

public class HintScript : MonoBehaviour {
    [SerializeField]
    private GameObject ListObject;
    [SerializeField]
    private GameObject ContentObject;
    [SerializeField]
    private GameObject MagatamaPop;
    [SerializeField]
    private GameObject MagatamaPopSelect;
    [SerializeField]
    private GameObject MagatamaPopShop;
    [SerializeField]
    private GameObject ShopObject;
    [SerializeField]
    private GameObject AdsObject;
    /// <summary>
    /// Hint number chosen in DisplayContent or DisplayMagatamaPop; PushPopup reads it after the
    /// cost popup has closed.
    /// </summary>
    private string select_no;
    /// <summary>
    /// Set once a Purchased transaction is sent to the server and cleared on an OK reply; while it
    /// is set, further Purchased results are ignored.
    /// </summary>
    private bool isPurchase = false;

    /// <summary>
    /// OnBillingConnected and OnProductPurchased remove themselves on their first call; the consume
    /// handler stays subscribed.
    /// </summary>
    void Start () {
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;

        // Subscribed before LoadStore so the setup-finished callback is in place when billing
        // setup completes.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        string public_key = AndroidNativeSettings.Instance.base64EncodedPublicKey;
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore(public_key);

        Dictionary<string, HintData.Param> hint_dic = GameData.GetInstance().GetHintDic();
        int hint_count = 0;

        // ObserveEveryValueChanged polls the property every frame and also emits the starting
        // value, so AdsObject is set right away; AddTo stops the polling when this object is
        // destroyed.
        GameData.GetInstance().ObserveEveryValueChanged(x => x.IsDisplayAds).Subscribe(_ => {
                if(GameData.GetInstance().IsDisplayAds)
                {
                    AdsObject.SetActive(true);
                }
                else
                {
                    AdsObject.SetActive(false);
                }}).AddTo(this);

        foreach (string key in hint_dic.Keys)
        {
            // A hint is considered when its place is the current place or empty, then must pass
            // the scene, no-flag and exist-flag filters in that order; any failing filter skips it
            // with continue.
            if (GameData.GetInstance().GetNowPlaceKey().Equals(hint_dic[key].place_name) || 
                hint_dic[key].place_name.Equals(string.Empty))
            {
                if (!hint_dic[key].scene_name.Equals(string.Empty))
                {
                    List<string> scene_list = new List<string>();
                    scene_list.AddRange(hint_dic[key].scene_name);
                    // An empty entry in the scene list matches any scene; otherwise the current
                    // SceneString must be one of the entries.
                    if (!scene_list.Contains(string.Empty) && !scene_list.Contains(GameData.GetInstance().SceneString))
                    {
                        continue;
                    }
                }

                if (string.Empty != hint_dic[key].no_flg_name)
                {
                    // A set no-flag hides the hint.
                    if (GameData.GetInstance().GetEventFlg(hint_dic[key].no_flg_name))
                    {
                        continue;
                    }
                }

                if(string.Empty != hint_dic[key].exist_flg_name)
                {
                    // Names containing item_ require that exact item to be the currently set item
                    // (SetItem), not merely owned; other names require the event flag to be set.
                    if(hint_dic[key].exist_flg_name.Contains("item_"))
                    {
                        if (!GameData.GetInstance().SetItem.Equals(hint_dic[key].exist_flg_name))
                        {
                            continue;
                        }
                    }
                    else if (!GameData.GetInstance().GetEventFlg(hint_dic[key].exist_flg_name))
                    {
                        continue;
                    }
                }

                // Each entry is parented under the list content in local space and named after its
                // hint key, which SetInfo also receives.
                GameObject copy = Instantiate(Resources.Load<GameObject>("Prefab/UI/HintTitle"),
                    Vector3.zero, Quaternion.identity);
                copy.transform.SetParent(transform.FindChild("List/HintList/Content"), false);
                copy.name = key;
                copy.GetComponent<HintTitleScript>().SetInfo(key);
                hint_count++;
            }
        }
    }

    public void ClosePopup()
    {
        GameObject.Find("Canvas").GetComponent<UIController>().ClosePopup(true);
    }

    /// <summary>
    /// Swaps the list for the content panel and fills its Text from GetHintContent; CloseDetail
    /// reverses the swap.
    /// </summary>
    public void DisplayContent(string no)
    {
        select_no = no;
        ListObject.SetActive(false);
        ContentObject.SetActive(true);
        ContentObject.transform.FindChild("Text").GetComponent<Text>().text = GameData.GetInstance().GetHintContent(no);
    }

    /// <summary>
    /// Shows the cost popup for hint no with the cost prefixed by ×, then compares the cost with
    /// GetAllMagatama: with 3 owned and a cost of 5 the shop choice shows, with 5 owned the spend
    /// choice. If the cost does not parse, the catch leaves both choices as they were.
    /// </summary>
    public void DisplayMagatamaPop(string no)
    {
        select_no = no;
        MagatamaPop.SetActive(true);
        ListObject.SetActive(false);
        MagatamaPop.transform.FindChild("Count").GetComponent<Text>().text = "×" + GameData.GetInstance().GetHintMagatama(no);
        try
        {
            int mag = int.Parse(GameData.GetInstance().GetHintMagatama(no));
            if (GameData.GetInstance().GetAllMagatama() < mag)
            {
                MagatamaPopSelect.SetActive(false);
                MagatamaPopShop.SetActive(true);
            }
            else
            {
                MagatamaPopSelect.SetActive(true);
                MagatamaPopShop.SetActive(false);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Closes the cost popup and returns to the list. With flg true it logs the spend, and only
    /// when the stored cost parses as an int does it reduce magatama, unlock the hint and open its
    /// content, which hides the list again.
    /// </summary>
    public void PushPopup(bool flg)
    {
        MagatamaPop.SetActive(false);
        ListObject.SetActive(true);

        if(flg)
        {
            GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendMagatamaEvent(select_no);
            int num;
            if (int.TryParse(GameData.GetInstance().GetHintMagatama(select_no), out num))
            {
                GameData.GetInstance().ReduceMagatama(num);
                GameData.GetInstance().SetHintRelease(select_no);
                DisplayContent(select_no);

                // The achievement is submitted only when every value in the release dictionary is
                // true; any locked hint returns early, and an empty dictionary also leads to
                // submission.
                Dictionary<string, bool> flg_dic = GameData.GetInstance().GetHintReleaseDic();
                foreach (bool rel in flg_dic.Values)
                {
                    if(!rel)
                    {
                        return;
                    }
                }
                GameObject.Find("Manager").GetComponent<EventController>().SubmitAchievementInNotEvent("17");
            }
        }
    }

    public void PushStoreBtn()
    {
        ListObject.SetActive(false);
        // Shows the shop in place of the list.
        ShopObject.SetActive(true);
        if (!GameData.GetInstance().IsPurchaseAds)
        {
        }
    }

    public void CloseDetail()
    {
        ListObject.SetActive(true);
        // BroadcastMessage calls UpdateBack on the list and every child that defines it;
        // DontRequireReceiver suppresses the error for objects without it.
        ListObject.BroadcastMessage("UpdateBack", SendMessageOptions.DontRequireReceiver);
        ContentObject.SetActive(false);
    }

    public void PlaySE(string se_name)
    {
        SoundController.GetInstance().PlaySEWithVolume(se_name, 1.0f);
    }

    /// <summary>
    /// iOS store-init handler that unsubscribes itself, then writes each product's localized price
    /// into the shop through SetItemPrice.
    /// </summary>
    private static void OnStoreKitInitComplete(ISN_Result result) {
        IOSInAppPurchaseManager.OnStoreKitInitComplete -= OnStoreKitInitComplete;
        if(result.IsSucceeded)
        {
            foreach (IOSProductTemplate template in IOSInAppPurchaseManager.Instance.Products)
            {
                SetItemPrice(template);
            }
        }
        else
        {
            Debug.Log("Failed in init Stoke Kit :(");
        }
    }

    /// <summary>
    /// Maps a product id to its shop row: the five magatama ids go to Content/1 through Content/5
    /// in order of their counts, and the no-ads id changes nothing. Rows are found by full path, so
    /// the hierarchy under Canvas/HintPop/Shop must keep these names.
    /// </summary>
    private static void SetItemPrice(IOSProductTemplate tpl)
    {
        if ("mueitou2_magatama_5" == tpl.Id)
        {
            GameObject.Find("Canvas/HintPop/Shop/Scroll/Viewport/Content/1/Price").GetComponent<Text>().text =
                tpl.LocalizedPrice;
        }
        else if ("mueitou2_magatama_11" == tpl.Id)
        {
            GameObject.Find("Canvas/HintPop/Shop/Scroll/Viewport/Content/2/Price").GetComponent<Text>().text =
                tpl.LocalizedPrice;
        }
        else if ("mueitou2_magatama_18" == tpl.Id)
        {
            GameObject.Find("Canvas/HintPop/Shop/Scroll/Viewport/Content/3/Price").GetComponent<Text>().text =
                tpl.LocalizedPrice;
        }
        else if ("mueitou2_magatama_28" == tpl.Id)
        {
            GameObject.Find("Canvas/HintPop/Shop/Scroll/Viewport/Content/4/Price").GetComponent<Text>().text =
                tpl.LocalizedPrice;
        }
        else if ("mueitou2_magatama_40" == tpl.Id)
        {
            GameObject.Find("Canvas/HintPop/Shop/Scroll/Viewport/Content/5/Price").GetComponent<Text>().text =
                tpl.LocalizedPrice;
        }
        else if ("mueitou2_not_ad" == tpl.Id)
        {
        }
    }

    /// <summary>
    /// Turns shop button numbers 1 to 6 into product ids, e.g. 3 gives the 18-magatama id; any
    /// other number leaves product_id empty.
    /// </summary>
    public void StartPurchase(int no)
    {
        string product_id = string.Empty;
        if(no == 1)
        {
            product_id = "mueitou2_magatama_5";
        }
        else if(no == 2)
        {
            product_id = "mueitou2_magatama_11";
        }
        else if(no == 3)
        {
            product_id = "mueitou2_magatama_18";
        }
        else if(no == 4)
        {
            product_id = "mueitou2_magatama_28";
        }
        else if(no == 5)
        {
            product_id = "mueitou2_magatama_40";
        }
        else if(no == 6)
        {
            product_id = "mueitou2_not_ad";
        }

        // Without a stored user_id it only starts account creation and returns, so no purchase is
        // made on that press.
        if (!PlayerPrefs.HasKey("user_id"))
        {
            Client.GetInstance().CreateAccount(Client.GetInstance().CreateAccountSuccess);
            return;
        }
        
        Debug.Log("product_id:" + product_id);
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(product_id);
    }

    /// <summary>
    /// iOS transaction handler: only Purchased acts, sending the product identifier and receipt to
    /// the server with CreateAppPurchaseDataSuccess as the reply handler; Restored, Deferred and
    /// Failed do nothing.
    /// </summary>
    private void OnTransactionComplete(IOSStoreKitResult response)
    {
        switch(response.State)
        {
            case InAppPurchaseState.Purchased:
                if(isPurchase)
                {
                    return;
                }
                Client.GetInstance().CreateAppPurchaseData(response.ProductIdentifier, response.Receipt, CreateAppPurchaseDataSuccess);
                isPurchase = true;
                break;
            case InAppPurchaseState.Restored:
                break;
            case InAppPurchaseState.Deferred:
                break;
            case InAppPurchaseState.Failed:
                break;
        }
    }

    /// <summary>
    /// Server reply handler shared by the iOS and Android paths. On status OK it credits the count
    /// carried by item_type, e.g. the 28 id adds 28 pay magatama, or for the no-ads id clears
    /// IsPurchaseAds and hides the banner. It then closes the popup; any other status is only
    /// logged.
    /// </summary>
    void CreateAppPurchaseDataSuccess(System.Collections.IDictionary response)
    {
        if ((string)response["status"] == "OK")
        {
            string item_type = (string)response["item_type"];
            if ("mueitou2_magatama_5" == item_type)
            {
                GameData.GetInstance().AddPayMagatama(5);
            }
            else if ("mueitou2_magatama_11" == item_type)
            {
                GameData.GetInstance().AddPayMagatama(11);
            }
            else if ("mueitou2_magatama_18" == item_type)
            {
                GameData.GetInstance().AddPayMagatama(18);
            }
            else if ("mueitou2_magatama_28" == item_type)
            {
                GameData.GetInstance().AddPayMagatama(28);
            }
            else if ("mueitou2_magatama_40" == item_type)
            {
                GameData.GetInstance().AddPayMagatama(40);
            }
            else if ("mueitou2_not_ad" == item_type)
            {
                GameData.GetInstance().IsPurchaseAds = false;
                GameObject.Find("AdfurikunUtility").GetComponent<AdfrikunScript>().HideAdfurikunBannerAd(0);
            }

            isPurchase = false;
            // The server's magatama value overrides the local count whenever they differ,
            // including just after the credit above; int.Parse throws if the field is not numeric
            // text.
            if (GameData.GetInstance().GetPayMagatama() != int.Parse((string)response["magatama"]))
            {
                GameData.GetInstance().SetPayMagatama(int.Parse((string)response["magatama"]));
            }
            GameObject.Find("Canvas").GetComponent<UIController>().ClosePopup(true);
        }
        else
        {
            Debug.Log("NGNGNGNGN!!!");
        }
    }

    /// <summary>
    /// Runs after LoadStore's setup finishes; on success it requests product details and subscribes
    /// to their result, otherwise it only logs.
    /// </summary>
    private static void OnBillingConnected(BillingResult result) {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        if(result.isSuccess) {
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.RetrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinished;
        } else {
            Debug.Log("store!! no!!");
        }
    }

    /// <summary>
    /// Fills shop prices for every product in the inventory and consumes each SKU the inventory
    /// still reports as purchased, so consumable packs can be bought again.
    /// </summary>
    private static void OnRetrieveProductsFinished(BillingResult result) {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinished;

        if(result.isSuccess) {
            foreach(GoogleProductTemplate template in SA_Singleton<AndroidInAppPurchaseManager>.instance.Inventory.Products) {
                SetItemPriceAndroid(template.SKU, template.Price);
                if (SA_Singleton<AndroidInAppPurchaseManager>.instance.Inventory.IsProductPurchased(template.SKU))
                {
                    SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(template.SKU);
                }
            }
        }

        Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
    }

    /// <summary>
    /// Android counterpart of SetItemPrice with the same id-to-row mapping, but the text is a yen
    /// sign plus the float price, e.g. 120 becomes "¥ 120".
    /// </summary>
    private static void SetItemPriceAndroid(string sku, float price)
    {
        Debug.Log("Loaded product id: " + sku);
        Debug.Log("Loaded price: " + price);

        if ("mueitou2_magatama_5" == sku)
        {
            GameObject.Find("Canvas/HintPop/Shop/Scroll/Viewport/Content/1/Price").GetComponent<Text>().text =
                "¥ " + price.ToString();
        }
        else if ("mueitou2_magatama_11" == sku)
        {
            GameObject.Find("Canvas/HintPop/Shop/Scroll/Viewport/Content/2/Price").GetComponent<Text>().text =
                "¥ " + price.ToString();
        }
        else if ("mueitou2_magatama_18" == sku)
        {
            GameObject.Find("Canvas/HintPop/Shop/Scroll/Viewport/Content/3/Price").GetComponent<Text>().text =
                "¥ " + price.ToString();
        }
        else if ("mueitou2_magatama_28" == sku)
        {
            GameObject.Find("Canvas/HintPop/Shop/Scroll/Viewport/Content/4/Price").GetComponent<Text>().text =
                "¥ " + price.ToString();
        }
        else if ("mueitou2_magatama_40" == sku)
        {
            GameObject.Find("Canvas/HintPop/Shop/Scroll/Viewport/Content/5/Price").GetComponent<Text>().text =
                "¥ " + price.ToString();
        }
        else if ("mueitou2_not_ad" == sku)
        {
        }
    }

    /// <summary>
    /// The consume result is only logged.
    /// </summary>
    private static void OnProductConsumed(BillingResult result) {
        if(result.isSuccess) {
            Debug.Log("OnProductConsumed");
        } else {
            Debug.Log("OnProductConsumed:");
        }
    }

    /// <summary>
    /// Removes itself on the first call; on success it forwards SKU, order id, signature and
    /// original JSON to the server, and CreateAppPurchaseDataSuccess applies the reply.
    /// </summary>
    private void OnProductPurchased(BillingResult result) {
        AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
        if(result.isSuccess) {
            GooglePurchaseTemplate purchase = result.purchase;

            Debug.Log("orderId:" + purchase.orderId);
            Client.GetInstance().CreateGooglePurchaseData(purchase.SKU, purchase.orderId, purchase.signature, purchase.originalJson, CreateAppPurchaseDataSuccess);
        } else {
            Debug.Log("OnProductPurchased ERROR *******:" + result.message);
        }
    }

    /// <summary>
    /// Logs the ad start with the Hint source, then asks the UnityAds object to show a reward
    /// video.
    /// </summary>
    public void PushAds()
    {
        GameObject.Find("GAv4").GetComponent<AnalyticsManager>().SendAdsPlay("Hint");
        GameObject.Find("UnityAds").GetComponent<UnityAdsScript>().ShowRewardVideo();
    }
}
