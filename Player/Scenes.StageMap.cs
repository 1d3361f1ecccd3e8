using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes {
	/// The stage map: the background with its blinks, leaves, light rays and runes, the paged row
	/// of stage cards (HorizontalLevelsMap moves its own object, the cards are built under it from
	/// the card template, a tap on a card starts its stage), the title, the back button, the money
	/// counter, the free-coins offer, and the two dialogs of a locked stage.
	static void StageMapScene() {
		Camera();
		Obj("EventSystem", typeof(EventSystem));
		Obj("Canvas");
		Obj("Canvas/Background", typeof(Image));
		Obj("Canvas/StageBackground", typeof(Image));
		Obj("Canvas/SecondStageBackground", typeof(Image));
		Obj("Canvas/Blinks");
		Obj("Canvas/RuneContainer1");
		Obj("Canvas/RuneContainer2");
		Obj("Canvas/Lights");
		Obj("Canvas/Lights2");
		Obj("Canvas/TopLeafs");
		Obj("Canvas/BottomLeafs");
		Obj("Canvas/AllDrawObjects");
		var map = Obj("Canvas/AllDrawObjects/StagesMap", typeof(HorizontalLevelsMap)).GetComponent<HorizontalLevelsMap>();
		Obj("Canvas/AllDrawObjects/StagesMap/Buttons");

		// The card the stages are cloned from: its lock is hidden, and the open lock inside it too.
		Obj("Canvas/StageCardTemplate", typeof(EventTrigger)).GetComponent<EventTrigger>().onPointerClick.AddListener(map.startLevelFromUI);
		GameObject cardLock = Obj("Canvas/StageCardTemplate/lockContainer");
		Obj("Canvas/StageCardTemplate/lockContainer/lock_image", typeof(Image));
		Obj("Canvas/StageCardTemplate/lockContainer/Image", typeof(Image));
		Obj("Canvas/StageCardTemplate/lockContainer/open_lock", typeof(Animator)).SetActive(false);
		cardLock.SetActive(false);

		Obj("Canvas/StageName", typeof(Image));
		GameButton("Canvas/BackButton", map.backToMainMenu);
		Obj("Canvas/MoneyContainer");
		Obj("Canvas/MoneyContainer/MoneyText", typeof(Text));
		GameButton("Canvas/FreeCoins", map.openShopForFreeCoins).AddComponent<FreeCoinsScript>();
		GameObject shopDialog = StageMapDialog("Canvas/GoToShopDialog");
		GameObject prevStageDialog = StageMapDialog("Canvas/UnlockPrevStageDialog");
		Obj("Canvas/FadeImage", typeof(Image));

		map.buttonsContainer = GameObject.Find("Canvas/AllDrawObjects/StagesMap/Buttons");
		map.markerTemplate = GameObject.Find("Canvas/StageCardTemplate");
		map.backgroundImage = GameObject.Find("Canvas/Background").GetComponent<Image>();
		map.stageBackgroundImage = GameObject.Find("Canvas/StageBackground").GetComponent<Image>();
		map.secondStageBackgroundImage = GameObject.Find("Canvas/SecondStageBackground").GetComponent<Image>();
		map.blinksContainer = GameObject.Find("Canvas/Blinks");
		map.lightsContainer = GameObject.Find("Canvas/Lights").transform;
		map.lightsContainer2 = GameObject.Find("Canvas/Lights2").transform;
		map.topLeafContainer = GameObject.Find("Canvas/TopLeafs");
		map.bottomLeafContainer = GameObject.Find("Canvas/BottomLeafs");
		map.stageName = GameObject.Find("Canvas/StageName").GetComponent<Image>();
		map.fadeImage = GameObject.Find("Canvas/FadeImage").GetComponent<Image>();
		map.backButton = GameObject.Find("Canvas/BackButton");
		map.moneyContainer = GameObject.Find("Canvas/MoneyContainer");
		map.moneyText = GameObject.Find("Canvas/MoneyContainer/MoneyText").GetComponent<Text>();
		map.eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
		map.goToShopDialog = shopDialog;
		map.unlclockPrevStageDialog = prevStageDialog;
		Engine.ArrayLengths["HorizontalLevelsMap.cardSprites"] = 4;
		Engine.ArrayLengths["HorizontalLevelsMap.backgroundSprites"] = 3;
		Engine.ArrayLengths["HorizontalLevelsMap.runesSprites"] = 7;

		shopDialog.SetActive(false);
		prevStageDialog.SetActive(false);
	}

	/// A hidden-by-its-owner dialog with a BuyDialog and its OK and Cancel buttons.
	static GameObject StageMapDialog(string path) {
		GameObject dialog = Obj(path, typeof(BuyDialog));
		var buy = dialog.GetComponent<BuyDialog>();
		buy.okButton = Obj(path + "/OkButton", typeof(Button)).GetComponent<Button>();
		buy.cancelButton = Obj(path + "/CancelButton", typeof(Button)).GetComponent<Button>();
		return dialog;
	}
}
