using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ADD-INS tab. It registers the add-in windows, joins the billing plug-in's results to the
/// purchase handling and keeps the StoreKit consumables whose grant is still to be saved. An add-in
/// is granted only through AddInsTileWindow.HandlePurchase, i.e. when billing reports it bought.
/// </summary>
public class AddInsOverlay : MonoBehaviour
{
	public enum BillingMethod
	{
		Amazon,
		Android,
		MoVend,
		WindowsMetro,
		StoreKit
	}

	public static AddInsOverlay mSelf;

	// The key the store's public key is given to the Android billing service with.
	const string mGooglePublicKey = "";
	const string mPendingConsumablesKey = "PendingConsumables";

	/// <summary>
	/// The items Amazon has for sale, with their prices; null until the item data has arrived.
	/// </summary>
	[HideInInspector]
	public List<AmazonItem> m_AvailableItems;

	/// <summary>
	/// The product id of every add-in, as the billing service knows them.
	/// </summary>
	public static string[] AddInSkus
	{
		get
		{
			string[] skus = new string[(int)AddInsWindow.AddInType.Length];
			for (int i = 0; i < skus.Length; i++)
				skus[i] = AddInsWindowItem.GetTypeName((AddInsWindow.AddInType)i);
			return skus;
		}
	}

	void Awake()
	{
		mSelf = this;

		AddInsWindow.mAddInsWindows = new AddInsWindow[2];
		foreach (AddInsWindow window in GetComponentsInChildren<AddInsWindow>(true))
			AddInsWindow.mAddInsWindows[(int)window.m_WindowAction] = window;

		switch (AppGlobal.mBillingMethod)
		{
			case BillingMethod.Android:
				GoogleIABManager.billingSupportedEvent += GoogleIABManager_billingSupportedEvent;
				GoogleIABManager.queryInventorySucceededEvent += GoogleIABManager_queryInventorySucceededEvent;
				GoogleIABManager.purchaseSucceededEvent += GoogleIABManager_purchaseSucceededEvent;
				GoogleIABManager.purchaseFailedEvent += GoogleIABManager_purchaseFailedEvent;
				GoogleIABManager.consumePurchaseSucceededEvent += GoogleIABManager_consumePurchaseSucceededEvent;
				GoogleIAB.init(mGooglePublicKey);
				break;

			case BillingMethod.Amazon:
				AmazonIAPManager.itemDataRequestFinishedEvent += AmazonIAPManager_itemDataRequestFinishedEvent;
				AmazonIAPManager.purchaseSuccessfulEvent += AmazonIAPManager_purchaseSuccessfulEvent;
				AmazonIAPManager.purchaseFailedEvent += AmazonIAPManager_purchaseFailedEvent;
				AmazonIAP.initiateItemDataRequest(AddInSkus);
				break;
		}
	}

	void OnDestroy()
	{
		GoogleIABManager.billingSupportedEvent -= GoogleIABManager_billingSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= GoogleIABManager_queryInventorySucceededEvent;
		GoogleIABManager.purchaseSucceededEvent -= GoogleIABManager_purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= GoogleIABManager_purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= GoogleIABManager_consumePurchaseSucceededEvent;
		AmazonIAPManager.itemDataRequestFinishedEvent -= AmazonIAPManager_itemDataRequestFinishedEvent;
		AmazonIAPManager.purchaseSuccessfulEvent -= AmazonIAPManager_purchaseSuccessfulEvent;
		AmazonIAPManager.purchaseFailedEvent -= AmazonIAPManager_purchaseFailedEvent;
		mSelf = null;
	}

	public void Initialize()
	{
		SharedCode.AddIns.Load();

		foreach (AddInsWindow window in AddInsWindow.mAddInsWindows)
		{
			if (window != null)
				window.Initialize();
		}

		if (AddInsTileWindow.mSelf != null)
			AddInsTileWindow.mSelf.Initialize();
	}

	public void ShowLoadFailedMessage()
	{
		EventCaption.mSelf.Show("Add-ins could not be loaded, please try again later", Color.red);
	}

	#region Google billing

	void GoogleIABManager_billingSupportedEvent()
	{
		AddInsWindow.mIsBillingSupported = true;
		AddInsWindow.mIsBillingInitialized = true;

		// Permanent add-ins bought earlier, here or on another device, come back with the inventory.
		GoogleIAB.queryInventory(AddInSkus);
	}

	void GoogleIABManager_queryInventorySucceededEvent(List<GooglePurchase> purchases)
	{
		foreach (GooglePurchase purchase in purchases)
			GrantGooglePurchase(purchase);
	}

	void GoogleIABManager_purchaseSucceededEvent(GooglePurchase purchase)
	{
		GrantGooglePurchase(purchase);
	}

	/// <summary>
	/// A permanent add-in is granted once; a consumable is granted after the store consumed it.
	/// </summary>
	void GrantGooglePurchase(GooglePurchase purchase)
	{
		AddInsWindow.AddInType type = AddInsWindowItem.GetTypeForName(purchase.productId);
		if (AddInsWindow.GetCategoryForType(type) == AddInsWindow.AddInCategory.Managed)
		{
			if (SharedCode.AddIns.GetPurchasedAddins(type) == 0)
				AddInsTileWindow.HandlePurchase(purchase.productId, 1, purchase.orderId);
		}
		else
		{
			GoogleIAB.consumeProduct(purchase.productId);
		}
	}

	void GoogleIABManager_consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		AddInsTileWindow.HandlePurchase(purchase.productId, 1, purchase.orderId);
	}

	void GoogleIABManager_purchaseFailedEvent(string error)
	{
		SharedCode.AddIns.LogEvent("Android purchase failed", error);
		EventCaption.mSelf.Show("Purchase not completed", Color.red);
	}

	#endregion

	#region Amazon billing

	void AmazonIAPManager_itemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems)
	{
		m_AvailableItems = availableItems;
		AddInsWindow.mIsBillingSupported = true;
		AddInsWindow.mIsBillingInitialized = true;

		if (AddInsTileWindow.mSelf != null)
			AddInsTileWindow.mSelf.UpdateItemPositions();
	}

	void AmazonIAPManager_purchaseSuccessfulEvent(AmazonReceipt receipt)
	{
		AddInsTileWindow.HandlePurchase(receipt.sku, 1, receipt.token);
	}

	void AmazonIAPManager_purchaseFailedEvent(string reason)
	{
		SharedCode.AddIns.LogEvent("Amazon purchase failed", reason);
	}

	#endregion

	#region StoreKit consumables

	/// <summary>
	/// Consumables granted from a validated receipt whose grant is not yet saved, as sku|transaction
	/// records joined by "|!|"; these are the receipts still pending.
	/// </summary>
	public static string PendingReceipts
	{
		get
		{
			return PlayerPrefs.GetString(mPendingConsumablesKey, string.Empty);
		}
	}

	public static void SavePendingConsumable(string sku, string transactionId)
	{
		string record = sku + "|" + transactionId;
		string pending = PendingReceipts;

		if (!pending.Contains(record))
		{
			PlayerPrefs.SetString(mPendingConsumablesKey, pending.Length == 0 ? record : pending + "|!|" + record);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Saves the add-in counts the pending consumables were granted to, then lets the records go.
	/// </summary>
	public void ValidatePendingConsumables()
	{
		if (PendingReceipts.Length == 0)
			return;

		SharedCode.AddIns.Save_Permanent();
		SharedCode.AddIns.LogEvent("ValidatePendingConsumables", PendingReceipts);

		PlayerPrefs.DeleteKey(mPendingConsumablesKey);
		PlayerPrefs.Save();
	}

	#endregion
}
