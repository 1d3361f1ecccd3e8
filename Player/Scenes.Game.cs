using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	/// The game: the camera above the board (BoxColtroller hangs it on a target that follows the
	/// block, so the block stays at the screen's centre), the lights, the block and the two small
	/// blocks, the 26 sounds, the music, the board's root (BoxColtroller builds the board into it),
	/// the interface (back, coins, the undo, hint and add-steps buttons, the step bar, the runes,
	/// the swap button), the end view with its complete, fail and pause containers, the shop prompt
	/// and the fade. The buttons call BoxColtroller as the scene wired them.
	static void GameScene() {
		Camera();
		Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
		camera.transform.position = new Vector3(0, 10, 0);
		Obj("Point light", typeof(Light));
		Obj("Point_light_box", typeof(Light));
		Obj("Environment");
		Obj("Level");
		foreach (string block in new[] { "game_stolb", "cube_1", "cube_2" }) Obj(block, typeof(MeshRenderer), typeof(Animator));
		// The sounds, played by their index (0 the start, 9 a fall, 13 a win, 24 a hint...).
		GameObject sounds = Obj("GameAudioSource");
		for (int i = 0; i < 26; i++) sounds.AddComponent<AudioSource>();
		Obj("MusicWrapper");
		Obj("MusicWrapper/BackgroundMusic", typeof(AudioSource)).GetComponent<AudioSource>().loop = true;

		var game = Obj("Game", typeof(BoxColtroller)).GetComponent<BoxColtroller>();
		game.mCamera = camera;
		// A serialized string of a scene is never null (the engine keeps "" for it).
		game.destroyWood = "";
		game.rootGameObject = GameObject.Find("Level");
		game.environment = GameObject.Find("Environment");
		game.globalLight = GameObject.Find("Point light");
		game.lightFollow = GameObject.Find("Point_light_box");
		game.backgroundMusicWrapper = GameObject.Find("MusicWrapper");
		game.backgroundMusic = GameObject.Find("MusicWrapper/BackgroundMusic").GetComponent<AudioSource>();
		GameObject analytics = GameObject.Find("GAv3");
		if (analytics != null) game.googleAnalytics = analytics.GetComponent<GoogleAnalyticsV3>();
		Engine.ArrayLengths["BoxColtroller.flayersSprites"] = 2;

		Obj("Canvas");
		string ui = "Canvas/InterfaceElementContainer";
		game.InterfaceCanvasGroup = Obj(ui, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		game.backButton = GameButton(ui + "/BackButton", game.openPauseDialog);
		game.backButton.AddComponent<CanvasGroup>();
		game.cheatButtonContainer = Obj(ui + "/ButtonsContainer", typeof(CanvasGroup));
		game.UndoBtn = GameButton(ui + "/ButtonsContainer/Undo", game.stepBack).GetComponent<Button>();
		game.UndoBtn.gameObject.AddComponent<Image>();
		// Locked until the first move, as restart() leaves it.
		game.UndoBtn.interactable = false;
		game.undoCountText = Obj(ui + "/ButtonsContainer/Undo/Text", typeof(Text)).GetComponent<Text>();
		GameButton(ui + "/ButtonsContainer/Hint", game.showHowToComplite);
		game.hintCountText = Obj(ui + "/ButtonsContainer/Hint/Text", typeof(Text)).GetComponent<Text>();
		GameButton(ui + "/ButtonsContainer/AddSteps", game.addSteps);
		game.addStepCountText = Obj(ui + "/ButtonsContainer/AddSteps/Text", typeof(Text)).GetComponent<Text>();
		game.restartButton = GameButton(ui + "/ButtonsContainer/Restart", game.OnRestartClick).GetComponent<Button>();
		// The step bar: the moves made, the moves left, the bar (300 high when full) and the goal line.
		game.StepCounter = Obj(ui + "/StepCounter", typeof(CanvasGroup));
		game.stepCounterText = Obj(ui + "/StepCounter/Steps", typeof(Text)).GetComponent<Text>();
		game.stepCounterEdgeText = Obj(ui + "/StepCounter/StepsLeft", typeof(Text)).GetComponent<Text>();
		game.powerColbImage = Obj(ui + "/StepCounter/Colb", typeof(Image)).GetComponent<Image>();
		game.stepIndicatorTransform = (RectTransform)Obj(ui + "/StepCounter/Colb/Fill").transform;
		game.stepIndicatorTransform.sizeDelta = new Vector2(40, 300);
		game.stepAchieveIndicator = (RectTransform)Obj(ui + "/StepCounter/Colb/GoalLine").transform;
		game.blinkImage = Obj(ui + "/StepCounter/Blink", typeof(Image)).GetComponent<Image>();
		Obj(ui + "/StepCounter/FlashEffectContainer");
		game.RuneContainer = Obj(ui + "/RuneContainer", typeof(CanvasGroup));
		game.RuneCountText = Obj(ui + "/RuneContainer/Text", typeof(Text)).GetComponent<Text>();
		game.swapBoxesButton = GameButton(ui + "/SwapBoxesButton", game.swapBoxesClick);
		game.swapBoxesButton.AddComponent<Image>().color = new Color(1, 1, 1, 0);
		// Outside the interface's group: the coins stay on screen, and open the shop, in the end dialogs.
		Obj("Canvas/CanvasElementContainer");
		game.moneyContainer = GameButton("Canvas/CanvasElementContainer/MoneyContainer", game.openShopForFreeCoins);
		game.moneyContainer.AddComponent<CanvasGroup>();
		game.coinCountText = Obj("Canvas/CanvasElementContainer/MoneyContainer/CoinCount", typeof(Text)).GetComponent<Text>();
		game.socialContainer = Obj("Canvas/CanvasElementContainer/SocialContainer");

		// The dialogs: the outside of the pause dialog, the end view, the shop prompt, the coins that fly.
		Obj("Canvas/Dialogs");
		game.PauseOutsideClick = GameButton("Canvas/Dialogs/PauseOutsideClick", game.OnOutsideClick);
		game.PauseOutsideClick.SetActive(false);
		string end = "Canvas/Dialogs/LevelEndView";
		game.levelEndView = Obj(end, typeof(CanvasGroup));
		game.levelEndViewCanvasGroup = game.levelEndView.GetComponent<CanvasGroup>();
		Obj(end + "/padding");
		Obj(end + "/padding/1-25");
		Obj(end + "/padding/1-25/levelCount", typeof(Text));
		Obj(end + "/padding/1-25/levelWraper");
		Obj(end + "/padding/1-25/levelWraper/levelNumber", typeof(Text));
		Obj(end + "/InfoText", typeof(Text), typeof(Animator));

		string complete = end + "/CompliteContainer";
		game.completeContainer = Obj(complete);
		Obj(complete + "/Round", typeof(Animator));
		Obj(complete + "/HoleContainer");
		// A hole for each goal (the portal, the moves, the runes), its crystal lit when the goal is met.
		for (int goal = 1; goal <= 3; goal++) {
			string hole = complete + "/HoleContainer/Hole" + goal;
			Obj(hole);
			Obj(hole + "/CrystalGroup" + goal);
			Obj(hole + "/CrystalGroup" + goal + "/crystal", typeof(Animator));
		}
		game.Hole1 = GameObject.Find(complete + "/HoleContainer/Hole1");
		game.Hole2 = GameObject.Find(complete + "/HoleContainer/Hole2");
		Obj(complete + "/HoleContainer/Hole2/Turns");
		Obj(complete + "/HoleContainer/Hole2/Turns/Text", typeof(Text));
		GameObject.Find(complete + "/HoleContainer/Hole3").SetActive(false);
		Obj(complete + "/vortex");
		Obj(complete + "/Money");
		game.completeDialogMoneyText = Obj(complete + "/Money/Text", typeof(Text)).GetComponent<Text>();
		GameButton(complete + "/NextButton", game.nextLevel);
		GameButton(complete + "/RestartButton", game.OnRestartClick);
		GameButton(complete + "/MainMenuButton", game.OnQuitClick);
		GameButton(complete + "/StagesButton", game.openStageMenu);
		game.completeContainer.SetActive(false);

		string fail = end + "/FailContainer";
		game.failedContainer = Obj(fail);
		game.dialogFailImage = Obj(fail + "/FailImage");
		game.dialogOutOfMovesImage = Obj(fail + "/OutOfMovesImage");
		game.dialogButtonContainerTransform = (RectTransform)Obj(fail + "/ButtonsContainer").transform;
		game.dialogButtonContainerTransform.sizeDelta = new Vector2(320, 100);
		game.dialogUndoButton = GameButton(fail + "/ButtonsContainer/Undo", game.stepBack);
		game.dialogUndoCountText = Obj(fail + "/ButtonsContainer/Undo/Text", typeof(Text)).GetComponent<Text>();
		game.dialogPowerUpButton = GameButton(fail + "/ButtonsContainer/AddSteps", game.addSteps);
		game.dialogPowUpCountText = Obj(fail + "/ButtonsContainer/AddSteps/Text", typeof(Text)).GetComponent<Text>();
		GameButton(fail + "/ButtonsContainer/Hint", game.showHowToComplite);
		game.dialogHintCountText = Obj(fail + "/ButtonsContainer/Hint/Text", typeof(Text)).GetComponent<Text>();
		game.dialogSkipLevelButton = GameButton(fail + "/ButtonsContainer/SkipLevel", game.skipLevel);
		game.dialogSkipCountText = Obj(fail + "/ButtonsContainer/SkipLevel/Text", typeof(Text)).GetComponent<Text>();
		GameButton(fail + "/RestartButton", game.OnRestartClick);
		GameButton(fail + "/MainMenuButton", game.OnQuitClick);
		game.failedContainer.SetActive(false);

		string pause = end + "/PauseContainer";
		game.pauseContainer = Obj(pause);
		GameButton(pause + "/ResumeButton", game.closePauseDialog);
		GameButton(pause + "/RestartButton", game.OnRestartClick);
		game.soundsToggle = Obj(pause + "/SoundsToggle", typeof(Toggle)).GetComponent<Toggle>();
		game.soundsToggle.onValueChanged.AddListener(on => game.onSoundsActiveChanges());
		game.musicToggle = Obj(pause + "/MusicToggle", typeof(Toggle)).GetComponent<Toggle>();
		game.musicToggle.onValueChanged.AddListener(on => game.onMusicActiveChanges());
		Obj(pause + "/MainButtonsContainer");
		GameButton(pause + "/MainButtonsContainer/InstractionButton", game.openInstructions);
		GameButton(pause + "/MainButtonsContainer/MainMenuButton", game.OnQuitClick);
		game.pauseContainer.SetActive(false);

		game.goToShopDialog = Obj("Canvas/Dialogs/GoToShopDialog");
		Obj("Canvas/Dialogs/GoToShopDialog/Text", typeof(Text));
		GameButton("Canvas/Dialogs/GoToShopDialog/OkButton", game.openShopDilaogSubmited);
		GameButton("Canvas/Dialogs/GoToShopDialog/CancelButton", game.openShopDialogCanceled);
		game.goToShopDialog.SetActive(false);
		Obj("Canvas/Dialogs/CompleteMoneyImages", typeof(Animator));

		game.fadeImage = Obj("Canvas/Fade", typeof(RawImage)).GetComponent<RawImage>();
		game.fadeImage.color = Color.black;
		TutorialObjects();
	}
}
