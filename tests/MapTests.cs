/*
 * Tests for the stage map and the level map. Each test resets the game's statics in the
 * constructor, seeds saved progress through LevelMarker and Utils calls, loads a scene, advances
 * time with Engine.Run, and acts through Host clicks, swipes and commands. Statics such as
 * LevelsMap.currentLevel are set before Engine.LoadScene so the loaded map sees them.
 * WinAndPressNext recreates the return from a won level through those flags. The scenes in
 * otherAreas are accepted by name without being built, so leaving a map is checked through
 * Application.loadedLevelName and the static values handed on, such as BoxColtroller.markerToLoad.
 */
using System;
using System.Linq;
using TheNextFlow.UnityPlugins;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The stage map ("horizontal-levels-map") and the level map ("levels-map"). The scenes of other
/// areas (menu, shop, game) are only entered by name here: the test stops at the requested scene
/// and the values handed on.
public class MapTests : GameTest {
	/// <summary>
	/// Names the loader accepts without building a scene; the lookup below ignores case, so
	/// "MainMenu" matches as well.
	/// </summary>
	static readonly string[] otherAreas = { "mainMenu", "shop", "mainScene" };

	/// <summary>
	/// The statics outlive scenes and tests, so each test needs them reset; otherwise a flag such
	/// as autoPlayNewLevel left by WinAndPressNext could start a level on the next test's map.
	/// </summary>
	public MapTests() {
		// The game's statics as a new process has them.
		LevelsMap.currentLevel = -1;
		LevelsMap.complitedMarkerNumber = -1;
		LevelsMap.autoPlayNewLevel = false;
		LevelsMap.playAnimationToNewLevel = false;
		HorizontalLevelsMap.openStageNumber = -1;
		BoxColtroller.isTutorialScene = false;
		Utils.selectedShopTab = 1;
		// True for the unbuilt areas; every other name, including both map scenes, goes to
		// Scenes.Build.
		Engine.SceneLoader = name => otherAreas.Contains(name, StringComparer.OrdinalIgnoreCase) || Scenes.Build(name);
	}

	/// <summary>
	/// Cards are named by their 0-based stage index, so card 1 is the second stage, whose Number
	/// text reads "2".
	/// </summary>
	static GameObject Card(int stage) { return GameObject.Find("Canvas/AllDrawObjects/StagesMap/Buttons/" + stage); }
	static string CardText(int stage, string path) { return Card(stage).transform.Find(path).GetComponent<Text>().text; }
	/// <summary>
	/// Reads the lock's own active flag, not whether it is visible in the hierarchy.
	/// </summary>
	static bool CardLocked(int stage) { return Card(stage).transform.Find("lockContainer").gameObject.activeSelf; }
	/// <summary>
	/// The tests expect 500 units per stage: -500 after one swipe or on the second stage, -1000 on
	/// the third, -1500 on the fourth.
	/// </summary>
	static float MapX() { return Live<HorizontalLevelsMap>().transform.localPosition.x; }
	static void TapCard(int stage) { Host.Click("Canvas/AllDrawObjects/StagesMap/Buttons/" + stage); }
	/// <summary>
	/// GameObject.Find skips inactive objects, so a deactivated dialog counts as not shown.
	/// </summary>
	static bool Shown(string path) { return GameObject.Find(path) != null; }

	/// <summary>
	/// The index is the marker number within the open stage.
	/// </summary>
	static LevelMarker Marker(int i) { return Live<LevelsMap>().levels3DMarkers[i]; }
	static bool MarkerLockShown(int i) { return Marker(i).GetMarkerButton().transform.Find("LockContainer").gameObject.activeSelf; }
	static void TapMarker(int marker) { Host.Click("Map3D/LevelMap3D/ButtonsContainer/" + marker + "/ButtonElementsConatiner/BackGround"); }
	/// <summary>
	/// The tutorial marker is recognised only by its child name "-100".
	/// </summary>
	static bool TutorialMarkerShown() { return Live<LevelsMap>().buttons3DContainer.Cast<Transform>().Any(t => t.name == "-100"); }
	/// <summary>
	/// The log is counted from the test's start, so callers compare running totals, not per-visit
	/// counts.
	/// </summary>
	static int AdRequests() { return Engine.Log.Count(l => l == "Ads: no interstitial available"); }

