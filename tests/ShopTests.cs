/*
 * Tests the shop scene: opening on a chosen tab, buying actions and crystals with coins, coin
 * packs through the store, ads, social posts, restoring purchases, going back, and stage unlocks
 * read at start-up. OpenShop sets a static tab choice before loading, which the scene reads once.
 * MarketPurchase raises the store's purchase event directly with the matching good from the store
 * assets. Dimmed and RestoreDimmed read overlays, so the tests can check that each store, ad or
 * login request blocks input until an answer or a timeout releases it.
 */
using System.Linq;
using Soomla.Profile;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The shop scene and the store handling of Splash, as a new user meets them: 20 coins, 1500
/// crystals, 3 undos, 1 hint, 3 power-ups, no skips; the store answers unpaid, and a test alone
/// raises the market's or the social network's events.
public class ShopTests : GameTest {
	/// <summary>
	/// Each card in these containers is a child named by its index, so a card path is the container
	/// path plus "/" and the index.
	/// </summary>
	const string Coins = "Canvas/ScrollView/Content/Coins", Actions = "Canvas/ScrollView/Content/Actions", Crystals = "Canvas/ScrollView/Content/Crystals";

	/// Opens the shop on the tab a caller asked for (0 coins, 1 actions, 2 crystals) and lets it fade in.
	static void OpenShop(int tab) {
		// The value must be set before the load; the first test shows that a later load without
		// setting it opens the actions tab.
		Utils.selectedShopTab = tab;
		Engine.LoadScene("shop");
		Engine.Run(1.1f);
	}

	static bool Shown(string path) { return GameObject.Find(path) != null; }
	static string TextAt(string path) { return GameObject.Find(path).GetComponent<Text>().text; }


	/// The market confirms a purchase of the item, as it would after a real payment.
	static void MarketPurchase(string itemId) {
		// First throws if no good has this id, and the cast throws if the good is not a
		// PurchasableVirtualItem; the payload is passed as an empty string.
		StoreEvents.OnItemPurchased((PurchasableVirtualItem)SoomlaStore.StoreAssets.GetGoods().First(g => g.ItemId == itemId), "");
	}

	/// The shop's overlay covers the screen (it dims and blocks the touches); released, it is clear and gone.
	static bool Dimmed() {
		Transform fade = GameObject.Find("Canvas/Fade").transform;
		// The overlay counts as dimmed while it is scaled up or still tinted, so a fade-out that
		// is still running also counts.
		return fade.localScale.x > 0 || fade.GetComponent<RawImage>().color.a > 0;
	}

	[Fact]
	public void TheShopOpensOnTheTabAskedForWithTheCountsShownAndTheChoiceIsUsedOnce() {
		OpenShop(2);
		Assert.True(Shown(Crystals));
		Assert.False(Shown(Coins) || Shown(Actions));
		Assert.True(Shown("Canvas/Tabs/Tab3/Images/ActiveImage"));
		Assert.Equal("SMALL PORTION OF ETHERIAN CRYSTALS", TextAt(Crystals + "/0/Text"));
		Assert.Equal("20", TextAt(Crystals + "/0/Money/Text"));
		Assert.Equal("20", TextAt("Canvas/Money/CoinsCount"));
		Assert.Equal("1500", TextAt("Canvas/Lifes/LifesCount"));
		// The expected counts follow this button order: 3 undos, 1 hint, 3 power-ups and 0 skips.
		Assert.Equal(new[] { "3", "1", "3", "0" }, new[] { "Undo", "Hint", "PowerUp", "SkipLevel" }.Select(b => TextAt("Canvas/Buttons/" + b + "/Text")));
		Assert.False(Dimmed());

		Host.Click("Canvas/Tabs/Tab1/Images/Image");
		Assert.True(Shown(Coins));
		Assert.False(Shown(Crystals) || Shown("Canvas/Tabs/Tab3/Images/ActiveImage"));
		Assert.Equal("A PILE OF COINS", TextAt(Coins + "/3/Text"));

		// The tab is not set again before this load, so the shop falls back to the actions tab.
		Engine.LoadScene("shop");
		Engine.Frame();
		Assert.True(Shown(Actions));
		Assert.Equal("10 SKIP LEVEL", TextAt(Actions + "/11/Text"));
		Assert.Equal("40", TextAt(Actions + "/11/Money/Text"));
		Assert.False(Shown(Coins) || Shown(Crystals));
		NoExceptions();
	}

