// Stand-in for the Google Play services, billing and native dialog plug-in (and the iOS store types
// the scripts name): sign-in connects when the game asks, achievements unlock, show and reset, each
// printing [gp]; the store reads its products and prices from the plug-in's settings
// (store_catalogue.json) and answers every purchase unpaid, printing [billing]. Callbacks arrive on a
// later frame, never inside the call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

// One component per type, made on first use and kept across scene loads.
public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    _instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
            }
            return _instance;
        }
    }

    public static T instance { get { return Instance; } }

    public static bool IsDestroyed { get { return _instance == null; } }
}

public static class SA_StatusBar
{
    // The plug-in's on-screen status line.
    public static string text { get; set; }
}

// ---- Google Play sign-in and achievements ----

public enum GPConnectionState
{
    STATE_CONNECTED,
    STATE_DISCONNECTED,
}

public enum GP_ConnectionResultCode
{
    SUCCESS = 0,
}

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code;
    public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }
}

public class GooglePlayResult
{
    public bool IsSucceeded;
}

public class GP_AchievementResult
{
}

public class GPAchievement
{
    public string Id;
    public string Name;
    public string Description;
    public string Type;
    public string State;
    public int CurrentSteps;
    public int TotalSteps;
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    public static event Action ActionPlayerConnected;
    public static event Action ActionPlayerDisconnected;
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    // Disconnected until the game asks to connect; then connected for the rest of the run.
    public static GPConnectionState State { get; private set; } = GPConnectionState.STATE_DISCONNECTED;

    public static bool CheckState()
    {
        return State == GPConnectionState.STATE_CONNECTED;
    }

    public void Connect()
    {
        Connect(null);
    }

    public void Connect(string accountName)
    {
        Player.Print("gp", accountName == null ? "connect" : "connect " + accountName);
        // Connecting always succeeds here, with no account chosen or checked, whereas a Google
        // Play sign-in can fail and report an error code.
        Player.Schedule(0f, () =>
        {
            State = GPConnectionState.STATE_CONNECTED;
            Action<GooglePlayConnectionResult> handler = ActionConnectionResultReceived;
            if (handler != null) handler(new GooglePlayConnectionResult { code = GP_ConnectionResultCode.SUCCESS });
            Action connected = ActionPlayerConnected;
            if (connected != null) connected();
        });
    }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    public static event Action<GP_AchievementResult> ActionAchievementUpdated;
    public static event Action<string> ActionOAuthTokenLoaded;
    public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded;
    public static event Action<GooglePlayResult> ActionAchievementsLoaded;

    public List<string> deviceGoogleAccountList = new List<string>();
    public string loadedAuthToken = string.Empty;
    // What was unlocked in this run: what LoadAchievements answers.
    public List<GPAchievement> Achievements = new List<GPAchievement>();

    public void RetrieveDeviceGoogleAccounts()
    {
        // This answers with deviceGoogleAccountList as it stands, which is empty unless filled in,
        // where the plug-in lists the Google accounts on the device.
        Player.Print("gp", "retrieve device accounts");
        Player.Schedule(0f, () =>
        {
            Action<List<string>> handler = ActionAvailableDeviceAccountsLoaded;
            if (handler != null) handler(deviceGoogleAccountList);
        });
    }

    public void LoadToken()
    {
        // This answers with loadedAuthToken as it stands, which is empty by default, where the
        // plug-in fetches an OAuth token from Google.
        Player.Print("gp", "load token");
        Player.Schedule(0f, () =>
        {
            Action<string> handler = ActionOAuthTokenLoaded;
            if (handler != null) handler(loadedAuthToken);
        });
    }

    public void LoadAchievements()
    {
        Player.Print("gp", "load achievements");
        Player.Schedule(0f, () =>
        {
            Action<GooglePlayResult> handler = ActionAchievementsLoaded;
            if (handler != null) handler(new GooglePlayResult { IsSucceeded = GooglePlayConnection.CheckState() });
        });
    }

    public GPAchievement GetAchievement(string achievementId)
    {
        // Only achievements unlocked in this run are found, whereas the plug-in's list, once
        // loaded, holds all of the game's achievements with their names and steps.
        return Achievements.Find(a => a.Id == achievementId);
    }

