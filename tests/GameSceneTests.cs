using System;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The game scene ("mainScene") as a new player meets it: a level opened as the level map opens
/// it, played with swipes on the block and the scene's buttons. A new player has 20 coins, 1500
/// lives, 3 undos, 1 hint, 3 power-ups and no skips.
public class GameSceneTests : GameTest {
	const string UI = "Canvas/InterfaceElementContainer", Dialogs = "Canvas/Dialogs", End = Dialogs + "/LevelEndView";
	const string Complete = End + "/CompliteContainer", Fail = End + "/FailContainer", Pause = End + "/PauseContainer";
	const string ShopPrompt = Dialogs + "/GoToShopDialog", NoActions = "You have no Actions left.\nDo you want to get more?";
	const string NoCrystals = "You don’t have enough crystals for this action.\nDo you want to get more?";
	BoxColtroller game;

	public GameSceneTests() {
		// The game's statics as a new process has them, and the tweening set up as the stage map,
		// the way into every level, sets it.
		BoxColtroller.isTutorialScene = false;
		BoxColtroller.currentSceneState = null;
		LevelsMap.complitedMarkerNumber = -1;
		LevelsMap.autoPlayNewLevel = LevelsMap.playAnimationToNewLevel = false;
		HOTween.Init(false, false, true);
		HOTween.EnableOverwriteManager(true);
	}

	/// Opens a level as a tap on its marker does (LevelsMap.startLevelFromUI): 100 lives spent, the
	/// stage's skin, the level and marker handed on, "mainScene" loaded; the block drops onto its start.
	/// The map opens only a marker whose predecessors are passed, so they are.
	void Open(int stage, int marker) {
		for (int i = 0; i < marker; i++)
			if (!LevelMarker.isLevelMarkerPassed(stage, i)) LevelMarker.markLevelMarkerPassed(stage, i, 1);
		Assert.True(CurrencyManager.getInstance().SpendLife(100));
		LevelsMap.currentLevel = stage;
		LevelsMap.currentSkin = StagesSkins.getSkin(stage);
		BoxColtroller.levelToLoad = stage;
		BoxColtroller.markerToLoad = marker;
		Application.LoadLevel("mainScene");
		Engine.Frame();
		Joined();
	}

	/// The live game once the scene has loaded and the block stands still.
	void Joined() {
		game = Live<BoxColtroller>();
		Settle();
	}

	/// Waits, as a player does, until the block stands still: a roll, a bridge, a split or a fall done.
	void Settle() {
		for (int i = 0; i < 600 && (game.gameStatus == BoxColtroller.ANIMATION || game.isAnimation > 0 || game.buttonPressed.length > 0 || game.connectingBoxes); i++) Engine.Frame();
		Engine.Run(0.1f);
	}

	/// A finger on the block (where it is on the screen) swiped 200 pixels that way, for each move.
	void Roll(params string[] moves) {
		foreach (string move in moves) {
			Settle();
			Host.Swipe(move, game.mCamera.WorldToScreenPoint(game.boxPositionGizmo.transform.position));
		}
		Settle();
	}

	/// Plays moves [from, to) of the level's walkthrough: the swipes, and the swap button for 32.
	void Walk(int from = 0, int to = int.MaxValue) {
		UnityScript.Lang.Array codes = Levels.getCompleteSequence(BoxColtroller.levelToLoad, BoxColtroller.markerToLoad);
		for (int i = from; i < Math.Min(to, codes.length); i++) {
			int code = Convert.ToInt32(codes[i]);
			if (code == 32) { Settle(); Host.Click(UI + "/SwapBoxesButton"); }
			else Roll(code == 38 ? "left" : code == 40 ? "right" : code == 39 ? "up" : "down");
		}
		Settle();
	}

