using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes {
	/// The level map of one stage: the 3D map (LevelsMap builds its background, path, markers,
	/// lights and fog into the containers under "Map3D/LevelMap3D"), the 2D layer with the parallax,
	/// the interface (back, tutorial, money, lives) and the shop dialog shown without lives.
	static void LevelMapScene() {
		Camera();
		Obj("EventSystem", typeof(EventSystem));
		Obj("Map3D");
		Obj("Map3D/LevelMap3D");
		Obj("Canvas");
		Obj("Canvas/AllDrawObjects");
		Obj("Canvas/AllDrawObjects/ParallaxContainer");
		Obj("Canvas/AllDrawObjects/LevelsMap");
		Obj("Canvas/BackButton", typeof(Button));
		Obj("Canvas/TutorialButton", typeof(Button));
		Obj("Canvas/MoneyContainer");
		Obj("Canvas/MoneyContainer/CoinContainer");
		Obj("Canvas/MoneyContainer/CoinContainer/CoinCount", typeof(Text));
		Obj("Canvas/Lifes", typeof(InterfaceLifesCounter));
		Obj("Canvas/Lifes/Background");
		Obj("Canvas/Lifes/LifesCount", typeof(Text));
		Obj("Canvas/Lifes/Minutes", typeof(Text));
		Obj("Canvas/Lifes/Seconds", typeof(Text));
		GameObject shopDialog = Obj("Canvas/GoToShopDialog", typeof(Animator));
		Obj("Canvas/GoToShopDialog/OkButton", typeof(Button));
		Obj("Canvas/GoToShopDialog/CancelButton", typeof(Button));
		Obj("Canvas/FadeImage", typeof(RawImage));
		// The map's sounds, played by their index (5 a locked marker, 7 a level starting).
		GameObject sounds = Obj("Sounds");
		for (int i = 0; i < 8; i++) sounds.AddComponent<AudioSource>();
		// The rate prompt's plug-in script (not in the repository), sent "Rate" at marker 5.
		Obj("HelpshiftRate", typeof(MonoBehaviour));

		var map = Obj("LevelsMapController", typeof(LevelsMap)).GetComponent<LevelsMap>();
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
		map.helpShiftRateScript = GameObject.Find("HelpshiftRate").GetComponent<MonoBehaviour>();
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
