// Stand-in for the Amazon in-app purchasing plug-in: no store is reached, so no item is offered and every purchase fails.
using System;
using System.Collections.Generic;

public static class AmazonIAP
{
	/// <summary>Every asked sku comes back unavailable.</summary>
	public static void initiateItemDataRequest(string[] skus)
	{
		List<string> unavailable = new List<string>(skus);
		PluginRelay.Post(() => AmazonIAPManager.RaiseItemDataRequestFinished(unavailable, new List<AmazonItem>()));
	}

	public static void initiatePurchaseRequest(string sku)
	{
		PluginRelay.Post(() => AmazonIAPManager.RaisePurchaseFailed("FAILED"));
	}
}

public static class AmazonIAPManager
{
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void RaiseItemDataRequestFinished(List<string> unavailableSkus, List<AmazonItem> availableItems) { if (itemDataRequestFinishedEvent != null) itemDataRequestFinishedEvent(unavailableSkus, availableItems); }
	internal static void RaisePurchaseFailed(string reason) { if (purchaseFailedEvent != null) purchaseFailedEvent(reason); }
}

public class AmazonItem
{
	public string sku;
	public string price;
}

public class AmazonReceipt
{
	public string sku;
	public string token;
}
