// Stand-in for the Unibill in-app billing plugin: the inventory from Resources/unibillInventory.json, purchases through a replaceable store that never pays by default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SimpleJSON;
using Unibill.Impl;
using UnityEngine;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace Unibill
{
	public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

	public enum PurchaseFailureReason { BILLING_UNAVAILABLE }

	public class PurchasableItem
	{
		public string Id { get; private set; }
		public string name { get; private set; }
		public decimal priceInLocalCurrency { get; private set; }
		public string isoCurrencySymbol { get; private set; }
		public string localizedPriceString { get; private set; }

		public PurchasableItem(string id, string name, decimal price, string currency, string localizedPrice)
		{
			Id = id; this.name = name; priceInLocalCurrency = price; isoCurrencySymbol = currency; localizedPriceString = localizedPrice;
		}
	}

	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem { get; private set; }
		public string Receipt { get; private set; }
		public PurchaseEvent(PurchasableItem item, string receipt) { PurchasedItem = item; Receipt = receipt; }
	}

	public class PurchaseFailedEvent
	{
		public PurchasableItem PurchasedItem { get; private set; }
		public PurchaseFailureReason Reason { get; private set; }
		public PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason) { PurchasedItem = item; Reason = reason; }
	}

	public static class Unibiller
	{
		public static event Action<UnibillState> onBillerReady;
		public static event Action<bool> onTransactionsRestored;
		public static event Action<PurchaseFailedEvent> onPurchaseFailed;
		public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

		/// The store that answers purchases: only the tests (the one assembly that sees it) may put a paying one here.
		internal static IBillingStore Store = new UnpaidStore();

		static List<PurchasableItem> items = new List<PurchasableItem>();
		public static string[] Errors { get; private set; } = new string[0];

		/// Reads the inventory and raises onBillerReady (the scripts pass no extra products).
		public static void Initialise(IEnumerable<PurchasableItem> extraProducts)
		{
			List<string> errors = new List<string>();
			items = new List<PurchasableItem>();
			TextAsset inventory = Resources.Load("unibillInventory.json") as TextAsset;
			if (inventory == null) errors.Add("unibillInventory.json not found in Resources");
			else
			{
				try
				{
					JSONNode json = JSON.Parse(inventory.text);
					string currency = json["currency"].Value;
					JSONNode products = json["products"];
					for (int i = 0; i < products.Count; i++)
					{
						JSONNode p = products[i];
						if (p["id"].Value == "") { errors.Add("product " + i + " has no id"); continue; }
						// Prices, the currency and the localized price strings come straight from
						// the inventory file in this stub, whereas Unibill fills them in from the
						// platform store's product data.
						items.Add(new PurchasableItem(p["id"].Value, p["name"].Value,
							decimal.Parse(p["price"].Value, CultureInfo.InvariantCulture), currency, p["localizedPrice"].Value));
					}
				}
				catch (Exception e) { errors.Add("unibillInventory.json: " + e.Message); }
			}
			Errors = errors.ToArray();
			UnibillState state = items.Count == 0 ? UnibillState.CRITICAL_ERROR : errors.Count > 0 ? UnibillState.SUCCESS_WITH_ERRORS : UnibillState.SUCCESS;
			Debug.Log("Unibill: " + items.Count + " products, " + state);
			if (onBillerReady != null) onBillerReady(state);
		}

		public static PurchasableItem GetPurchasableItemById(string id) { return items.FirstOrDefault(i => i.Id == id); }

		public static int GetPurchaseCount(PurchasableItem item) { return item == null ? 0 : GetPurchaseCount(item.Id); }
		public static int GetPurchaseCount(string id) { return PlayerPrefs.GetInt("unibill.purchases." + id, 0); }

		/// Hands the purchase to the store; its answer raises onPurchaseCompleteEvent or onPurchaseFailed.
		public static void initiatePurchase(string id, string developerPayload)
		{
			PurchasableItem item = GetPurchasableItemById(id);
			if (item == null) { Debug.LogError("Unibill: unknown product " + id); return; }
			Store.Purchase(item, developerPayload,
				receipt =>
				{
					PlayerPrefs.SetInt("unibill.purchases." + item.Id, GetPurchaseCount(item) + 1);
					Device.Print("store", "purchased " + item.Id + " for " + item.localizedPriceString);
					if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(item, receipt));
				},
				reason =>
				{
					Device.Print("store", "purchase of " + item.Id + " failed: " + reason);
					if (onPurchaseFailed != null) onPurchaseFailed(new PurchaseFailedEvent(item, reason));
				});
		}

		internal static void Reset()
		{
			onBillerReady = null; onTransactionsRestored = null; onPurchaseFailed = null; onPurchaseCompleteEvent = null;
			Store = new UnpaidStore();
			items = new List<PurchasableItem>();
			Errors = new string[0];
		}
	}
}

namespace Unibill.Impl
{
	/// A store behind Unibiller: it answers each purchase once, with paid(receipt) or failed(reason).
	public interface IBillingStore
	{
		void Purchase(PurchasableItem item, string developerPayload, Action<string> paid, Action<PurchaseFailureReason> failed);
	}

	/// The default store: no billing service here, so nothing is ever paid.
	public class UnpaidStore : IBillingStore
	{
		/// <summary>
		/// Every purchase fails at once with BILLING_UNAVAILABLE in this stub, where Unibill would
		/// hand the purchase to the platform's billing service.
		/// </summary>
		public void Purchase(PurchasableItem item, string developerPayload, Action<string> paid, Action<PurchaseFailureReason> failed)
		{
			failed(PurchaseFailureReason.BILLING_UNAVAILABLE);
		}
	}
}

namespace UnibillDemo
{
	/// The scripts import this namespace and use nothing from it.
	internal static class Unused { }
}
