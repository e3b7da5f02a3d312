// Stands in for Prime31's Google In-App Billing plug-in: billing is supported, products are listed with a price, nothing is owned, a purchase fails.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased }

	public string productId;
	public GooglePurchaseState purchaseState;
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

public static class GoogleIAB
{
	// set only by a test's own call: purchases then succeed
	internal static bool testPurchaseSucceeds;
	static List<GooglePurchase> owned = new List<GooglePurchase>();

	/// <summary>
	/// The public key is not used, and billingNotSupportedEvent is never raised here, though the
	/// real plug-in raises it where Play billing is unavailable.
	/// </summary>
	public static void init(string publicKey)
	{
		GoogleIABManager.answer(GoogleIABManager.billingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
		List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
		// Every requested sku is listed at one fixed price, including ones the store would not
		// know.
		foreach (string sku in skus)
			products.Add(new GoogleSkuInfo { productId = sku, price = "$4.99" });
		GoogleIABManager.answer(() => GoogleIABManager.queryInventorySucceeded(purchases, products));
	}

	public static void purchaseProduct(string sku)
	{
		if (!testPurchaseSucceeds)
		{
			GoogleIABManager.answer(() => GoogleIABManager.purchaseFailed("Purchases cannot be made here: the billing stand-in answers unpaid"));
			return;
		}
		GooglePurchase purchase = new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
		owned.Add(purchase);
		GoogleIABManager.answer(() => GoogleIABManager.purchaseSucceeded(purchase));
	}
}

// Answers come on a later frame, as the store's do: the game starts its waiting coroutine after each call.
public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent, queryInventoryFailedEvent, purchaseFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;

	static GoogleIABManager instance;
	static List<Action> answers = new List<Action>();

	internal static void answer(Action raise)
	{
		if (instance == null)
		{
			GameObject holder = new GameObject();
			holder.name = "GoogleIABManager";
			DontDestroyOnLoad(holder);
			instance = holder.AddComponent<GoogleIABManager>();
		}
		answers.Add(raise);
	}

	void Update()
	{
		List<Action> due = new List<Action>(answers);
		answers.Clear();
		foreach (Action raise in due)
			raise();
	}

	internal static void billingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
	internal static void purchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
	internal static void purchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
}
