// Stand-in for Prime31's Google billing plug-in (GoogleIAB, its events and Utils): a plain stand-in written from the game's calls; it answers unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		/// <summary>Logs obj's contents: each element of a list, or the object itself.</summary>
		public static void logObject(object obj)
		{
			IEnumerable list = obj as IEnumerable;
			if (list == null || obj is string) { Debug.Log(obj == null ? "null" : obj.ToString()); return; }
			int n = 0;
			foreach (object o in list) { Debug.Log(o == null ? "null" : o.ToString()); n++; }
			if (n == 0) Debug.Log("[]");
		}
	}

	public class GooglePurchase
	{
		public string productId;
		public override string ToString() { return "<GooglePurchase> productId: " + productId; }
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string price;
		public override string ToString() { return "<GoogleSkuInfo> productId: " + productId + ", price: " + price; }
	}

	public static class GoogleIABManager
	{
#pragma warning disable 67 // the first five are never raised here: billing is never set up, no inventory is queried
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
#pragma warning restore 67

		internal static void PurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
		internal static void PurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
		internal static void ConsumeSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
		internal static void ConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	}

	public static class GoogleIAB
	{
		static readonly HashSet<string> bought = new HashSet<string>();

		/// <summary>Answers consumePurchaseSucceededEvent on a later frame if sku was bought (and forgets it), else consumePurchaseFailedEvent.</summary>
		public static void consumeProduct(string sku)
		{
			if (sku != null && bought.Remove(sku))
				UnityEngine.Host.NextFrame(() => GoogleIABManager.ConsumeSucceeded(new GooglePurchase { productId = sku }));
			else
				UnityEngine.Host.NextFrame(() => GoogleIABManager.ConsumeFailed("consume failed: " + sku + " is not owned"));
		}

		/// <summary>Nothing is ever bought here: answers purchaseFailedEvent half a second later, as a store's round trip would.</summary>
		public static void purchaseProduct(string sku)
		{
			// Every purchase fails here, half a second later; the real plug-in hands the purchase
			// to Google Play.
			float at = UnityEngine.Time.time + 0.5f;
			Action answer = null;
			answer = () =>
			{
				if (UnityEngine.Time.time < at) UnityEngine.Host.NextFrame(answer);
				else GoogleIABManager.PurchaseFailed("purchase failed: " + sku + " (billing is not available)");
			};
			UnityEngine.Host.NextFrame(answer);
		}

		/// <summary>Test only: only a test's own call makes the stand-in answer paid. Records sku as bought
		/// and raises purchaseSucceededEvent on a later frame.</summary>
		public static void answerPaidForTest(string sku)
		{
			bought.Add(sku);
			UnityEngine.Host.NextFrame(() => GoogleIABManager.PurchaseSucceeded(new GooglePurchase { productId = sku }));
		}
	}
}
