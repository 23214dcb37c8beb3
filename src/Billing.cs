/*
 * Handles Android in-app purchases. It turns a pack number into a SKU, requests the purchase, and
 * consumes owned products. Its callbacks report results to a scene object named GameManager
 * through SendMessage and log each consumed purchase to Google Analytics. The analytics event
 * includes the device country and the best score.
 */
using UnityEngine;

public class Billing : Singleton<Billing>
{
    /// <summary>
    /// Returned unchanged on platforms other than Android; on Android each getCountryCode call
    /// overwrites it.
    /// </summary>
    string countryCode = "NULL";

	void Start () {
    }

    public void init() {
        GPaymnetManager.init();
    }

    public void Purchase(int pNum)
    {
        // Only pack numbers 1 to 3 select a SKU; any other value leaves sku empty.
        string sku=string.Empty;
        if (pNum == 1)
            sku = "1item10";
        else if (pNum == 2)
            sku = "2item10";
        else if (pNum == 3)
            sku = "3item10";

        Debug.Log("Purchase " + sku);

        // The branches differ only in their log line; the purchase request is sent whether or not
        // initialization has finished.
        if (GPaymnetManager.isInited)
        {
            Debug.Log("---------   GPaymnetManager.isInited --------------");
            SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase(sku);
        }
        else
        {
            Debug.Log("Error PaymnetManagerExample not yet inited");
            SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase(sku);
        }
    }

    public void Consume(string pid) {
        if (GPaymnetManager.isInited)
        {
            // Consumption goes ahead only when the inventory reports the product as owned;
            // otherwise the call only logs.
            bool isPurchased = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(pid);
            if (isPurchased)
            {
                GPaymnetManager.consume(pid);
            }
            else
            {
                Debug.Log("Error You do not own product to consume it");
            }
        }
        else
        {
            Debug.Log("Error PaymnetManagerExample not yet inited");
        }
    }

    public void onPuchasesComplete(string pid)
    {
        Debug.Log("onPuchasesComplete---------- "+pid+" ------------------");
    }

    public void onPuchasesSuccess(string pid)
    {
        Debug.Log("onPuchasesSuccess-------- "+pid+" ------------------");
    }

    public void onPuchasesError(string pid) {
        Debug.Log("onPuchasesError-------- "+pid+" ------------------");
        // A failure is reported by name to a GameObject called GameManager, which must handle
        // "buyFailed".
        UnityEngine.GameObject.Find("GameManager").SendMessage("buyFailed");
    }

    public void ConsumeSuccess(string pid) {
        Debug.Log("ConsumeSuccess--------- " + pid + " ------------------");
        // Each check uses Contains, so a product ID with extra text around the SKU still triggers
        // buyComplete.
        if (pid.Contains("1item10"))
        {
            UnityEngine.GameObject.Find("GameManager").SendMessage("buyComplete");

        }
        if (pid.Contains("2item10"))
        {
            UnityEngine.GameObject.Find("GameManager").SendMessage("buyComplete");

        }
        if (pid.Contains("3item10"))
        {
            UnityEngine.GameObject.Find("GameManager").SendMessage("buyComplete");
        }

        // GetInt gives 0 when the key is absent, so the first successful consume sends
        // "FirstPurchase" and stores 1. Every later one sends "Purchase".
        int firstPurchase=PlayerPrefs.GetInt("firstBuy");
        if (firstPurchase != 1)
        {
            SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("FirstPurchase", pid, getCountryCode(), Vars.bestScore.ToString(), "1");
            PlayerPrefs.SetInt("firstBuy",1);
        }
        else {
            SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("Purchase", pid, getCountryCode(), Vars.bestScore.ToString(), "1");
        }
    }

    public string getCountryCode()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:

                // Calls java.util.Locale.getDefault().getCountry() through JNI; the using blocks
                // dispose of both Java references.
                using (AndroidJavaClass cls_Locale = new AndroidJavaClass("java.util.Locale"))
                {
                    using (AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault"))
                    {
                        countryCode = obj_Locale.Call<string>("getCountry");
                    }
                }

                break;

            default:
                break;
        }

        return countryCode;
    }
}
