// Stand-in for the Android plug-in's native dialogs, rating page, in-app billing and analytics. There is no
// phone and no store here: dialogs and pages are printed (a dialog is answered by the console player's
// "dialog yes|no"), analytics are printed, and the store always answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidDialog
{
	/// <summary>The dialog on screen, if any.</summary>
	public static AndroidDialog current;
	public event Action<AndroidDialogResult> OnComplete = delegate { };

	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		Debug.Log("dialog: " + title + " / " + message + " [" + yes + "] [" + no + "]");
		current = new AndroidDialog();
		return current;
	}

	public void Answer(AndroidDialogResult result)
	{
		if (current == this) current = null;
		OnComplete(result);
	}
}

public static class AndroidNativeUtility
{
	public static void OpenAppRatingPage(string url) { Debug.Log("rating page: " + url); }
}

public class BillingResult
{
	public bool isSuccess;
	public string sku;
	public string message;
}

public class AndroidInventory
{
	public readonly List<string> purchases = new List<string>();

	public bool IsProductPurchased(string sku) { return purchases.Contains(sku); }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public readonly List<string> products = new List<string>();
	public AndroidInventory inventory = new AndroidInventory();
	public event Action<BillingResult> ActionBillingSetupFinished = delegate { };
	public event Action<BillingResult> ActionProductPurchased = delegate { };
	public event Action<BillingResult> ActionProductConsumed = delegate { };

	public void addProduct(string sku) { products.Add(sku); }

	public void loadStore()
	{
		Debug.Log("billing: store connected");
		ActionBillingSetupFinished(new BillingResult { isSuccess = true, message = "connected" });
	}

	public void purchase(string sku)
	{
		Debug.Log("billing: purchase " + sku);
		BillingResult result = Charge(sku);
		if (result.isSuccess) inventory.purchases.Add(sku);
		Debug.Log("billing: " + result.message);
		ActionProductPurchased(result);
	}

	/// <summary>No payment can be made here: every purchase is answered unpaid.</summary>
	protected virtual BillingResult Charge(string sku)
	{
		return new BillingResult { isSuccess = false, sku = sku, message = "payment declined" };
	}

	public void consume(string sku)
	{
		bool owned = inventory.purchases.Remove(sku);
		Debug.Log("billing: consume " + sku + (owned ? "" : " (not owned)"));
		ActionProductConsumed(new BillingResult { isSuccess = owned, sku = sku, message = owned ? "consumed" : "not owned" });
	}
}

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
	public void SessionStart() { Debug.Log("analytics: session start"); }

	public void SendView(string view) { Debug.Log("analytics view: " + view); }

	public void SendEvent(string category, string action, string label) { Debug.Log("analytics event: " + category + ", " + action + ", " + label); }

	public void SendEvent(string category, string action, string label, string value, string extra)
	{
		Debug.Log("analytics event: " + category + ", " + action + ", " + label + ", " + value + ", " + extra);
	}
}
