using System;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The tutorial: "mainScene" opened as the level map's tutorial button opens it, its six levels
/// played with swipes on the block, its dialogs' buttons (the tutorial wires them itself) and the
/// scene's buttons pressed. A new player has 1 hint, 3 undos and 3 power-ups saved.
public class TutorialTests : GameTest, IDisposable {
	const string UI = "Canvas/InterfaceElementContainer", Dialogs = "Canvas/Dialogs", Pause = Dialogs + "/LevelEndView/PauseContainer";
	const string Dialog = Dialogs + "/TutoralDialog(Clone)", Buttons = Dialog + "/padding/ButtonsContainer";
	static readonly string[] LevelFourToMoveEleven = { "up", "up", "up", "up", "right", "right", "up", "up", "left", "left", "up" };
	BoxColtroller game;

	public TutorialTests() {
		// The game's statics as a new process has them, and the tweening as the stage map sets it.
		BoxColtroller.isTutorialScene = false;
		BoxColtroller.currentSceneState = null;
		BoxColtroller.levelToLoad = BoxColtroller.markerToLoad = 0;
		HOTween.Init(false, false, true);
		HOTween.EnableOverwriteManager(true);
	}

	/// A tutorial left open doesn't carry into the next test's game.
	void IDisposable.Dispose() {
		BoxColtroller.isTutorialScene = false;
		Dispose();
	}

	/// What the level map's tutorial button does (LevelsMap.openTutorial), then the block's drop.
	void Open() {
		BoxColtroller.isTutorialScene = true;
		LevelsMap.currentSkin = StagesSkins.getSkin(0);
		Application.LoadLevel("mainScene");
		Engine.Frame();
		game = Live<BoxColtroller>();
		Engine.Run(2f);
	}

