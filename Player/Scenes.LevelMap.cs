using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes {
	/// The level map of one stage: the 3D map (LevelsMap builds its background, path, markers,
	/// lights and fog into the containers under "Map3D/LevelMap3D"), the 2D layer with the parallax,
	/// the interface (back, tutorial, coins, lives) and the shop dialog shown without lives. A tap on
	/// a marker, or on the tutorial's marker (its prefab tagged "TutorialButton"), reaches LevelsMap.
	static void LevelMapScene() {
		Camera();
		Obj("EventSystem", typeof(EventSystem));
		((GameObject)Resources.Load("levels-map/Level1Background/NewBackground/TutorialTemplate", typeof(GameObject))).tag = "TutorialButton";
		Obj("Map3D");
		Obj("Map3D/LevelMap3D");
		Obj("Canvas");
		Obj("Canvas/AllDrawObjects");
		Obj("Canvas/AllDrawObjects/ParallaxContainer");
		Obj("Canvas/AllDrawObjects/LevelsMap");
		var map = Obj("LevelsMapController", typeof(LevelsMap)).GetComponent<LevelsMap>();
		GameButton("Canvas/BackButton", map.loadBigLevelSceneAfterFade);
		GameButton("Canvas/TutorialButton", map.openTutorial);
		// The coins open the shop on its coins tab, as the game scene's do.
		GameButton("Canvas/MoneyContainer", map.openShopForFreeCoins);
		Obj("Canvas/MoneyContainer/CoinContainer");
		Obj("Canvas/MoneyContainer/CoinContainer/CoinCount", typeof(Text));
		Obj("Canvas/Lifes", typeof(InterfaceLifesCounter));
		Obj("Canvas/Lifes/Background");
		Obj("Canvas/Lifes/LifesCount", typeof(Text));
		Obj("Canvas/Lifes/Minutes", typeof(Text));
		Obj("Canvas/Lifes/Seconds", typeof(Text));
		GameObject shopDialog = Obj("Canvas/GoToShopDialog", typeof(Animator));
		GameButton("Canvas/GoToShopDialog/OkButton", map.openShopDialogSubmitted);
		GameButton("Canvas/GoToShopDialog/CancelButton", map.openShopDialogCanceled);
		Obj("Canvas/FadeImage", typeof(RawImage));
		// The map's sounds, played by their index (5 a locked marker, 7 a level starting).
		GameObject sounds = Obj("Sounds");
		for (int i = 0; i < 8; i++) sounds.AddComponent<AudioSource>();
		// The rate prompt's plug-in script, sent "Rate" at marker 5.
		Obj("HelpshiftRate", typeof(HelpshiftRate));

		map.sceneCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		map.levelMap3dTransform = GameObject.Find("Map3D/LevelMap3D").transform;
		map.levelsMap = GameObject.Find("Canvas/AllDrawObjects/LevelsMap");
		map.parallaxContainer = GameObject.Find("Canvas/AllDrawObjects/ParallaxContainer");
		map.backButton = GameObject.Find("Canvas/BackButton");
		map.TutorialButton = GameObject.Find("Canvas/TutorialButton");
		map.MoneyContainer = GameObject.Find("Canvas/MoneyContainer");
		map.goToShopDialog = shopDialog;
		map.fadeImage = GameObject.Find("Canvas/FadeImage").GetComponent<RawImage>();
		map.eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
		map.sounds = sounds.GetComponent<AudioSource>();
		map.helpShiftRateScript = GameObject.Find("HelpshiftRate").GetComponent<HelpshiftRate>();
		// The persistent life timer of the splash scene, not a second one.
		map.lifeCounter = LifeCounter.getInstance();

		var lifes = GameObject.Find("Canvas/Lifes").GetComponent<InterfaceLifesCounter>();
		lifes.lifesCountText = GameObject.Find("Canvas/Lifes/LifesCount").GetComponent<Text>();
		lifes.minuteCounterText = GameObject.Find("Canvas/Lifes/Minutes").GetComponent<Text>();
		lifes.secondsCounterText = GameObject.Find("Canvas/Lifes/Seconds").GetComponent<Text>();
		lifes.lifesMonewBackgroundTransform = (RectTransform)GameObject.Find("Canvas/Lifes/Background").transform;
		lifes.lifesBackCounter = LifeCounter.getInstance();

		shopDialog.SetActive(false);
	}
}