	/// Opens the level map of a stage, as a tap on its card leaves it, and runs its fade-in.
	static void OpenLevelMap(int stage) {
		LevelsMap.currentLevel = stage;
		Engine.LoadScene("levels-map");
		// 1.2 s covers the map's fade-in, after which it takes taps.
		Engine.Run(1.2f);
	}

	/// What a won level leaves behind when its player presses "next" (AbsInterface.afterWinAction,
	/// BoxColtroller.openNextLevel), before the game scene loads the level map.
	static void WinAndPressNext(int stage, int marker, bool firstWin) {
		LevelMarker.markLevelMarkerPassed(stage, marker, 1);
		// Tells the loaded map which marker was just won.
		LevelsMap.complitedMarkerNumber = marker;
		// With this set, the map starts the following marker by itself; without it the player must
		// tap, as APathDrawnWithoutAutoplayLeavesTheMapTakingTaps shows.
		LevelsMap.autoPlayNewLevel = true;
		LevelsMap.playAnimationToNewLevel = firstWin;
		LevelsMap.currentLevel = stage;
		// No time is run here; each caller advances the engine as far as its assertions need.
		Engine.LoadScene("levels-map");
	}

	static void PassMarkers(int stage, int count) {
		// Marks markers 0 to count - 1; a count of 0 marks none.
		for (int i = 0; i < count; i++) LevelMarker.markLevelMarkerPassed(stage, i, 1);
	}

	// Job 1: the stage cards, the taps on open and locked stages, and the dialogs of the locks.
	[Fact]
	public void StageMapShowsProgressOpensAStageAndOffersTheLockedOnes() {
		LevelMarker.markLevelMarkerPassed(0, 0, 3);
		Engine.LoadScene("horizontal-levels-map");
		Engine.Run(1.2f);
		// One passed marker out of the stage's thirteen.
		Assert.Equal("1 / 13", CardText(0, "Levels Completed"));
		Assert.Equal("2 / 30", CardText(0, "Crystals/Text"));
		Assert.Equal("2", CardText(1, "Number"));
		Assert.False(CardLocked(0));
		// A new save opens only the first stage.
		Assert.True(CardLocked(1) && CardLocked(2) && CardLocked(3));
		Assert.False(Card(3).transform.Find("Levels Completed").gameObject.activeSelf);

		// The desert stage: its lock shakes, then the shop dialog; the store answers unpaid.
		TapCard(1);
		Engine.Run(0.5f);
		// While the shake runs, the lock image is off its rest position; the shop dialog only
		// appears after about a second.
		Assert.NotEqual(Vector3.zero, Card(1).transform.Find("lockContainer/lock_image").localPosition);
		Assert.False(Shown("Canvas/GoToShopDialog"));
		Engine.Run(0.5f);
		Assert.True(Shown("Canvas/GoToShopDialog"));
		Host.Click("Canvas/GoToShopDialog/OkButton");
		Engine.Run(0.1f);
		// The store stub cancels the purchase, so the stage stays locked and the dialog closes.
		Assert.True(Logged("Store: market purchase of stage_desert cancelled"));
		Assert.False(Shown("Canvas/GoToShopDialog"));
		Assert.False(Utils.isStage2Unlocked());

		// The island stage asks for the desert first; the fourth card only shakes.
		TapCard(2);
		Engine.Run(1f);
		Assert.True(Shown("Canvas/UnlockPrevStageDialog"));
		Assert.False(Shown("Canvas/GoToShopDialog"));
		Host.Click("Canvas/UnlockPrevStageDialog/OkButton");
		Assert.False(Shown("Canvas/UnlockPrevStageDialog"));
		TapCard(3);
		Engine.Run(1f);
		// The fourth card only scrolls the map to it; it opens neither dialog.
		Assert.Equal(-1500, MapX());
		Assert.False(Shown("Canvas/GoToShopDialog") || Shown("Canvas/UnlockPrevStageDialog"));

		// The map takes taps again: the first stage opens its level map.
		TapCard(0);
		Engine.Run(1.5f);
		Assert.Equal("levels-map", Application.loadedLevelName);
		// The tapped stage is handed to the level map through LevelsMap.currentLevel.
		Assert.Equal(0, LevelsMap.currentLevel);
		NoExceptions();
	}

