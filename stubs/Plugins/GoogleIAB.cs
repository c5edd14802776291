// Stand-in for the Google Play in-app billing plug-in: no store is reached, so every purchase is cancelled and nothing is owned.
using System;
using System.Collections.Generic;

public static class GoogleIAB
{
	static bool mPayNextPurchase;
	static int mOrderCount;
	static List<GooglePurchase> mOwned = new List<GooglePurchase>();

	/// <summary>Test-only: the next purchaseProduct is paid and succeeds. Nothing in the game calls this.</summary>
	public static void PayNextPurchase()
	{
		mPayNextPurchase = true;
	}

	public static void init(string publicKey)
	{
		// The key is ignored and billing is always reported supported, unlike the store, which can
		// report it unsupported.
		PluginRelay.Post(GoogleIABManager.RaiseBillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> owned = mOwned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
		PluginRelay.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(owned));
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		bool paid = mPayNextPurchase;
		mPayNextPurchase = false;
		if (!paid)
		{
			PluginRelay.Post(() => GoogleIABManager.RaisePurchaseFailed("User cancelled"));
			return;
		}
		GooglePurchase purchase = new GooglePurchase { productId = sku, orderId = "GPA.test." + (++mOrderCount) };
		mOwned.Add(purchase);
		PluginRelay.Post(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
	}

	/// <summary>Consumes an owned purchase of the sku.</summary>
	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = mOwned.Find(p => p.productId == sku);
		if (purchase == null)
			return;
		mOwned.Remove(purchase);
		PluginRelay.Post(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase));
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<List<GooglePurchase>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

	internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> owned) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(owned); }
	internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	internal static void RaisePurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
}

public class GooglePurchase
{
	public string productId;
	public string orderId;
}
