/*
 * Registers three store products, routes the store's setup, purchase and consume answers into
 * static handlers, and passes purchase and consume outcomes on to Billing. init must run before
 * any answer can arrive, and isInited then holds whether setup succeeded.
 */
using UnityEngine;

/// <summary>
/// Registers the three refresh packs with the store and hands the store's results to Billing.
/// </summary>
public class GPaymnetManager
{
	public const string SKU_1 = "1item10";
	public const string SKU_2 = "2item10";
	public const string SKU_3 = "3item10";
	
	public static bool isInited = false;
	
	public static void init()
	{
		AndroidInAppPurchaseManager store = SA_Singleton<AndroidInAppPurchaseManager>.instance;
		store.addProduct(SKU_1);
		store.addProduct(SKU_2);
		store.addProduct(SKU_3);
		
		store.ActionBillingSetupFinished += OnBillingConnected;
		store.ActionProductPurchased += OnProductPurchased;
		store.ActionProductConsumed += OnProductConsumed;
		
		store.loadStore();
	}
	
	public static void consume(string sku)
	{
		SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(sku);
	}
	
	static void OnBillingConnected(BillingResult result)
	{
		isInited = result.isSuccess;
		Debug.Log("GPaymnetManager isInited " + isInited);
	}
	
	static void OnProductPurchased(BillingResult result)
	{
		if(result.isSuccess)
		{
			Singleton<Billing>.Instance.onPuchasesSuccess(result.sku);
			Singleton<Billing>.Instance.Consume(result.sku);
		}
		else
		{
			Singleton<Billing>.Instance.onPuchasesError(result.sku);
		}
	}
	
	static void OnProductConsumed(BillingResult result)
	{
		if(result.isSuccess)
		{
			Singleton<Billing>.Instance.ConsumeSuccess(result.sku);
		}
	}
}