	[Fact]
	public void ActionsAreBoughtWithCoinsAndTooFewCoinsLeadToTheCoinsTab() {
		OpenShop(1);
		// Cards 0, 3, 6 and 9 buy one of each action, and together they spend the 20 starting
		// coins down to 0.
		foreach (int card in new[] { 0, 3, 6, 9 }) {
			ToAFrameWithoutAFixedStep();
			Host.Click(Actions + "/" + card);
		}
		Assert.Equal(new[] { 4, 2, 4, 1 }, new[] { Utils.getUndoCount(), Utils.getHintCount(), Utils.getPowerUpCount(), Utils.getSkipLevelCount() });
		Assert.Equal(new[] { "4", "2", "4", "1" }, new[] { "Undo", "Hint", "PowerUp", "SkipLevel" }.Select(b => TextAt("Canvas/Buttons/" + b + "/Text")));
		Assert.Equal(0, CurrencyManager.getInstance().getCurrentCurrency());
		Assert.Equal("0", TextAt("Canvas/Money/CoinsCount"));

		// With no coins left, card 1 only opens the buy dialog and the undo count stays at 4; Ok
		// in that dialog switches to the coins tab.
		Host.Click(Actions + "/1");
		Assert.Equal("Not enought coins.\nDo you want to get more?", TextAt("Canvas/BuyDialog/Text"));
		Assert.Equal(4, Utils.getUndoCount());
		Host.Click("Canvas/BuyDialog/OkButton");
		Assert.False(Shown("Canvas/BuyDialog"));
		Assert.True(Shown(Coins));
		Assert.False(Shown(Actions));
		NoExceptions();
	}

	[Fact]
	public void TheNoCoinsDialogIsClosedByCancelOrTheBackKeyAndTheShopStays() {
		OpenShop(1);
		Host.Click(Actions + "/2");
		Host.Click("Canvas/BuyDialog/CancelButton");
		Assert.False(Shown("Canvas/BuyDialog"));
		Assert.True(Shown(Actions));
		Host.Click(Actions + "/2");
		// The back key closes only the buy dialog, and even after 1.1 seconds the shop scene is
		// still loaded.
		Host.Execute("key Escape");
		Engine.Run(1.1f);
		Assert.False(Shown("Canvas/BuyDialog"));
		Assert.Equal("shop", Application.loadedLevelName);
		Assert.Equal(3, Utils.getUndoCount());
		NoExceptions();
	}

	[Fact]
	public void CrystalsAreBoughtWithCoins() {
		OpenShop(2);
		// The pack takes the coins from 20 to 120; card 0 costs 20, so cards 1 and 2 must cost 100
		// together, since the balance ends at 0.
		MarketPurchase("100_coins");
		foreach (int card in new[] { 0, 1, 2 }) Host.Click(Crystals + "/" + card);
		// Card 0 adds 500 crystals, card 1 adds 1000 and card 2 adds 1500, on top of the 1500 a
		// new player starts with.
		Assert.Equal(1500 + 500 + 1000 + 1500, CurrencyManager.getInstance().getLifes());
		Assert.Equal("4500", TextAt("Canvas/Lifes/LifesCount"));
		Assert.Equal(0, CurrencyManager.getInstance().getCurrentCurrency());
		Assert.Equal("0", TextAt("Canvas/Money/CoinsCount"));
		// With 0 coins, card 0 opens the buy dialog and no crystals are added.
		Host.Click(Crystals + "/0");
		Assert.True(Shown("Canvas/BuyDialog"));
		Assert.Equal(4500, CurrencyManager.getInstance().getLifes());
		NoExceptions();
	}