	[Fact]
	public void StageMapSwipesOffersFreeCoinsInTheShopAndGoesBackToTheMenu() {
		Engine.LoadScene("horizontal-levels-map");
		Engine.Run(0.5f);
		Host.Swipe("left");
		Engine.Run(0.5f);
		// One left swipe scrolls by one card width.
		Assert.Equal(-500, MapX());

		Host.Click("Canvas/FreeCoins");
		Engine.Run(1.2f);
		Assert.Equal("shop", Application.loadedLevelName);
		// The free-coins button selects shop tab 0; compare tab 2 from the lives dialog below.
		Assert.Equal(0, Utils.selectedShopTab);
		Engine.LoadScene("horizontal-levels-map");
		Engine.Run(0.1f);
		// The stage map comes back at the scroll position it was left at.
		Assert.Equal(-500, MapX());

		// The free-coins offer is gone once a social post was made.
		Utils.postedToFacebook();
		Engine.LoadScene("horizontal-levels-map");
		Engine.Run(0.1f);
		Assert.False(Shown("Canvas/FreeCoins"));
		Host.Click("Canvas/BackButton");
		Engine.Run(1.2f);
		Assert.Equal("mainMenu", Application.loadedLevelName);
		NoExceptions();
	}

	// Job 2: the markers, a tap on a playable one, on a locked one, the tutorial.
	[Fact]
	public void LevelMapShowsTheMarkersAndATapSpendsLivesAndOpensTheLevel() {
		LevelMarker.markLevelMarkerPassed(0, 0, 3);
		LevelMarker.markLevelMarkerPassed(0, 1, 1);
		OpenLevelMap(0);
		Assert.Equal(LevelMarker.MarkerState.PASSED, Marker(0).GetMarkerState());
		Assert.True(Marker(0).crystals.Cast<GameObject>().Take(2).All(c => c.activeSelf));
		// Marker 0 shows its first two crystals, marker 1 only its first.
		Assert.Equal(new[] { true, false }, Marker(1).crystals.Cast<GameObject>().Take(2).Select(c => c.activeSelf));
		Assert.Equal(LevelMarker.MarkerState.NEED_TO_PASSED, Marker(2).GetMarkerState());
		// Its background plays rows 1 to 6 of the 8 x 8 sheet, each offset at the row's lower edge.
		Material sheet = GameObject.Find("Map3D/LevelMap3D/ButtonsContainer/2/ButtonElementsConatiner/BackGround").GetComponent<MeshRenderer>().sharedMaterial;
		// A SortedSet drops repeats and orders the samples, so the assertion checks exactly which
		// row offsets occur over 120 frames.
		var rows = new System.Collections.Generic.SortedSet<float>();
		for (int i = 0; i < 120; i++) { Engine.Frame(); rows.Add(sheet.textureOffsets["_MainTex"].y); }
		// Each step is 1/8 of the sheet height, so rows 1 to 6 of 8 give offsets 0.125 to 0.75.
		Assert.Equal(new[] { 0.125f, 0.25f, 0.375f, 0.5f, 0.625f, 0.75f }, rows);
		Assert.Equal(LevelMarker.MarkerState.LOCK, Marker(3).GetMarkerState());
		Assert.True(MarkerLockShown(3));
		Assert.Equal(Vector3.one, GameObject.Find("Canvas/TutorialButton").transform.localScale);
		Assert.Equal("20", GameObject.Find("Canvas/MoneyContainer/CoinContainer/CoinCount").GetComponent<Text>().text);

		// A locked marker shakes with its sound and costs nothing.
		Vector3 lockedAt = Marker(5).GetMarkerButton().transform.localPosition;
		TapMarker(5);
		Engine.Run(0.2f);
		Assert.NotEqual(lockedAt, Marker(5).GetMarkerButton().transform.localPosition);
		// The shake plays the sixth AudioSource on the sounds object, once.
		Assert.Equal(1, Live<LevelsMap>().sounds.GetComponents<AudioSource>()[5].playCount);
		Engine.Run(0.5f);
		Assert.Equal(lockedAt, Marker(5).GetMarkerButton().transform.localPosition);
		// The locked tap spent no lives.
		Assert.Equal(1500, CurrencyManager.getInstance().getLifes());

		TapMarker(2);
		// A playable tap takes 100 lives at once, before any scene change.
		Assert.Equal(1400, CurrencyManager.getInstance().getLifes());
		Assert.Equal("1400/1500", GameObject.Find("Canvas/Lifes/LifesCount").GetComponent<Text>().text);
		// A second tap during the transition spends nothing and does not replace the chosen
		// marker, which stays 2.
		TapMarker(1);
		Engine.Run(2f);
		Assert.Equal(1400, CurrencyManager.getInstance().getLifes());
		Assert.Equal("mainScene", Application.loadedLevelName);
		Assert.Equal(0, BoxColtroller.levelToLoad);
		Assert.Equal(2, BoxColtroller.markerToLoad);
		Assert.False(BoxColtroller.isTutorialScene);
		NoExceptions();
	}

