// Stand-in for the in-app billing plugin: knows the products, owns nothing, and every purchase answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IAPProduct
{
	public string productId;
}

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	public string productId;
	public GooglePurchaseState purchaseState;
}

public static class IAP
{
	public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

	public static void init(string key)
	{
		Debug.Log("IAP: init");
	}

	public static void requestProductData(string[] iosIds, string[] androidIds, Action<List<IAPProduct>> done)
	{
		Engine.Later(() => done(androidIds.Select(id => new IAPProduct { productId = id }).ToList()));
	}

	public static void restoreCompletedTransactions(Action<string> restored)
	{
		Debug.Log("IAP: restore: nothing to restore");
	}

	public static void purchaseConsumableProduct(string id, Action<bool> done)
	{
		Buy(id, done);
	}

	public static void purchaseNonconsumableProduct(string id, Action<bool> done)
	{
		Buy(id, done);
	}

	static void Buy(string id, Action<bool> done)
	{
		Debug.Log("IAP: purchase " + id + ": not paid");
		// Every purchase fails on the next frame with no payment shown, whereas the billing plugin
		// opens the store's purchase flow.
		Engine.Later(() => done(false));
	}
}