	static string TextAt(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
	static string Page() { return TextAt(Dialog + "/padding/TutorialText"); }
	static string Counter() { return TextAt(Dialog + "/padding/CoolPaginator/PageCounter"); }
	static Button ButtonAt(string path) { return GameObject.Find(path).GetComponent<Button>(); }
	static bool DialogShown() {
		GameObject dialog = GameObject.Find(Dialog);
		return dialog.transform.localScale.x > 0.5f && dialog.GetComponent<CanvasGroup>().alpha > 0.99f;
	}
	static void Next(int times = 1) { for (int i = 0; i < times; i++) { Host.Click(Buttons + "/NextTutorial"); Engine.Run(0.6f); } }
	static void Prev() { Host.Click(Buttons + "/PrevTutorial"); Engine.Run(0.6f); }
	/// The arrows the tutorial points with, beside the step bar.
	string[] Arrows() {
		return game.StepCounter.transform.parent.Cast<Transform>().Select(t => t.name).Where(n => n.StartsWith("ArrowTo")).ToArray();
	}

	/// The back key opens the pause menu; its next-step button (the tutorial's) opens the next level.
	void NextStep(int times = 1) {
		for (int i = 0; i < times; i++) {
			Host.Execute("key Escape");
			Engine.Run(1.6f);
			Host.Click(Pause + "/MainButtonsContainer/NextStepButton(Clone)");
			Engine.Run(2.5f);
		}
	}

	bool Ready() { return game.gameStatus == BoxColtroller.IN_GAME && game.isAnimation == 0 && game.buttonPressed.length == 0; }
	void Settle() {
		for (int i = 0; i < 600 && !Ready() && game.gameStatus != BoxColtroller.GAME_WIN; i++) Engine.Frame();
		Engine.Run(0.1f);
	}

	/// A finger on the block swiped 200 pixels that way, for each move.
	void Roll(params string[] moves) {
		foreach (string move in moves) {
			Settle();
			Host.Swipe(move, game.mCamera.WorldToScreenPoint(game.boxPositionGizmo.transform.position));
		}
		Settle();
	}

	// Job 1: from the level map, the game scene in tutorial mode at level 1 of 6, behind its dialog.
	[Fact]
	public void TheLevelMapOpensTheTutorialAtItsFirstLevelBehindTheDialog() {
		LevelsMap.currentLevel = 0;
		Engine.LoadScene("levels-map");
		Engine.Run(1.2f);
		Host.Click("Canvas/TutorialButton");
		Engine.Run(1.2f);
		Assert.Equal("mainScene", Application.loadedLevelName);
		game = Live<BoxColtroller>();
		Engine.Run(2f);
		Assert.True(BoxColtroller.isTutorialScene);
		Assert.Equal(11, game.fieldArr.length);
		Assert.Equal(new Vector2(2, 3), game.boxPoistion);
		Assert.Equal(new[] { 8, 10 }, new[] { game.getPortalX(), game.getPortalY() });
		Assert.Equal("1/6", Counter());
		Assert.Equal("Welcome to Rune Guardian tutorial!", Page());
		Assert.True(DialogShown());
		Assert.False(ButtonAt(Buttons + "/PrevTutorial").interactable);
		Assert.False(game.StepCounter.activeSelf || game.cheatButtonContainer.activeSelf || game.RuneContainer.activeSelf);
		Assert.Equal(new[] { "NextStepButton(Clone)", "QuitTutorialButton(Clone)" }, game.pauseContainer.transform.Find("MainButtonsContainer").Cast<Transform>().Select(t => t.name));
		Assert.Equal(new[] { "TutorialHeaderText(Clone)" }, GameObject.Find(Dialogs + "/LevelEndView/padding").transform.Cast<Transform>().Select(t => t.name));
		Assert.False(Logged("Started Level"));
		Roll("up");
		Assert.Equal(new Vector2(2, 3), game.boxPoistion);
		NoExceptions();
	}

	// Job 2: the pages, both ways, with the portal shown (no pause meanwhile), pictures and
	// alignment; the last one starts play.
	[Fact]
	public void TheDialogPagesTurnBothWaysAndTheLastOneStartsPlay() {
		Open();
		Next();
		Assert.StartsWith("You play as the Rune Guardian.", Page());
		Assert.True(ButtonAt(Buttons + "/PrevTutorial").interactable);
		Next();
		Host.Execute("key Escape");
		Assert.False(game.pauseContainer.activeSelf);
		Engine.Run(1.5f);
		Assert.False(DialogShown());
		Assert.True((game.cameraTarget.transform.position - new Vector3(8, 0, 10)).magnitude < 0.01f);
		Engine.Run(3f);
		Assert.True((game.cameraTarget.transform.position - new Vector3(2, 0, 3)).magnitude < 0.01f);
		Assert.True(DialogShown());
		Assert.Equal("To make a move, swipe with one finger on top of the Sacred Rune.", Page());
		Image picture = GameObject.Find(Dialog + "/padding/TutorialImage").GetComponent<Image>();
		Assert.True(picture.color.a == 1);
		Assert.Equal(new Vector2(230, 240), picture.transform.sizeDelta);
		Next(2);
		Assert.Equal("Try it!", Page());
		Assert.Equal(TextAnchor.MiddleCenter, GameObject.Find(Dialog + "/padding/TutorialText").GetComponent<Text>().alignment);
		Assert.True(picture.color.a == 0);
		Prev();
		Assert.Equal("Use the rest of the screen to navigate the level. Beware of edges!", Page());
		Assert.Equal(TextAnchor.MiddleLeft, GameObject.Find(Dialog + "/padding/TutorialText").GetComponent<Text>().alignment);
		Assert.True(picture.color.a == 1);
		Next(2);
		Assert.False(DialogShown());
		Assert.True(game.InterfaceCanvasGroup.interactable);
		Roll("up", "up");
		Assert.Equal(new Vector2(2, 6), game.boxPoistion);
		NoExceptions();
	}

	// Job 2: level 4's pages point at the power bar, bring in the action buttons and point at them.
	[Fact]
	public void LevelFourPagesBringInTheActionButtonsWithArrows() {
		Open();
		NextStep(3);
		Assert.Equal("4/6", Counter());
		Assert.Equal(new[] { "ArrowToPowerBar(Clone)" }, Arrows());
		Assert.Equal(0, game.cheatButtonContainer.GetComponent<CanvasGroup>().alpha);
		Next();
		Assert.Equal(1, game.cheatButtonContainer.GetComponent<CanvasGroup>().alpha);
		Assert.Equal(new[] { "ArrowToPowerUpButton(Clone)" }, Arrows());
		Assert.False(ButtonAt(UI + "/ButtonsContainer/AddSteps").interactable);
		Assert.Null(GameObject.Find(UI + "/ButtonsContainer/Hint"));
		Prev();
		Assert.Equal(new[] { "ArrowToPowerBar(Clone)" }, Arrows());
		Next(2);
		Assert.Equal(new[] { "ArrowToAchieve(Clone)" }, Arrows());
		Next();
		Assert.Empty(Arrows());
		NoExceptions();
	}

	// Job 3: each level's controls and action counts, the level's own and not the player's.
	[Fact]
	public void EachLevelShowsItsOwnControlsAndActionCounts() {
		Open();
		var seen = new System.Collections.Generic.List<string>();
		for (int level = 0; level < 6; level++) {
			if (level > 0) NextStep();
			Func<string, string> shown = path => GameObject.Find(path) != null ? "1" : "0";
			seen.Add(shown(UI + "/StepCounter") + shown(UI + "/ButtonsContainer") + shown(UI + "/ButtonsContainer/Hint") + shown(UI + "/ButtonsContainer/Undo")
				+ shown(UI + "/RuneContainer") + " " + game.hintCountText.text + game.undoCountText.text + game.addStepCountText.text);
		}
		Assert.Equal(new[] { "00000 000", "00000 000", "00000 000", "11000 005", "11110 155", "11111 000" }, seen);
		Assert.Equal(new[] { 1, 3, 3 }, new[] { Utils.getHintCount(), Utils.getUndoCount(), Utils.getPowerUpCount() });
		NoExceptions();
	}

	// Job 3: levels without a power bar have no move limit, and a fall reloads them without the fail dialog.
	[Fact]
	public void EarlyLevelsHaveNoMoveLimitAndAFallQuietlyRestarts() {
		Open();
		NextStep();
		Next(3);
		for (int i = 0; i < 6; i++) Roll("up", "down");
		Assert.Equal(12, game.stepsCount);
		Assert.Equal(BoxColtroller.IN_GAME, game.gameStatus);
		Roll("down");
		Engine.Run(3f);
		Assert.False(game.failedContainer.activeSelf);
		Assert.Equal(new Vector2(8, 1), game.boxPoistion);
		Assert.Equal(0, game.stepsCount);
		Assert.False(DialogShown());
		NoExceptions();
	}

	// Job 4: a fall on level 3's wood restarts it with a reminder; lying across the wood wins it.
	[Fact]
	public void LevelThreeWoodBreaksUnderAStandingBlockAndTheLevelRestartsWithAReminder() {
		Open();
		NextStep(2);
		Next();
		Roll("up", "up");
		Engine.Run(3f);
		Assert.Equal("Keep Sacred Rune horizontal while moving on wooden tiles", Page());
		Assert.True(DialogShown());
		Assert.False(ButtonAt(Buttons + "/PrevTutorial").interactable);
		Assert.Equal(new Vector2(5, 3), game.boxPoistion);
		Assert.Equal(BoxColtroller.WOOD_ELEMENT, Convert.ToInt32(((UnityScript.Lang.Array)game.fieldArr[5])[6]));
		Next();
		Roll("left", "up", "up", "up", "up", "up", "up", "up", "right");
		Engine.Run(4f);
		Assert.Equal("4/6", Counter());
		// The reminder turned Prev off; the next level's pages turn both ways again.
		Next();
		Prev();
		Assert.Equal("Every level has a move limit. The Energy Bar shows how many moves are left.", Page());
		NoExceptions();
	}

	/// Level 4 with its dialog read, played to move 11, where the tutorial asks for a power-up, which the player takes.
	void PlayLevelFourToThePowerUp() {
		Open();
		NextStep(3);
		Next(4);
		Roll(LevelFourToMoveEleven);
		Engine.Run(0.6f);
		Assert.Equal("Mana is below the line.", Page());
		Assert.True(DialogShown());
		Next();
		Assert.Equal("Tap on the PowerUp button!", Page());
		Host.Click(UI + "/ButtonsContainer/AddSteps");
		Engine.Run(0.6f);
		Assert.False(DialogShown());
	}

	// Job 4: level 4's move-11 step and its win check, passed with mana above the line.
	[Fact]
	public void LevelFourStopsAtMoveElevenForAPowerUpAndPassesWithManaAboveTheLine() {
		PlayLevelFourToThePowerUp();
		Assert.Equal("14", game.stepCounterEdgeText.text);
		Assert.Equal("4", game.addStepCountText.text);
		Assert.Equal(3, Utils.getPowerUpCount());
		Roll("up", "right", "right");
		Engine.Run(4f);
		Assert.Equal("5/6", Counter());
		NoExceptions();
	}

	// Job 4: below the line at the portal, level 4 restarts with a message that its Next button closes.
	[Fact]
	public void AWinBelowTheLineRestartsLevelFourAndItsMessageCloses() {
		PlayLevelFourToThePowerUp();
		Roll("down", "up", "up", "right", "right");
		Engine.Run(4f);
		Assert.StartsWith("You can do better!", Page());
		Assert.Equal(new Vector2(3, 0), game.boxPoistion);
		Assert.Equal("4/6", Counter());
		Next();
		Assert.False(DialogShown());
		Roll("up");
		Assert.Equal(1, game.stepsCount);
		NoExceptions();
	}

	// Job 4: a fall on level 4 reloads it quietly, the power-up locked again until move 11.
	[Fact]
	public void AFallOnLevelFourReloadsItWithThePowerUpLocked() {
		Open();
		NextStep(3);
		Next(4);
		Roll("down");
		Engine.Run(3f);
		Assert.Equal(new Vector2(3, 0), game.boxPoistion);
		Assert.False(DialogShown());
		Assert.False(ButtonAt(UI + "/ButtonsContainer/AddSteps").interactable);
		NoExceptions();
	}

	// Job 4 (and 3): level 5's hint replays its walkthrough, then the player repeats it; a fall
	// there opens the fail dialog, whose undo spends the level's undos, not the player's.
	[Fact]
	public void LevelFiveHintReplaysTheWalkthroughAndThePlayerRepeatsIt() {
		Open();
		NextStep(4);
		Next(4);
		Assert.Equal(1, GameObject.Find(UI + "/ButtonsContainer/Undo/Text").GetComponent<Text>().color.a);
		Assert.Equal("Tap the HINT action to show level walkthough!", Page());
		Assert.False(ButtonAt(Buttons + "/NextTutorial").interactable);
		Host.Click(UI + "/ButtonsContainer/Hint");
		Assert.True(game.getIsHowTo());
		Assert.Equal("0", game.hintCountText.text);
		Engine.Run(0.6f);
		Assert.False(DialogShown());
		for (int i = 0; i < 60 * 30 && !DialogShown(); i++) Engine.Frame();
		Assert.Equal("Try to repeat the path of the Sacred Rune! Use UNDO if you made a wrong move", Page());
		Assert.Equal(new Vector2(3, 9), game.boxPoistion);
		Assert.Equal("5/6", Counter());
		Next();
		Roll("up");
		Engine.Run(3f);
		Assert.True(game.failedContainer.activeSelf);
		Host.Click(Dialogs + "/LevelEndView/FailContainer/ButtonsContainer/Undo");
		Settle();
		Assert.Equal("4", game.undoCountText.text);
		Assert.Equal(new Vector2(3, 9), game.boxPoistion);
		int[] walk = (int[])new TutorialInterface().tutorialHints[4];
		Roll(walk.Select(code => new[] { "down", "left", "up", "right" }[code - 37]).ToArray());
		Engine.Run(4f);
		Assert.Equal("6/6", Counter());
		Assert.Equal(new[] { 1, 3 }, new[] { Utils.getHintCount(), Utils.getUndoCount() });
		NoExceptions();
	}

	// Job 5: a win fades to black, and the next level's board and dialog come in behind the fade.
	[Fact]
	public void AWinOpensTheNextLevelBehindAFade() {
		Open();
		Next(2);
		Engine.Run(4.5f);
		Next(3);
		var oldBoard = game.fieldGameElements.Cast<GameObject>().ToArray();
		Roll("up", "up", "up", "up", "right", "up", "right", "right", "right");
		float darkest = 0;
		for (int i = 0; i < 60 * 5; i++) { Engine.Frame(); darkest = Math.Max(darkest, game.fadeImage.color.a); }
		Assert.Equal(1, darkest);
		Assert.Equal(0, game.fadeImage.color.a);
		Assert.True(oldBoard.All(tile => tile == null));
		Assert.Equal(12, game.fieldArr.length);
		Assert.Equal(new Vector2(8, 1), game.boxPoistion);
		Assert.Equal("2/6", Counter());
		Assert.Equal("Well done!  Bridges and switches are located in many levels.", Page());
		Assert.True(DialogShown());
		NoExceptions();
	}

	// Job 6: the pause menu over the dialog: resume brings the dialog back; restart reloads the
	// level at its first page, its new controls hidden again, no lives spent; quit goes to the
	// stage map and ends the tutorial.
	[Fact]
	public void ThePauseMenuResumesRestartsAndQuits() {
		Open();
		NextStep(3);
		Next(4);
		Roll("up");
		Host.Execute("key Escape");
		Engine.Run(1.2f);
		Host.Click(Pause + "/RestartButton");
		Engine.Run(3f);
		Assert.Equal(new Vector2(3, 0), game.boxPoistion);
		Assert.Equal(0, game.stepsCount);
		Assert.Equal("Every level has a move limit. The Energy Bar shows how many moves are left.", Page());
		Assert.Equal("4/6", Counter());
		Assert.True(DialogShown());
		Assert.Equal(0, game.cheatButtonContainer.GetComponent<CanvasGroup>().alpha);
		Assert.Equal(1500, CurrencyManager.getInstance().getLifes());
		Host.Execute("key Escape");
		Engine.Run(1.6f);
		Assert.False(DialogShown());
		Host.Click(Pause + "/ResumeButton");
		Engine.Run(1.2f);
		Assert.True(DialogShown());
		Assert.False(game.InterfaceCanvasGroup.interactable);
		Host.Execute("key Escape");
		Engine.Run(1.6f);
		Host.Click(Pause + "/MainButtonsContainer/QuitTutorialButton(Clone)");
		Engine.Run(1.2f);
		Assert.Equal("horizontal-levels-map", Application.loadedLevelName);
		Assert.False(BoxColtroller.isTutorialScene);
		Assert.False(Utils.isAutoPlayTutorial());
		NoExceptions();
	}

	// Job 4 and 7: level 6's rune counter and runes, then the completion dialog, whose OK goes to
	// the stage map; the completion is reported as the tutorial's, not as a level's.
	[Fact]
	public void AfterTheRunesOfLevelSixTheCompletionDialogLeadsToTheStageMap() {
		Open();
		NextStep(5);
		Assert.Equal("Lost Runes are spread all over the levels.", Page());
		Assert.Equal(0, game.RuneContainer.GetComponent<CanvasGroup>().alpha);
		Next();
		Assert.Equal(1, game.RuneContainer.GetComponent<CanvasGroup>().alpha);
		Assert.Equal(new[] { "ArrowToRuneCounter(Clone)" }, Arrows());
		Next();
		string[] path = { "up", "up", "up", "up", "up", "up", "up", "up", "right", "right", "right", "right", "right", "right", "right", "right",
			"down", "down", "down", "down", "down", "down", "down", "down", "left", "left", "left", "left", "left", "left",
			"up", "up", "up", "up", "up", "up", "right", "right", "right", "right", "down", "down", "down", "down", "left", "left", "up", "up" };
		Roll(path.Take(40).ToArray());
		Assert.Equal("10/19", game.RuneCountText.text);
		// 48 moves against a limit of 46: the runes' moves carry the block to the portal.
		Roll(path.Skip(40).ToArray());
		Engine.Run(3f);
		Assert.Equal("19/19", game.RuneCountText.text);
		Assert.True(GameObject.Find(Dialogs + "/TutoralCompliteDialog(Clone)").GetComponent<CanvasGroup>().alpha == 1);
		Assert.True(Logged("Analytics event: Tutorial Complete"));
		Assert.False(Logged("Portal Reached"));
		Host.Click(Dialogs + "/TutoralCompliteDialog(Clone)/padding/ButtonsContainer/Ok");
		Engine.Run(1.2f);
		Assert.Equal("horizontal-levels-map", Application.loadedLevelName);
		Assert.False(BoxColtroller.isTutorialScene);
		Assert.False(Utils.isAutoPlayTutorial());
		NoExceptions();
	}
}