	[Fact]
	public void WithoutLivesAMarkerOpensTheShopDialog() {
		// 99 is below the 100 a level costs, so the tap opens the shop dialog instead.
		CurrencyManager.getInstance().setLifes(99);
		OpenLevelMap(0);
		TapMarker(0);
		Assert.True(Shown("Canvas/GoToShopDialog"));
		Assert.Equal("Start", GameObject.Find("Canvas/GoToShopDialog").GetComponent<Animator>().currentState);
		Assert.Equal(99, CurrencyManager.getInstance().getLifes());
		Host.Click("Canvas/GoToShopDialog/CancelButton");
		Assert.False(Shown("Canvas/GoToShopDialog"));
		TapMarker(0);
		Host.Click("Canvas/GoToShopDialog/OkButton");
		Engine.Run(1.2f);
		Assert.Equal("shop", Application.loadedLevelName);
		// Entered from the lives dialog, the shop opens on tab 2.
		Assert.Equal(2, Utils.selectedShopTab);
		NoExceptions();
	}

	[Fact]
	public void TheTutorialOpensFromTheFirstStageOnly() {
		OpenLevelMap(0);
		Assert.True(TutorialMarkerShown());
		Host.Click("Map3D/LevelMap3D/ButtonsContainer/-100");
		Engine.Run(1.2f);
		Assert.Equal("mainScene", Application.loadedLevelName);
		Assert.True(BoxColtroller.isTutorialScene);
		// The tutorial uses the first stage's skin.
		Assert.Same(StagesSkins.getSkin(0), LevelsMap.currentSkin);

		BoxColtroller.isTutorialScene = false;
		Utils.unlockStage2();
		OpenLevelMap(1);
		// On other stages the tutorial button is scaled to zero rather than deactivated.
		Assert.Equal(Vector3.zero, GameObject.Find("Canvas/TutorialButton").transform.localScale);
		Assert.False(TutorialMarkerShown());
		NoExceptions();
	}

	// Job 3: back from a won level with "next".
	[Fact]
	public void AfterAWinWithNextThePathIsDrawnAndTheNextLevelStarts() {
		PassMarkers(0, 2);
		WinAndPressNext(0, 2, true);
		Engine.Run(0.25f);
		LevelsMap map = Live<LevelsMap>();
		int[] points = (int[])LevelsMap.pointIndexes[0];
		// The path dot after the point index stored for marker 2 in the first stage's table.
		Transform dot = map.points3DContainer[points[2] + 1].transform;
		Assert.True(dot.gameObject.activeSelf);
		// Mid-animation the dot is enlarged; 3.75 s later it is back at scale one and marker 3 is
		// open.
		Assert.True(dot.localScale.x > 1f);
		Assert.Equal(LevelMarker.MarkerState.LOCK, Marker(3).GetMarkerState());
		Engine.Run(3.75f);
		Assert.Equal(Vector3.one, dot.localScale);
		Assert.Equal(LevelMarker.MarkerState.NEED_TO_PASSED, Marker(3).GetMarkerState());
		Assert.False(MarkerLockShown(3));
		// Autoplay took 100 lives for marker 3 before the game scene loaded.
		Assert.Equal(1400, CurrencyManager.getInstance().getLifes());
		Engine.Run(2f);
		Assert.Equal("mainScene", Application.loadedLevelName);
		Assert.Equal(3, BoxColtroller.markerToLoad);
		NoExceptions();
	}

	[Fact]
	public void APathDrawnWithoutAutoplayLeavesTheMapTakingTaps() {
		// An earlier "next" left the path flag set; this win returns through the level's menu.
		PassMarkers(0, 2);
		// The path flag alone animates the path but spends nothing and starts no level.
		LevelsMap.playAnimationToNewLevel = true;
		LevelMarker.markLevelMarkerPassed(0, 2, 1);
		LevelsMap.complitedMarkerNumber = 2;
		OpenLevelMap(0);
		Engine.Run(4f);
		Assert.Equal(LevelMarker.MarkerState.NEED_TO_PASSED, Marker(3).GetMarkerState());
		Assert.Equal(1500, CurrencyManager.getInstance().getLifes());
		TapMarker(3);
		Engine.Run(2f);
		Assert.Equal("mainScene", Application.loadedLevelName);
		Assert.Equal(3, BoxColtroller.markerToLoad);
		NoExceptions();
	}