    public void ShowAchievementsUI()
    {
        Player.Print("gp", "show achievements");
    }

    public void UnlockAchievementById(string achievementId)
    {
        Player.Print("gp", "unlock " + achievementId);
        if (GetAchievement(achievementId) == null)
        {
            // The new entry has only Id and State, so Name, Description and Type stay null and the
            // steps stay zero, unlike entries loaded from Google Play.
            Achievements.Add(new GPAchievement { Id = achievementId, State = "UNLOCKED" });
        }
        Player.Schedule(0f, () =>
        {
            Action<GP_AchievementResult> handler = ActionAchievementUpdated;
            if (handler != null) handler(new GP_AchievementResult());
        });
    }

    public void IncrementAchievementById(string achievementId, int numsteps)
    {
        // This call and the reveal and reset calls below only print and leave Achievements as it
        // is, where the plug-in has Google Play change the achievement.
        Player.Print("gp", "increment achievement " + achievementId + " by " + numsteps);
    }

    public void RevealAchievementById(string achievementId)
    {
        Player.Print("gp", "reveal achievement " + achievementId);
    }

    public void ResetAchievement(string achievementId)
    {
        Player.Print("gp", "reset achievement " + achievementId);
    }

    public void ResetAllAchievements()
    {
        Player.Print("gp", "reset all achievements");
    }

    public void ShowRequestsAccepDialog()
    {
        Player.Print("gp", "show requests");
    }
}

public class GooglePlusAPI : SA_Singleton<GooglePlusAPI>
{
    public void ClearDefaultAccount()
    {
        Player.Print("gp", "clear default account");
    }
}

// ---- native dialogs ----

public enum AndroidDialogResult
{
    YES,
    NO,
    CLOSED,
}

public class AndroidDialog
{
    public event Action<AndroidDialogResult> ActionComplete;

    // Shows a yes/no dialog. No one answers a native dialog here: it closes on a later frame.
    public static AndroidDialog Create(string title, string message, string yes, string no)
    {
        AndroidDialog dialog = new AndroidDialog();
        Player.Print("gp", "dialog " + title + ": " + message.Replace("\n", "\\n") + " [" + yes + " / " + no + "]");
        Player.Schedule(0f, () =>
        {
            Action<AndroidDialogResult> handler = dialog.ActionComplete;
            if (handler != null) handler(AndroidDialogResult.CLOSED);
        });
        return dialog;
    }
}

public static class AN_PoupsProxy
{
    public static void showMessage(string title, string message)
    {
        Player.Print("gp", "message " + title + ": " + message.Replace("\n", "\\n"));
    }
}

// ---- Google Play billing ----

// The plug-in's settings asset: the public key and the products, read from store_catalogue.json.
public class AndroidNativeSettings : ScriptableObject
{
    public string base64EncodedPublicKey = string.Empty;
    public List<GoogleProductTemplate> InAppProducts = new List<GoogleProductTemplate>();

    private static AndroidNativeSettings instance;

    public static AndroidNativeSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = CreateInstance<AndroidNativeSettings>();
                string path = Path.Combine(AppContext.BaseDirectory, "store_catalogue.json");
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    instance.base64EncodedPublicKey = doc.RootElement.GetProperty("base64EncodedPublicKey").GetString();
                    foreach (JsonElement p in doc.RootElement.GetProperty("products").EnumerateArray())
                    {
                        // LocalizedPrice is always the ¥ sign followed by the catalogue's price
                        // text, where Google Play gives the price formatted for the user's locale
                        // and currency.
                        instance.InAppProducts.Add(new GoogleProductTemplate
                        {
                            SKU = p.GetProperty("sku").GetString(),
                            Title = p.GetProperty("title").GetString(),
                            LocalizedPrice = "¥" + p.GetProperty("price").GetString(),
                            Price = float.Parse(p.GetProperty("price").GetString(), System.Globalization.CultureInfo.InvariantCulture),
                        });
                    }
                }
            }
            return instance;
        }
    }
}

public class GoogleProductTemplate
{
    public string SKU;
    public string Title;
    public string LocalizedPrice;
    public float Price;
}

public class GooglePurchaseTemplate
{
    public string orderId;
    public string SKU;
    public string signature;
    public string originalJson;
}