	[Fact]
	public void CoinPacksGoThroughTheStoreWhichDimsTheScreenUntilItAnswers() {
		OpenShop(0);
		// No market answer comes, so after 1.1 seconds the request is logged as cancelled, the
		// overlay is released and the coins stay at 20.
		Host.Click(Coins + "/3");
		Assert.True(Dimmed());
		Engine.Run(1.1f);
		Assert.True(Logged("market purchase of 100_coins cancelled"));
		Assert.False(Dimmed());
		Assert.Equal(20, CurrencyManager.getInstance().getCurrentCurrency());

		int coins = 20;
		// The running total is 20, then 120, 370 and 1020; each confirmation updates the label at
		// once.
		foreach (var pack in new[] { new { card = 3, id = "100_coins", amount = 100 }, new { card = 4, id = "250_coins", amount = 250 }, new { card = 5, id = "650_coins", amount = 650 } }) {
			Host.Click(Coins + "/" + pack.card);
			MarketPurchase(pack.id);
			coins += pack.amount;
			Assert.Equal(coins.ToString(), TextAt("Canvas/Money/CoinsCount"));
			Engine.Run(0.3f);
			// A floating "+amount" text appears within 0.3 seconds, and the overlay is clear after
			// a further 1.3 seconds.
			Assert.Contains(Host.Texts(), t => t.EndsWith(": +" + pack.amount));
			Engine.Run(1.3f);
			Assert.False(Dimmed());
		}
		Assert.Equal(20 + 100 + 250 + 650, CurrencyManager.getInstance().getCurrentCurrency());
		NoExceptions();
	}

	[Fact]
	public void WatchingAnAdIsReleasedWhenNoneIsAvailableAndItsAwardGivesTenCoins() {
		OpenShop(0);
		// With no video to show, the overlay is released after 1.1 seconds.
		Host.Click(Coins + "/0");
		Assert.True(Dimmed());
		Engine.Run(1.1f);
		Assert.True(Logged("Ads: no video available"));
		Assert.False(Dimmed());

		// The ad award adds 10 coins, taking 20 to 30.
		Host.Call("Shop.SponsorAward");
		Assert.Equal(30, CurrencyManager.getInstance().getCurrentCurrency());
		Assert.Equal("30", TextAt("Canvas/Money/CoinsCount"));
		NoExceptions();
	}

	[Fact]
	public void ASocialPostGivesFiftyCoinsOnceAndItsCardGoes() {
		OpenShop(0);
		int coins = 20;
		foreach (var social in new[] { new { card = "1", provider = Provider.FACEBOOK }, new { card = "2", provider = Provider.TWITTER } }) {
			// The login fails, so the overlay is released and the card stays; only the finished
			// story post pays 50 coins and removes the card after 1.6 seconds.
			Host.Click(Coins + "/" + social.card);
			Assert.True(Dimmed());
			Engine.Run(1.1f);
			Assert.True(Logged("login to " + social.provider + " failed"));
			Assert.False(Dimmed());
			Assert.True(Shown(Coins + "/" + social.card));

			ProfileEvents.OnSocialActionFinished(social.provider, SocialActionType.UPDATE_STORY, "");
			coins += 50;
			Assert.Equal(coins.ToString(), TextAt("Canvas/Money/CoinsCount"));
			Engine.Run(1.6f);
			Assert.False(Shown(Coins + "/" + social.card));
		}
		Assert.True(Utils.isPostedToFacebook() && Utils.isPostedToTwitter());

		OpenShop(0);
		// After both posts, the coin cards 1 and 2 are gone when the shop opens again, and the
		// balance is 20 + 50 + 50 = 120.
		Assert.Equal(new[] { "0", "3", "4", "5" }, GameObject.Find(Coins).transform.Cast<Transform>().Select(t => t.name));
		Assert.Equal(120, CurrencyManager.getInstance().getCurrentCurrency());
		NoExceptions();
	}