	// Job 4: the last level of a stage opens the next stage.
	[Fact]
	public void TheLastLevelOfAStageUnlocksTheNextAndTheStageMapOpensOnIt() {
		PassMarkers(0, 12);
		// The first stage has thirteen markers, 0 to 12, so winning marker 12 finishes it.
		WinAndPressNext(0, 12, true);
		Engine.Run(0.1f);
		// Finishing a stage returns to the stage map within 0.1 s instead of starting a level.
		Assert.Equal("horizontal-levels-map", Application.loadedLevelName);
		Assert.True(Utils.isStage2Unlocked());
		Assert.False(Utils.isStage3Unlocked());
		Engine.Run(1f);
		Assert.Equal(-500, MapX());
		Assert.Equal("13 / 13", CardText(0, "Levels Completed"));
		Transform cardLock = Card(1).transform.Find("lockContainer");
		Assert.False(cardLock.Find("lock_image").gameObject.activeSelf);
		// The unlocked card drops its lock image and plays the open-lock animation.
		Assert.Equal("open", cardLock.Find("open_lock").GetComponent<Animator>().currentState);
		Assert.True(CardLocked(2));

		// The new stage opens; the stage map is not sent back to it a second time.
		TapCard(1);
		Engine.Run(1.5f);
		Assert.Equal("levels-map", Application.loadedLevelName);
		Assert.Equal(1, LevelsMap.currentLevel);
		Assert.Equal(LevelMarker.MarkerState.NEED_TO_PASSED, Marker(0).GetMarkerState());
		Engine.Run(1f);
		// A second later the new stage's map is still open, so the stage map did not send the
		// player back.
		Assert.Equal("levels-map", Application.loadedLevelName);
		NoExceptions();
	}

	[Fact]
	public void AfterTheNewStageIsOpenedAWinLeftByTheMenuStartsNoLevel() {
		PassMarkers(0, 12);
		WinAndPressNext(0, 12, true);
		Engine.Run(0.1f);
		// The new stage's first level won, then the complete dialog's main-menu button.
		LevelMarker.markLevelMarkerPassed(1, 0, 1);
		LevelsMap.complitedMarkerNumber = 0;
		OpenLevelMap(1);
		// Six seconds without autoplay: no level starts and no lives are spent.
		Engine.Run(6f);
		Assert.Equal("levels-map", Application.loadedLevelName);
		Assert.Equal(1500, CurrencyManager.getInstance().getLifes());
		NoExceptions();
	}

	[Fact]
	public void TheLastStageFinishedGoesBackToItsCardWithNothingMoreToOpen() {
		Utils.unlockStage2();
		Utils.unlockStage3();
		PassMarkers(2, 12);
		WinAndPressNext(2, 12, true);
		Engine.Run(1f);
		Assert.Equal("horizontal-levels-map", Application.loadedLevelName);
		// The third stage's card, two widths in; the fourth card stays locked.
		Assert.Equal(-1000, MapX());
		Assert.True(CardLocked(3));
		NoExceptions();
	}

	// A 2048 x 4096 map image packed from two 2048 x 2048 halves (TextureHandler is in no scene).
	[Fact]
	public void TwoTexturesPackIntoOneWithTheSecondBelowTheFirst() {
		// Each half is filled with one red value so the two can be told apart in the packed image.
		Func<byte, Texture2D> half = red => { var t = new Texture2D(2048, 2048); t.SetPixels32(Enumerable.Repeat(new Color32(red, 0, 0, 255), 2048 * 2048).ToArray()); return t; };
		TextureHandler handler = new GameObject("TextureHandler").AddComponent<TextureHandler>();
		handler.textures = new[] { half(200), half(100) };
		Texture2D packed = handler.getPackTexture();
		Assert.Equal(new[] { 2048, 4096 }, new[] { packed.width, packed.height });
		Color32[] pixels = packed.GetPixels32();
		// GetPixels32 lists rows from the bottom, so indices 0 to 2048 * 2048 - 1 are the lower
		// half and hold the second texture's 100, and the rest holds the first texture's 200.
		Assert.Equal(new byte[] { 100, 100, 200, 200 }, new[] { 0, 2048 * 2048 - 1, 2048 * 2048, pixels.Length - 1 }.Select(i => pixels[i].r));
	}