	static bool Active(string path) { return GameObject.Find(path) != null; }
	static string TextAt(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
	/// A container of the end view on screen: active, and the view open.
	static bool Showing(string container) { return Active(container) && GameObject.Find(End).transform.localScale.x > 0; }
	Vector2 Cell { get { return game.boxPoistion; } }
	int Tile(int row, int column) { return game.getFieldVal(row, column); }
	static float Height(string name) { return GameObject.Find("Level/" + name).transform.position.y; }
	AudioSource[] Sounds() { return game.sounds.Cast<AudioSource>().ToArray(); }
	static int Coins { get { return CurrencyManager.getInstance().getCurrentCurrency(); } }
	static int Lives { get { return CurrencyManager.getInstance().getLifes(); } }

	// Job 1: rolling; the counters and the bar; the move limit.
	[Fact]
	public void TheBlockRollsWithSwipesTheStepBarFollowsAndTheMoveLimitEndsTheLevel() {
		Open(2, 8);
		Assert.Equal("0", TextAt(UI + "/StepCounter/Steps"));
		Assert.Equal("14", TextAt(UI + "/StepCounter/StepsLeft"));
		Roll("up");
		Engine.Run(0.5f);
		Assert.Equal(new Vector2(0, 1.5f), Cell);
		Assert.Equal("1", TextAt(UI + "/StepCounter/Steps"));
		Assert.Equal("13", TextAt(UI + "/StepCounter/StepsLeft"));
		Assert.Equal(300f / 14, game.stepIndicatorTransform.sizeDelta.y, 3);
		Assert.Equal(3 * 300f / 14, game.stepAchieveIndicator.localPosition.y, 3);
		Roll("up", "up", "up");
		Assert.Equal(new Vector2(0, 6), Cell);
		// The Player's swipe starts at the screen's centre: the camera has followed the block there.
		Engine.Run(1f);
		Host.Swipe("down");
		Settle();
		Assert.Equal(new Vector2(0, 4.5f), Cell);

		for (int i = 0; i < 3; i++) Roll("up", "down");
		Assert.NotSame(game.flayersSprites[1], game.blinkImage.sprite);
		// Past the goal of 11 moves the bar turns red.
		Roll("up");
		Assert.Same(game.flayersSprites[1], game.blinkImage.sprite);
		Roll("down", "up");
		Assert.Equal("0", TextAt(UI + "/StepCounter/StepsLeft"));
		Engine.Run(1f);
		Assert.True(Showing(Fail));
		Assert.True(Active(Fail + "/OutOfMovesImage") && Active(Fail + "/ButtonsContainer/AddSteps"));
		Assert.False(Active(Fail + "/FailImage") || Active(Fail + "/ButtonsContainer/Undo"));
		Roll("down");
		Assert.Equal(new Vector2(0, 6), Cell);
		Assert.Equal("14", TextAt(UI + "/StepCounter/Steps"));
		NoExceptions();
	}

	// Job 2: the win, its coins, the saved marker and the life back.
	[Fact]
	public void StandingOnThePortalWinsPaysTheGoalsNotYetEarnedAndSavesTheMarker() {
		Open(0, 6);
		Assert.Equal(1400, Lives);
		Walk();
		Assert.Equal(BoxColtroller.GAME_WIN, game.gameStatus);
		Engine.Run(11f);
		Assert.True(Showing(Complete));
		Assert.Equal("3/3 Goals achieved", TextAt(End + "/InfoText"));
		Assert.Equal("10", TextAt(Complete + "/Money/Text"));
		Assert.Equal(30, Coins);
		Assert.Equal("30", TextAt("Canvas/CanvasElementContainer/MoneyContainer/CoinCount"));
		Assert.True(LevelMarker.isLevelMarkerPassed(0, 6));
		Assert.Equal(7, LevelMarker.getLevelMarkerRate(0, 6));
		Assert.Equal(1500, Lives);
		Assert.Equal(6, LevelsMap.complitedMarkerNumber);

		// Again from the dialog: every goal is earned already, so nothing more is paid.
		Host.Click(Complete + "/RestartButton");
		Assert.Equal(1400, Lives);
		Settle();
		Assert.Equal(new Vector2(1, 1), Cell);
		Walk();
		Engine.Run(11f);
		Assert.Equal("0", TextAt(Complete + "/Money/Text"));
		Assert.Equal(30, Coins);
		Assert.Equal(1500, Lives);
		NoExceptions();
	}

	// Job 3: the falls, and the first levels' teaching dialog.
	[Fact]
	public void FallsOffTheBoardOntoAClosedBridgeOrUprightOnWoodFailTheLevel() {
		// The first three levels teach instead: the fall is undone for free and a dialog explains.
		Open(0, 0);
		Roll("left");
		Engine.Run(2f);
		string edges = Dialogs + "/EdgesDialog(Clone)";
		Assert.True(Active(edges));
		Assert.False(Showing(Fail));
		Assert.Equal(new Vector2(1, 1), Cell);
		Assert.Equal(3, Utils.getUndoCount());
		Assert.Equal("3", TextAt(UI + "/ButtonsContainer/Undo/Text"));
		Host.Click(edges + "/padding/OkButton");
		Engine.Run(0.6f);
		Assert.False(Active(edges));
		Roll("up");
		Assert.Equal(new Vector2(1, 2.5f), Cell);

		// Lying across two closed bridges.
		Open(1, 2);
		Roll("up", "right", "up", "up");
		Assert.Equal(BoxColtroller.GAME_FALE, game.gameStatus);
		Engine.Run(2f);
		Assert.True(Showing(Fail));
		Assert.True(Active(Fail + "/FailImage") && Active(Fail + "/ButtonsContainer/Undo"));
		Assert.False(Active(Fail + "/OutOfMovesImage") || Active(Fail + "/ButtonsContainer/AddSteps"));
		Assert.Equal("3", TextAt(Fail + "/ButtonsContainer/Undo/Text"));

		// Upright on wood: it breaks and falls with the block.
		Open(0, 3);
		Roll("up", "up");
		Engine.Run(2f);
		Assert.True(Showing(Fail));
		Assert.True(Height("wood1_4") < -0.9f);
		NoExceptions();
	}

	// Job 4: the buttons and the bridges; the split button.
	[Fact]
	public void ButtonsOpenAndCloseBridgesAndTheSplitButtonMakesTwoBlocksThatSwapAndJoin() {
		// The square button (row 1, column 1) works only under the upright block.
		Open(0, 5);
		Walk(0, 2);
		Assert.Equal(new Vector2(1, 1.5f), Cell);
		Assert.Equal(BoxColtroller.CLOSED_RIGHT_BRIDGE, Tile(2, 3));
		Walk(2, 6);
		Assert.Equal(new Vector2(1, 1), Cell);
		Assert.Equal(new[] { BoxColtroller.OPENED_RIGHT_BRIDGE, BoxColtroller.OPENED_RIGHT_BRIDGE }, new[] { Tile(2, 3), Tile(2, 4) });
		Assert.Equal(-0.1f, Height("bridge2_3"), 3);
		Walk(6);
		Assert.Equal(BoxColtroller.GAME_WIN, game.gameStatus);

		// The round button takes any part of the block; pressed again it shuts what it opened.
		Open(0, 4);
		Roll("right", "up");
		Assert.Equal(BoxColtroller.OPENED_LEFT_BRIDGE, Tile(1, 4));
		Assert.Equal(-0.1f, Height("bridge1_5"), 3);
		Roll("down", "up");
		Assert.Equal(BoxColtroller.CLOSED_LEFT_BRIDGE, Tile(1, 4));
		Assert.True(Height("bridge1_5") < -1);

		// Upright on the split button: two small blocks, moved one at a time, that join when side by side.
		Open(1, 0);
		Walk(0, 7);
		Assert.True(game.smallBoxesMode);
		Assert.False(game.box.renderer.enabled);
		Assert.True(game.smallBox1.renderer.enabled && game.smallBox2.renderer.enabled);
		Assert.Equal(1, GameObject.Find(UI + "/SwapBoxesButton").GetComponent<Image>().color.a);
		Assert.Equal(new Vector2(0, 6), Cell);
		Walk(7, 10);
		Assert.Equal(new Vector2(3, 6), Cell);
		Host.Click(UI + "/SwapBoxesButton");
		Assert.Equal(new Vector2(3, 9), Cell);
		Roll("down", "down");
		Assert.False(game.smallBoxesMode);
		Assert.True(game.box.renderer.enabled);
		Assert.Equal(new Vector2(3, 6.5f), Cell);
		Engine.Run(0.5f);
		Assert.Equal(0, GameObject.Find(UI + "/SwapBoxesButton").GetComponent<Image>().color.a);
		Walk(13);
		Assert.Equal(BoxColtroller.GAME_WIN, game.gameStatus);
		NoExceptions();
	}

	// Job 5: the runes.
	[Fact]
	public void RunesAreCollectedCountedAndEachGivesTwoMoves() {
		Open(0, 0);
		Assert.False(Active(UI + "/RuneContainer"));
		Open(0, 6);
		Assert.Equal("0/2", TextAt(UI + "/RuneContainer/Text"));
		Walk(0, 4);
		Assert.Equal("13", TextAt(UI + "/StepCounter/StepsLeft"));
		Walk(4, 5);
		Assert.Equal("1/2", TextAt(UI + "/RuneContainer/Text"));
		Assert.Equal("14", TextAt(UI + "/StepCounter/StepsLeft"));
		Assert.False(Active("Level/rune_2_0/New Sprite") || Active("Level/rune_2_0/runeWithGlowWrapper"));
		Assert.Equal(BoxColtroller.SIMPLE_BLOCK, Tile(2, 0));
		Walk(5, 9);
		Assert.Equal("2/2", TextAt(UI + "/RuneContainer/Text"));
		Assert.Equal("12", TextAt(UI + "/StepCounter/StepsLeft"));
		NoExceptions();
	}

	// Job 6: the undo.
	[Fact]
	public void UndoTakesBackOneMoveAndSpendsAnUndoWithNoneLeftTheShopIsOffered() {
		// Locked before the first move.
		Open(0, 0);
		Engine.Run(1.5f);
		Host.Click(UI + "/ButtonsContainer/Undo");
		Assert.Equal(3, Utils.getUndoCount());
		Open(0, 4);
		Roll("right", "up");
		Assert.Equal(BoxColtroller.OPENED_LEFT_BRIDGE, Tile(1, 4));
		Host.Click(UI + "/ButtonsContainer/Undo");
		Settle();
		Assert.Equal(new Vector2(1.5f, 0), Cell);
		Assert.Equal(BoxColtroller.CLOSED_LEFT_BRIDGE, Tile(1, 4));
		Assert.True(Height("bridge1_4") < -1);
		Assert.Equal("1", TextAt(UI + "/StepCounter/Steps"));
		Assert.Equal(2, Utils.getUndoCount());
		Assert.Equal("2", TextAt(UI + "/ButtonsContainer/Undo/Text"));
		// One move back only: the button is locked until the next move.
		Assert.False(game.UndoBtn.interactable);
		Assert.Same(game.UndoLockSprite, game.UndoBtn.GetComponent<Image>().sprite);
		Host.Click(UI + "/ButtonsContainer/Undo");
		Assert.Equal(2, Utils.getUndoCount());

		Utils.saveUndoCount(0);
		Open(0, 4);
		Roll("right");
		Host.Click(UI + "/ButtonsContainer/Undo");
		Assert.True(Active(ShopPrompt));
		Assert.Equal(NoActions, TextAt(ShopPrompt + "/Text"));
		Assert.False(game.InterfaceCanvasGroup.interactable);
		Assert.Equal(new Vector2(1.5f, 0), Cell);
		Host.Click(ShopPrompt + "/CancelButton");
		Assert.False(Active(ShopPrompt));
		Assert.True(game.InterfaceCanvasGroup.interactable);
		NoExceptions();
	}

	// Job 7: the hint.
	[Fact]
	public void TheHintReplaysTheWalkthroughWithGhostBlocksAndSpendsAHint() {
		Open(0, 4);
		Roll("right");
		Host.Click(UI + "/ButtonsContainer/Hint");
		Assert.Equal(0, Utils.getHintCount());
		Assert.Equal("0", TextAt(UI + "/ButtonsContainer/Hint/Text"));
		Assert.Equal("game_stolb(Clone)", game.box.name);
		Assert.False(Active("game_stolb"));
		Assert.Equal(new Vector2(0, 0), Cell);
		for (int i = 0; i < 1800 && game.gameStatus != BoxColtroller.GAME_WIN; i++) Engine.Frame();
		Assert.Equal(new Vector2(1, 7), Cell);
		// The ghosts' win is not the player's: the level starts again, with the real block.
		Engine.Run(3f);
		Assert.True(Logged("Complete level with hint"));
		Assert.Equal("game_stolb", game.box.name);
		Assert.Equal(new Vector2(0, 0), Cell);
		Assert.False(LevelMarker.isLevelMarkerPassed(0, 4));
		Assert.Equal(20, Coins);
		Host.Click(UI + "/ButtonsContainer/Hint");
		Assert.Equal(NoActions, TextAt(ShopPrompt + "/Text"));
		NoExceptions();
	}

	// Job 8: more moves.
	[Fact]
	public void AddingPowerGivesFiveMoreMovesOnceFiveAreUsedAndSpendsAPowerUp() {
		Open(2, 8);
		Host.Click(UI + "/ButtonsContainer/AddSteps");
		Assert.Equal("14", TextAt(UI + "/StepCounter/StepsLeft"));
		Assert.Equal(3, Utils.getPowerUpCount());
		Roll("up", "down", "up", "down", "up");
		Host.Click(UI + "/ButtonsContainer/AddSteps");
		Assert.Equal("14", TextAt(UI + "/StepCounter/StepsLeft"));
		Assert.Equal(2, Utils.getPowerUpCount());
		Assert.Equal("2", TextAt(UI + "/ButtonsContainer/AddSteps/Text"));

		// From the out-of-moves dialog: play goes on.
		for (int i = 0; i < 7; i++) Roll("down", "up");
		Engine.Run(1f);
		Assert.True(Showing(Fail));
		Host.Click(Fail + "/ButtonsContainer/AddSteps");
		Engine.Run(0.5f);
		Assert.False(Showing(Fail));
		Assert.Equal("5", TextAt(UI + "/StepCounter/StepsLeft"));
		Assert.Equal(1, Utils.getPowerUpCount());
		Roll("down");
		Assert.Equal(new Vector2(0, 0), Cell);
		NoExceptions();
	}

	// Job 9: skipping a level.
	[Fact]
	public void SkippingPassesTheLevelWithNoGoalsAndTheNextLevelNeedsAHundredLives() {
		// A new player has no skips: the shop is offered, and cancelled the fail dialog is back.
		Open(0, 3);
		Roll("up", "up");
		Engine.Run(2f);
		Assert.True(Active(Fail + "/ButtonsContainer/SkipLevel"));
		Assert.Equal("0", TextAt(Fail + "/ButtonsContainer/SkipLevel/Text"));
		Host.Click(Fail + "/ButtonsContainer/SkipLevel");
		Engine.Run(0.5f);
		Assert.Equal(NoActions, TextAt(ShopPrompt + "/Text"));
		Host.Click(ShopPrompt + "/CancelButton");
		Assert.True(Showing(Fail));

		Utils.saveSkipLevelCount(2);
		Open(0, 3);
		Roll("up", "up");
		Engine.Run(2f);
		Host.Click(Fail + "/ButtonsContainer/SkipLevel");
		Assert.True(LevelMarker.isLevelMarkerPassed(0, 3));
		Assert.Equal(0, LevelMarker.getLevelMarkerRate(0, 3));
		Assert.Equal(1, Utils.getSkipLevelCount());
		Assert.Equal(3, LevelsMap.complitedMarkerNumber);
		Assert.True(LevelsMap.autoPlayNewLevel && LevelsMap.playAnimationToNewLevel);
		NoExceptions();
		Engine.Run(2f);
		Assert.Equal("levels-map", Application.loadedLevelName);

		// Below 100 lives the next level can't start: the shop's crystals are offered instead.
		Open(0, 4);
		CurrencyManager.getInstance().setLifes(50);
		Roll("left");
		Engine.Run(2f);
		Host.Click(Fail + "/ButtonsContainer/SkipLevel");
		Engine.Run(0.5f);
		Assert.True(LevelMarker.isLevelMarkerPassed(0, 4));
		Assert.Equal(NoCrystals, TextAt(ShopPrompt + "/Text"));
		Assert.Equal(2, Utils.selectedShopTab);
		Assert.Equal("mainScene", Application.loadedLevelName);
		NoExceptions();
	}

	// Job 10: restarting.
	[Fact]
	public void RestartSpendsAHundredLivesOrOffersTheShop() {
		Open(0, 5);
		Roll("up", "right");
		Host.Click(UI + "/ButtonsContainer/Restart");
		Settle();
		Assert.Equal(1300, Lives);
		Assert.Equal(new Vector2(0, 0), Cell);
		Assert.Equal("0", TextAt(UI + "/StepCounter/Steps"));

		CurrencyManager.getInstance().setLifes(50);
		Roll("up");
		Host.Click(UI + "/ButtonsContainer/Restart");
		Engine.Run(0.5f);
		Assert.Equal(NoCrystals, TextAt(ShopPrompt + "/Text"));
		Assert.Equal(2, Utils.selectedShopTab);
		Assert.Equal(new Vector2(0, 1.5f), Cell);
		Assert.Equal(50, Lives);
		NoExceptions();
	}

	// Job 11: pause, the back key, the sound settings.
	[Fact]
	public void PauseAndResumeTheBackKeyAndTheSoundAndMusicTogglesAreSaved() {
		Open(0, 0);
		Host.Click(UI + "/BackButton");
		Assert.True(Showing(Pause));
		Roll("up");
		Engine.Run(1f);
		Assert.Equal(new Vector2(1, 1), Cell);
		Assert.True(game.backgroundMusic.mute && Sounds().All(a => a.mute));
		Host.Click(Pause + "/ResumeButton");
		Engine.Run(0.5f);
		Assert.False(Showing(Pause));
		Assert.False(game.backgroundMusic.mute || Sounds().Any(a => a.mute));
		Roll("up");
		Assert.Equal(new Vector2(1, 2.5f), Cell);

		// The back key pauses; pressed again while paused it does nothing; a tap outside resumes.
		Host.Execute("key Escape");
		Assert.True(Showing(Pause));
		Host.Execute("key Escape");
		Engine.Run(1.1f);
		Assert.True(Showing(Pause));
		Host.Click(Dialogs + "/PauseOutsideClick");
		Engine.Run(0.5f);
		Assert.False(Showing(Pause));

		// The pause menu locks the interface behind it: the hint doesn't run.
		Host.Click(UI + "/BackButton");
		Host.Click(UI + "/ButtonsContainer/Hint");
		Assert.Equal(1, Utils.getHintCount());
		Engine.Run(1.1f);
		Host.Click(Pause + "/SoundsToggle");
		Host.Click(Pause + "/MusicToggle");
		Host.Click(Pause + "/ResumeButton");
		Engine.Run(1.5f);
		Assert.False(Utils.isSoundActive() || Utils.isMusicActive());
		Assert.True(game.backgroundMusic.mute && Sounds().All(a => a.mute));
		Open(0, 0);
		Assert.True(game.backgroundMusic.mute && Sounds().All(a => a.mute));
		Host.Click(UI + "/BackButton");
		Assert.False(GameObject.Find(Pause + "/SoundsToggle").GetComponent<Toggle>().isOn || GameObject.Find(Pause + "/MusicToggle").GetComponent<Toggle>().isOn);
		NoExceptions();
	}

	// Job 12: to the shop and the instructions and back.
	[Fact]
	public void TheShopAndTheInstructionsReturnToTheLevelAsItWasWithItsDialog() {
		Utils.saveUndoCount(0);
		Open(0, 4);
		Roll("right", "up", "right");
		Engine.Run(2f);
		Assert.True(Showing(Fail));
		Host.Click(Fail + "/ButtonsContainer/Undo");
		Engine.Run(0.5f);
		Host.Click(ShopPrompt + "/OkButton");
		Engine.Run(1.1f);
		Assert.Equal("shop", Application.loadedLevelName);
		Host.Click("Canvas/BackButton");
		Engine.Run(1.1f);
		Assert.Equal("mainScene", Application.loadedLevelName);
		Joined();
		Engine.Run(1f);
		Assert.True(Showing(Fail));
		Assert.Equal(BoxColtroller.OPENED_LEFT_BRIDGE, Tile(1, 4));
		Assert.Equal(-0.1f, Height("bridge1_4"), 3);
		Assert.Equal("3", TextAt(UI + "/StepCounter/Steps"));
		Assert.Null(BoxColtroller.currentSceneState);

		// The instructions from the pause dialog; the back key returns to it.
		Host.Click(Fail + "/RestartButton");
		Settle();
		Roll("up");
		Host.Click(UI + "/BackButton");
		Engine.Run(1.1f);
		Host.Click(Pause + "/MainButtonsContainer/InstractionButton");
		Engine.Run(1.1f);
		Assert.Equal("instractions", Application.loadedLevelName);
		Host.Execute("key Escape");
		Engine.Run(1.1f);
		Assert.Equal("mainScene", Application.loadedLevelName);
		game = Live<BoxColtroller>();
		Engine.Run(1f);
		Assert.True(Showing(Pause));
		Assert.Equal(new Vector2(0, 1.5f), Cell);
		Assert.Equal("1", TextAt(UI + "/StepCounter/Steps"));
		NoExceptions();
	}

	[Fact]
	public void TheInstructionsBeforeTheFirstMoveReturnToTheLevel() {
		Open(0, 0);
		Engine.Run(1.5f);
		Host.Click(UI + "/BackButton");
		Engine.Run(1.1f);
		Host.Click(Pause + "/MainButtonsContainer/InstractionButton");
		Engine.Run(1.1f);
		Host.Execute("key Escape");
		Engine.Run(1.1f);
		Joined();
		Engine.Run(1f);
		Assert.True(Showing(Pause));
		NoExceptions();
	}

	// Job 13: leaving the level.
	[Fact]
	public void LeavingForTheLevelMapTheNextLevelOrTheStageMenu() {
		// Within the first moves the 100 lives come back.
		Open(0, 0);
		Roll("up", "down");
		Host.Click(UI + "/BackButton");
		Host.Click(Pause + "/MainButtonsContainer/MainMenuButton");
		Engine.Run(0.1f);
		Assert.True(Logged("Ads: no interstitial available"));
		Assert.Equal(1500, Lives);
		Engine.Run(1.5f);
		Assert.Equal("levels-map", Application.loadedLevelName);
		Open(0, 0);
		Roll("up", "down", "up");
		Host.Click(UI + "/BackButton");
		Host.Click(Pause + "/MainButtonsContainer/MainMenuButton");
		Engine.Run(1.5f);
		Assert.Equal(1400, Lives);
		Assert.Equal("levels-map", Application.loadedLevelName);

		Open(0, 1);
		Walk();
		Engine.Run(11f);
		NoExceptions();
		Host.Click(Complete + "/NextButton");
		Assert.True(LevelsMap.autoPlayNewLevel && LevelsMap.playAnimationToNewLevel);
		Assert.Equal(1, LevelsMap.complitedMarkerNumber);
		Engine.Run(1.1f);
		Assert.Equal("levels-map", Application.loadedLevelName);

		Open(0, 1);
		Walk();
		Engine.Run(11f);
		Host.Click(Complete + "/StagesButton");
		Engine.Run(1.1f);
		Assert.Equal("horizontal-levels-map", Application.loadedLevelName);
		NoExceptions();
	}

	/// Every level's walkthrough (the moves the hint plays), swiped on the block, reaches the portal
	/// with every rune.
	[Fact]
	public void EveryLevelsWalkthroughReachesThePortal() {
		for (int stage = 0; stage < 3; stage++)
			for (int marker = 0; marker < 13; marker++) {
				Open(stage, marker);
				Walk();
				Assert.True(game.gameStatus == BoxColtroller.GAME_WIN, "level " + stage + "/" + marker);
				Assert.Equal(game.runeCount, game.runeCollectedCount);
				Assert.Equal(Levels.getIsLevelContainsRune(stage, marker), game.runeCount > 0);
			}
		NoExceptions();
	}

	// The rules under the jobs.

	[Fact]
	public void MovesBoughtAtTheLimitLetPlayGoOnAndAFallAfterThemStillFailsTheLevel() {
		Utils.saveUndoCount(0);
		Open(2, 8);
		for (int i = 0; i < 7; i++) Roll("up", "down");
		Engine.Run(1f);
		// To the shop (no skips to use) and back: the out-of-moves dialog again.
		Host.Click(Fail + "/ButtonsContainer/SkipLevel");
		Engine.Run(0.5f);
		Host.Click(ShopPrompt + "/OkButton");
		Engine.Run(1.1f);
		Host.Click("Canvas/BackButton");
		Engine.Run(1.1f);
		Joined();
		Engine.Run(1f);
		Assert.True(Showing(Fail) && Active(Fail + "/OutOfMovesImage"));
		Host.Click(Fail + "/ButtonsContainer/AddSteps");
		Engine.Run(0.5f);
		Roll("up", "left");
		Engine.Run(2f);
		Assert.True(Showing(Fail) && Active(Fail + "/FailImage"));
		// Again to the shop (no undos to use) and back: the fail dialog, not the out-of-moves one.
		Host.Click(Fail + "/ButtonsContainer/Undo");
		Engine.Run(0.5f);
		Host.Click(ShopPrompt + "/OkButton");
		Engine.Run(1.1f);
		Host.Click("Canvas/BackButton");
		Engine.Run(1.1f);
		Joined();
		Engine.Run(1f);
		Assert.True(Showing(Fail) && Active(Fail + "/FailImage"));
		Assert.False(Active(Fail + "/OutOfMovesImage"));
		NoExceptions();
	}

	[Fact]
	public void ARuneOnWoodBreaksUnderTheUprightBlockAndUndoBringsBothBack() {
		Open(2, 1);
		Roll("up", "right", "right", "down", "left", "up", "up", "up");
		Assert.Equal(new Vector2(0.5f, 3), Cell);
		Roll("right");
		Engine.Run(2f);
		Assert.True(Showing(Fail));
		Assert.True(Height("wood2_3") < -0.9f);
		Host.Click(Fail + "/ButtonsContainer/Undo");
		Settle();
		Assert.Equal(new Vector2(0.5f, 3), Cell);
		Assert.Equal(BoxColtroller.WOOD_ELEMENT_WITH_CRYSTAL, Tile(2, 3));
		Assert.Equal(-0.1f, Height("wood2_3"), 3);
		Assert.True(Active("Level/rune_2_3/New Sprite"));
		Assert.Equal("0/2", TextAt(UI + "/RuneContainer/Text"));
		NoExceptions();
	}

	[Fact]
	public void UndoAndRestartWorkWithTheSmallBlocks() {
		Open(1, 0);
		Walk(0, 8);
		Host.Click(UI + "/ButtonsContainer/Undo");
		Settle();
		Assert.Equal(new Vector2(0, 6), Cell);
		Assert.True(game.smallBoxesMode);
		// Undoing the join brings back the two blocks, the moved one active.
		Walk(7, 13);
		Assert.False(game.smallBoxesMode);
		Host.Click(UI + "/ButtonsContainer/Undo");
		Settle();
		Assert.True(game.smallBoxesMode && game.smallBox1.renderer.enabled && game.smallBox2.renderer.enabled);
		Assert.Equal(new Vector2(3, 8), Cell);
		Assert.Equal(new Vector2(3, 6), game.smallBox2FieldLocation);
		Host.Click(UI + "/ButtonsContainer/Restart");
		Settle();
		Assert.False(game.smallBoxesMode || game.smallBox1.renderer.enabled || game.smallBox2.renderer.enabled);
		Assert.Equal(new Vector2(0, 0), Cell);
		Walk();
		Assert.Equal(BoxColtroller.GAME_WIN, game.gameStatus);
		NoExceptions();
	}
}
