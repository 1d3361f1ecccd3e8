using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes {
	/// The shop: three tabs of cards (coins, actions, crystals) in one scroll view, the coin, crystal
	/// and action counters, the back and restore buttons, the dialogs (shown by the scripts) and the
	/// fade overlays. The card prefab is kept under an inactive holder, out of the scene's view.
	static void ShopScene() {
		Camera();
		Obj("EventSystem", typeof(EventSystem));
		Obj("Canvas");
		Shop shop = (Shop)Obj("Canvas/Shop", typeof(Shop)).GetComponent(typeof(Shop));
		shop.MainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		shop.backButton = GameButton("Canvas/BackButton", shop.backToPreviousScene);
		shop.moneyContainer = Obj("Canvas/Money");
		shop.coinsCountText = Obj("Canvas/Money/CoinsCount", typeof(Text));
		shop.lifesTransform = Obj("Canvas/Lifes").transform;
		shop.lifesCountText = Obj("Canvas/Lifes/LifesCount", typeof(Text)).GetComponent<Text>();
		shop.Buttons = Obj("Canvas/Buttons");
		shop.UndoButton = Obj("Canvas/Buttons/Undo");
		shop.HintButton = Obj("Canvas/Buttons/Hint");
		shop.PowerUpButton = Obj("Canvas/Buttons/PowerUp");
		shop.SkipLevelButton = Obj("Canvas/Buttons/SkipLevel");
		shop.tab1 = ShopTab("Canvas/Tabs/Tab1", shop);
		shop.tab2 = ShopTab("Canvas/Tabs/Tab2", shop);
		shop.tab3 = ShopTab("Canvas/Tabs/Tab3", shop);
		shop.scrollView = Obj("Canvas/ScrollView", typeof(ScrollRect));
		shop.Content = Obj("Canvas/ScrollView/Content");
		shop.coinsShopContent = Obj("Canvas/ScrollView/Content/Coins");
		shop.shopContent = Obj("Canvas/ScrollView/Content/Actions");
		shop.lifesShopContent = Obj("Canvas/ScrollView/Content/Crystals");
		shop.buySound = Obj("Canvas/BuySound", typeof(AudioSource)).GetComponent<AudioSource>();

		var restore = (RestorePurchaseScript)Obj("Canvas/RestoreButton", typeof(Button), typeof(RestorePurchaseScript)).GetComponent(typeof(RestorePurchaseScript));
		restore.GetComponent<Button>().onClick.AddListener(restore.Restore);
		shop.buyDialog = ShopDialog("Canvas/BuyDialog", true);
		shop.noContentDialog = ShopDialog("Canvas/NoContentDialog", false);
		restore.transactionsRestoredDialog = ShopDialog("Canvas/RestoredDialog", false);

		// The overlays: the shop's starts black and fades in the scene; the restore one is clear.
		shop.fadeImage = Obj("Canvas/Fade", typeof(RawImage)).GetComponent<RawImage>();
		shop.fadeImage.color = Color.black;
		restore.fadeImage = Obj("Canvas/RestoreFade", typeof(Image)).transform;
		restore.fadeImage.GetComponent<Image>().color = new Color(0, 0, 0, 0);
		restore.fadeImage.localScale = new Vector3(0, 1, 1);

		GameObject prefabs = Obj("Prefabs");
		shop.itemTemplate = Obj("Prefabs/ShopItem", typeof(ShopItem), typeof(CanvasGroup));
		shop.itemTemplate.tag = "ShopItem";
		Obj("Prefabs/ShopItem/Start").SetActive(false);
		Obj("Prefabs/ShopItem/lock_container").SetActive(false);
		prefabs.SetActive(false);

		Engine.ArrayLengths["Shop.actionsCardsSprites"] = 14;
		Engine.ArrayLengths["Shop.coinsCardsSprites"] = 6;
		Engine.ArrayLengths["Shop.etherianCrystalsCardsSprites"] = 3;
	}

	/// A tab of the shop: its highlight and its tapped image (tagged for the shop's tap test) under
	/// Images, and the TabItem that tells the shop.
	static GameObject ShopTab(string path, Shop shop) {
		GameObject tab = Obj(path, typeof(TabItem));
		((TabItem)tab.GetComponent(typeof(TabItem))).listener = shop;
		Obj(path + "/Images/ActiveImage").SetActive(false);
		Obj(path + "/Images/Image", typeof(Image)).tag = "TabItem";
		return tab;
	}

	/// A dialog with its text and buttons, hidden until a script shows it.
	static GameObject ShopDialog(string path, bool withCancel) {
		GameObject dialog = Obj(path, typeof(BuyDialog));
		var buy = (BuyDialog)dialog.GetComponent(typeof(BuyDialog));
		Obj(path + "/Text", typeof(Text));
		buy.okButton = Obj(path + "/OkButton", typeof(Button)).GetComponent<Button>();
		if (withCancel) buy.cancelButton = Obj(path + "/CancelButton", typeof(Button)).GetComponent<Button>();
		dialog.SetActive(false);
		return dialog;
	}
}