	// Job 5: the rate prompt, the interstitials, back, the shop.
	[Fact]
	public void TheRatePromptComesADayAfterTheFirstRunAndAfterNotNowAndTheReviewPromptAtMarkerFive() {
		OpenLevelMap(0);
		Assert.Null(AndroidNativePopups.OpenDialogTitle);

		// 25 * 60 minutes moves the first run 25 hours back, over a day.
		Utils.setFistRunTime(Utils.getTimeInMinutes() - 25 * 60);
		OpenLevelMap(0);
		Assert.Equal("Rate Rune Guardian", AndroidNativePopups.OpenDialogTitle);
		Assert.Equal(new[] { "Rate", "Not Now", "Never Ask Again" }, AndroidNativePopups.OpenDialogButtons);
		// Button 1 is "Not Now": the next open shows no prompt until the first-run time is moved
		// back again.
		Host.Execute("call TheNextFlow.UnityPlugins.AndroidNativePopups.PressButton 1");
		OpenLevelMap(0);
		Assert.Null(AndroidNativePopups.OpenDialogTitle);

		Utils.setFistRunTime(Utils.getTimeInMinutes() - 25 * 60);
		OpenLevelMap(0);
		// Button 0 is "Rate": it opens the store page, and after it no prompt returns even a day
		// later.
		Host.Execute("call TheNextFlow.UnityPlugins.AndroidNativePopups.PressButton 0");
		Assert.True(Logged("Application.OpenURL market://details?id="));
		Utils.setFistRunTime(Utils.getTimeInMinutes() - 25 * 60);
		OpenLevelMap(0);
		Assert.Null(AndroidNativePopups.OpenDialogTitle);

		// At marker 5 the rate plug-in shows its review prompt.
		PassMarkers(0, 5);
		OpenLevelMap(0);
		Assert.True(Logged("HelpshiftRate: the review prompt is shown"));
		NoExceptions();
	}

	[Fact]
	public void InterstitialsComeOnAStagesFirstVisitAndAfterMarkers3And7() {
		Utils.setFistRunTime(Utils.getTimeInMinutes() - 25 * 60);
		OpenLevelMap(0);
		Assert.Equal(0, AdRequests());
		Assert.Equal("Rate Rune Guardian", AndroidNativePopups.OpenDialogTitle);
		// Button 2, "Never Ask Again", keeps the prompt away for the rest of this test.
		Host.Execute("call TheNextFlow.UnityPlugins.AndroidNativePopups.PressButton 2");

		Utils.unlockStage2();
		OpenLevelMap(1);
		// The new stage's first visit adds one request; the repeat visit adds none.
		Assert.Equal(1, AdRequests());
		Assert.Null(AndroidNativePopups.OpenDialogTitle);
		OpenLevelMap(1);
		Assert.Equal(1, AdRequests());

		PassMarkers(0, 3);
		WinAndPressNext(0, 3, true);
		Engine.Run(0.1f);
		// Wins at markers 3 and 7 each add one request on the way back to the map.
		Assert.Equal(2, AdRequests());
		PassMarkers(0, 7);
		WinAndPressNext(0, 7, true);
		Engine.Run(0.1f);
		Assert.Equal(3, AdRequests());
		NoExceptions();
	}

	[Fact]
	public void BackClosesTheShopDialogFirstThenGoesToTheStageMap() {
		OpenLevelMap(0);
		Host.Execute("call LevelsMap.openShop");
		Assert.True(Shown("Canvas/GoToShopDialog"));
		// Escape closes the open shop dialog first; only then does back leave the map.
		Host.Execute("key Escape");
		Assert.False(Shown("Canvas/GoToShopDialog"));
		Host.Click("Canvas/BackButton");
		Engine.Run(1.2f);
		Assert.Equal("horizontal-levels-map", Application.loadedLevelName);
		// Coming back from the first stage's level map, the stage map is at x 0.
		Assert.Equal(0, MapX());

		TapCard(0);
		Engine.Run(1.5f);
		Host.Click("Canvas/MoneyContainer");
		Engine.Run(1.2f);
		Assert.Equal("shop", Application.loadedLevelName);
		// The level map's coin counter opens the shop on tab 0.
		Assert.Equal(0, Utils.selectedShopTab);
		NoExceptions();
	}
}
