// Stand-in for the in-app store plug-in: the store answers unpaid. Every balance is 0, a market
// purchase is cancelled (its event fires a frame after the call, as the market's answer would),
// and restoring finds no purchases. Only a test sets a balance (StoreInventory.SetBalanceForTest,
// internal, seen by the tests' assembly) or raises a purchase event (the StoreEvents fields are
// public; the host's call reaches methods only).
using System.Collections.Generic;
using UnityEngine;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

namespace Soomla.Store {
	public static class SoomlaStore {
		/// <summary>True once Initialize has run.</summary>
		public static bool Initialized { get; private set; }
		/// <summary>The assets given to the last Initialize.</summary>
		public static IStoreAssets StoreAssets { get; private set; }
		internal static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

		/// <summary>Loads the catalogue; balances already held are kept.</summary>
		public static void Initialize(IStoreAssets storeAssets) {
			items.Clear();
			foreach (var currency in storeAssets.GetCurrencies()) items[currency.ItemId] = currency;
			foreach (var good in storeAssets.GetGoods()) items[good.ItemId] = good;
			StoreAssets = storeAssets;
			Initialized = true;
			Debug.Log(string.Format("Store initialised with {0} version {1}: {2} currencies, {3} goods, {4} currency packs, {5} categories",
				storeAssets.GetType().Name, storeAssets.GetVersion(), storeAssets.GetCurrencies().Length, storeAssets.GetGoods().Length,
				storeAssets.GetCurrencyPacks().Length, storeAssets.GetCategories().Length));
		}

		// No billing service runs, so there is nothing to start or stop.
		public static void StartIabServiceInBg() { }
		public static void StopIabServiceInBg() { }

		/// <summary>The market holds no purchases, so nothing is restored.</summary>
		public static void RestoreTransactions() {
			Debug.Log("Store: restore transactions found no purchases");
		}

		internal static VirtualItem Find(string itemId) {
			VirtualItem item;
			if (itemId == null || !items.TryGetValue(itemId, out item)) throw new VirtualItemNotFoundException(itemId);
			return item;
		}
	}

	public static class StoreInventory {
		static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

		public static int GetItemBalance(string itemId) {
			SoomlaStore.Find(itemId);
			int balance;
			return balances.TryGetValue(itemId, out balance) ? balance : 0;
		}

		/// <summary>Every item is sold through the market, and the market purchase is cancelled:
		/// OnMarketPurchaseCancelled fires on the next frame.</summary>
		public static void BuyItem(string itemId) {
			var item = SoomlaStore.Find(itemId) as PurchasableVirtualItem;
			if (item == null) throw new VirtualItemNotFoundException(itemId);
			Debug.Log("Store: market purchase of " + itemId + " cancelled (no payment)");
			Engine.Later(() => { if (StoreEvents.OnMarketPurchaseCancelled != null) StoreEvents.OnMarketPurchaseCancelled(item); });
		}

		/// <summary>For tests only: sets the balance of a catalogue item and raises its
		/// balance-changed event, as the store does when a balance changes.</summary>
		internal static void SetBalanceForTest(string itemId, int balance) {
			var item = SoomlaStore.Find(itemId);
			int added = balance - GetItemBalance(itemId);
			balances[itemId] = balance;
			if (item is VirtualCurrency) {
				if (StoreEvents.OnCurrencyBalanceChanged != null) StoreEvents.OnCurrencyBalanceChanged((VirtualCurrency)item, balance, added);
			} else if (StoreEvents.OnGoodBalanceChanged != null) StoreEvents.OnGoodBalanceChanged((VirtualGood)item, balance, added);
		}
	}

	/// <summary>The store's events; answers come a frame after the call.</summary>
	public class StoreEvents : MonoBehaviour {
		public delegate void Action();

		public static System.Action<VirtualGood, int, int> OnGoodBalanceChanged;
		public static System.Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static System.Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static System.Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action OnBillingNotSupported;
		public static System.Action<int> OnUnexpectedStoreError;
	}
}