	static bool RestoreDimmed() { return GameObject.Find("Canvas/RestoreFade").transform.localScale.x > 0; }

	[Fact]
	public void RestoringFindsNothingAndTimesOutAfterTenSeconds() {
		OpenShop(1);
		Host.Click("Canvas/RestoreButton");
		Assert.True(Logged("restore transactions found no purchases"));
		// The restore overlay is still up at 9.8 seconds and cleared by 10.6 seconds, so it times
		// out at about ten seconds.
		Engine.Run(9.8f);
		Assert.True(RestoreDimmed());
		Engine.Run(0.8f);
		Assert.False(RestoreDimmed());
		Assert.Equal(0f, GameObject.Find("Canvas/RestoreFade").GetComponent<Image>().color.a);
		Assert.False(Shown("Canvas/RestoredDialog"));
		NoExceptions();
	}

	[Fact]
	public void APurchaseEventWhileRestoringShowsThatPurchasesWereRestored() {
		OpenShop(1);
		Host.Click("Canvas/RestoreButton");
		// A purchase event during a restore unlocks stage 2 and shows the restored dialog, which
		// stays open past the timeout until Ok is clicked.
		MarketPurchase("stage_desert");
		Assert.True(Utils.isStage2Unlocked());
		Assert.Equal("Purchases successfully restored!", TextAt("Canvas/RestoredDialog/Text"));
		Engine.Run(11f);
		Assert.True(Shown("Canvas/RestoredDialog"));
		Host.Click("Canvas/RestoredDialog/OkButton");
		Engine.Run(0.6f);
		Assert.False(Shown("Canvas/RestoredDialog") || RestoreDimmed());

		// A second restore only shows that purchases were already restored.
		Host.Click("Canvas/RestoreButton");
		Assert.Equal("You have allready restored your purchases", TextAt("Canvas/RestoredDialog/Text"));
		NoExceptions();
	}

	[Fact]
	public void BackButtonOrKeyReturnsToTheStageMapThatOpenedTheShop() {
		Engine.LoadScene("horizontal-levels-map");
		Engine.Run(1.1f);
		// The FreeCoins button opens the coins tab and openShop opens the actions tab; in both
		// cases going back returns to the stage map.
		Host.Click("Canvas/FreeCoins");
		Engine.Run(1.1f);
		Assert.Equal("shop", Application.loadedLevelName);
		Assert.True(Shown(Coins));
		Host.Execute("key Escape");
		Engine.Run(1.1f);
		Assert.Equal("horizontal-levels-map", Application.loadedLevelName);

		Host.Call("HorizontalLevelsMap.openShop");
		Engine.Run(1.1f);
		Assert.True(Shown(Actions));
		Host.Click("Canvas/BackButton");
		Engine.Run(1.1f);
		Assert.Equal("horizontal-levels-map", Application.loadedLevelName);
		NoExceptions();
	}

	[Fact]
	public void AtStartUpTheStageUnlocksComeBackFromTheStoreBalances() {
		Assert.False(Utils.isStage2Unlocked() || Utils.isStage3Unlocked());
		try {
			StoreInventory.SetBalanceForTest("stage_desert", 1);
			// Start reads the store balances, so a balance of 1 unlocks the matching stage.
			Host.Start();
			Assert.True(Utils.isStage2Unlocked());
			Assert.False(Utils.isStage3Unlocked());
			StoreInventory.SetBalanceForTest("stage_island", 1);
			Host.Start();
			Assert.True(Utils.isStage3Unlocked());
			NoExceptions();
		} finally {
			// The balances are reset even if a check fails, so that other tests start with both
			// stages locked.
			StoreInventory.SetBalanceForTest("stage_desert", 0);
			StoreInventory.SetBalanceForTest("stage_island", 0);
		}
	}
}