public class BillingResult
{
    public const int BILLING_RESPONSE_RESULT_OK = 0;
    public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
    public const int BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4;
    public const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;

    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess { get { return response == BILLING_RESPONSE_RESULT_OK; } }
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
    public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();

    public bool IsProductPurchased(string SKU)
    {
        return Purchases.Exists(p => p.SKU == SKU);
    }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    // Only tests set this: when on, purchases are paid. Off, every purchase answers unpaid.
    public static bool TestPaid;

    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;
    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    private static int orderCount;

    public AndroidInventory Inventory { get; private set; } = new AndroidInventory();

    private static void Answer(Func<Action<BillingResult>> handler, BillingResult result)
    {
        Player.Schedule(0f, () =>
        {
            Action<BillingResult> h = handler();
            if (h != null) h(result);
        });
    }

    public void LoadStore(string base64EncodedPublicKey)
    {
        // The key is ignored and setup always answers OK, whereas Google Play billing setup can
        // fail.
        Answer(() => ActionBillingSetupFinished, new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Setup successful."));
    }

    // The products and prices of the settings' catalogue.
    public void RetrieveProducDetails()
    {
        Player.Schedule(0f, () =>
        {
            Inventory.Products = new List<GoogleProductTemplate>(AndroidNativeSettings.Instance.InAppProducts);
            Action<BillingResult> h = ActionRetrieveProducsFinished;
            if (h != null) h(new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "Products retrieved."));
        });
    }

    public void Purchase(string SKU)
    {
        BillingResult result;
        if (!AndroidNativeSettings.Instance.InAppProducts.Exists(p => p.SKU == SKU))
        {
            result = new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE, "ITEM_UNAVAILABLE");
        }
        else if (!TestPaid)
        {
            result = new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_USER_CANCELED, "UNPAID");
        }
        else
        {
            // A paid purchase of an SKU still held in Inventory is recorded a second time here,
            // whereas Google Play refuses it with ITEM_ALREADY_OWNED until it is consumed.
            orderCount++;
            string orderId = "GPA.0000-0000-0000-" + orderCount.ToString("00000");
            string json = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "orderId", orderId },
                { "productId", SKU },
                { "purchaseState", 0 },
                { "purchaseToken", "token." + orderId },
            });
            GooglePurchaseTemplate purchase = new GooglePurchaseTemplate
            {
                orderId = orderId,
                SKU = SKU,
                originalJson = json,
                // No Google key signs here: the signature is the digest of the purchase data.
                signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json))),
            };
            Inventory.Purchases.Add(purchase);
            result = new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "PAID", purchase);
        }
        Player.Print("billing", "purchase " + SKU + ": " + result.message);
        Answer(() => ActionProductPurchased, result);
    }

    public void Consume(string SKU)
    {
        GooglePurchaseTemplate purchase = Inventory.Purchases.Find(p => p.SKU == SKU);
        BillingResult result;
        if (purchase == null)
        {
            result = new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED, "ITEM_NOT_OWNED");
        }
        else
        {
            Inventory.Purchases.Remove(purchase);
            result = new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_OK, "CONSUMED", purchase);
        }
        Player.Print("billing", "consume " + SKU + ": " + result.message);
        Answer(() => ActionProductConsumed, result);
    }
}

// ---- iOS StoreKit types ----

public class ISN_Result
{
    public bool IsSucceeded;
}

public enum InAppPurchaseState
{
    Purchased,
    Restored,
    Deferred,
    Failed,
}

public class IOSStoreKitResult
{
    public InAppPurchaseState State;
    public string ProductIdentifier;
    public string Receipt;
}

public class IOSProductTemplate
{
    public string Id;
    public string LocalizedPrice;
}

public class IOSInAppPurchaseManager : SA_Singleton<IOSInAppPurchaseManager>
{
    public static event Action<ISN_Result> OnStoreKitInitComplete;

    // The same catalogue as the Android store.
    public List<IOSProductTemplate> Products
    {
        get
        {
            return AndroidNativeSettings.Instance.InAppProducts.ConvertAll(
                p => new IOSProductTemplate { Id = p.SKU, LocalizedPrice = p.LocalizedPrice });
        }
    }
}
