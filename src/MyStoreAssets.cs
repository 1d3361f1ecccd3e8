/*
 * Describes a Soomla store catalog with one coin currency, two lifetime stage unlocks and three
 * single-use coin purchases, all bought through the market, and with no currency packs or
 * categories. The static currency and unlock goods are shared by the getters, while GetGoods
 * builds new coin items on each call.
 */
using System;
using UnityEngine;
using Soomla.Store;

[Serializable]
public class MyStoreAssets: IStoreAssets {

	// see IStoreAssets.cs
	
	[NonSerialized]
	static public VirtualCurrency COIN_CURRENCY = new VirtualCurrency ("Coin", "Coin currency", "coin_currency_ID");
    
    [NonSerialized]
    static public VirtualGood UNLOCK_STAGE2 = new LifetimeVG ("UNLOCK_STAGE2", "Unlock second stage!", "stage_desert", new PurchaseWithMarket ("stage_desert", 0.99f));
    [NonSerialized]
    static public VirtualGood UNLOCK_STAGE3 = new LifetimeVG ("UNLOCK_STAGE3", "Unlock third stage!", "stage_island", new PurchaseWithMarket ("stage_island", 0.99f));


	public virtual int GetVersion() {
		return 16;
	}

	public virtual VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{COIN_CURRENCY};
	}

	public virtual VirtualCurrencyPack[] GetCurrencyPacks() {
		// Empty arrays, not null, are returned when nothing of a kind is offered.
		return new VirtualCurrencyPack[]{};
	}

	public virtual VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{};
	}

	/** Virtual Goods **/
	

	public virtual VirtualGood[] GetGoods() {
		// Each coin item has an empty name and description, and its item ID matches its market
		// product ID.
		return new VirtualGood[]{
            new SingleUseVG ("", "", "100_coins", new PurchaseWithMarket ("100_coins", 0.99f)),             // cheapest coins
            new SingleUseVG ("", "", "250_coins", new PurchaseWithMarket ("250_coins", 1.99f)),             // cheaper coins
            new SingleUseVG ("", "", "650_coins", new PurchaseWithMarket ("650_coins", 4.99f)),             // moderate coins
            UNLOCK_STAGE2,
            UNLOCK_STAGE3
		};
	}
}
