// Stand-in for the in-app store plug-in's catalogue types: the items a game declares in its
// store assets. Only what the game's scripts build and read.
using System;

namespace Soomla.Store {
	/// <summary>The catalogue a game hands to SoomlaStore.Initialize.</summary>
	public interface IStoreAssets {
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem {
		public string ItemId { get; private set; }
		protected VirtualItem(string name, string description, string itemId) { ItemId = itemId; }
	}

	public class VirtualCurrency : VirtualItem {
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
	}

	/// <summary>How an item is paid for. The game only sells through the market.</summary>
	public abstract class PurchaseType { }

	public class PurchaseWithMarket : PurchaseType {
		public string ProductId { get; private set; }
		public PurchaseWithMarket(string productId, double price) { ProductId = productId; }
	}

	public abstract class PurchasableVirtualItem : VirtualItem {
		public PurchaseType PurchaseType { get; private set; }
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) { PurchaseType = purchaseType; }
	}

	public abstract class VirtualGood : PurchasableVirtualItem {
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	/// <summary>A good that is used up: each purchase adds one.</summary>
	public class SingleUseVG : VirtualGood {
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	/// <summary>A good owned at most once.</summary>
	public class LifetimeVG : VirtualGood {
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	/// <summary>Only named by the game's assets, which list none.</summary>
	public class VirtualCurrencyPack { }

	/// <summary>Only named by the game's assets, which list none.</summary>
	public class VirtualCategory { }

	/// <summary>Thrown for an item id that the catalogue does not hold.</summary>
	public class VirtualItemNotFoundException : Exception {
		public VirtualItemNotFoundException(string itemId) : base("Virtual item was not found when searching with itemId=" + itemId) { }
	}
}
