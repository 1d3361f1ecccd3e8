/*
 * Drives the main menu scene with scripted engine time, clicks and key presses, checking its intro
 * animations, the daily bonus dialog, the settings dialog, the back key and the Play and
 * Instructions buttons. Each test begins by clearing MainMenu's private static opened flag, so the
 * bonus check runs as on a fresh process, and Relaunch rewinds the stored last-open date before
 * starting the host again to stand for a later launch. Bonus checks take a Stock snapshot before
 * the menu opens and hand it to Granted, which compares it with the counts afterwards and with the
 * Rewards table row for the expected day.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest {
	/// <summary>
	/// xUnit builds a new instance for each test, so this reset runs before every test in the
	/// class.
	/// </summary>
	public MainMenuTests() { NewProcess(); }

	/// The static state a new process starts with (the daily bonus is looked at once a run).
	static void NewProcess() {
		// The field is private, so it is reached by reflection; if it were renamed, GetField would
		// return null and SetValue would throw a NullReferenceException.
		typeof(MainMenu).GetField("sceneOpened", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	/// Quits and starts the game again, the last launch moved the given days back.
	static void Relaunch(int daysAgo) {
		// With daysAgo 0 the stored date is left as it is, so the launch counts as the same day;
		// Relaunch(2) stores a date two days back, which leaves one day out and breaks the streak.
		if (daysAgo > 0) PlayerPrefs.SetString("last_app_open_date", DateTime.Now.AddDays(-daysAgo).ToString("f"));
		PlayerPrefs.Save();
		NewProcess();
		// The flag must be cleared before Start so that the restarted menu checks the bonus again.
		Host.Start();
	}

	static void ToMenu() {
		// The tests rely on 0.3 seconds of engine time being enough for the splash to hand over to
		// the menu.
		Engine.Run(0.3f);
		Assert.Equal("mainMenu", Application.loadedLevelName);
	}

	static GameObject At(string path) { return GameObject.Find(path); }
	static AudioSource Music() { return At("Music").GetComponent<AudioSource>(); }
	static Toggle MusicToggle() { return At("SettingsDialog/MusicToggle").GetComponent<Toggle>(); }
	/// <summary>
	/// Days run from 1 to 4 and map to the children Bonus1 to Bonus4.
	/// </summary>
	static Transform Slot(int day) { return At("BonusDialog/Bonuses/Bonus" + day).transform; }
	static bool Revealed(int day) {
		Transform c = Slot(day).Find("Container");
		// The back face must be hidden and one award group fully opaque, so an award that is still
		// fading in counts as not revealed.
		return !c.Find("content/back").gameObject.activeSelf && (c.Find("Award").GetComponent<CanvasGroup>().alpha == 1 || c.Find("CoinsAward").GetComponent<CanvasGroup>().alpha == 1);
	}

	/// The counts the daily bonus may raise, in the order of its table: power-up, undo, hint, skip, coins.
	static int[] Stock() {
		// The order must match the Rewards columns, and index 4 is the coin count that Granted
		// treats apart.
		return new[] { Utils.getPowerUpCount(), Utils.getUndoCount(), Utils.getHintCount(), Utils.getSkipLevelCount(), CurrencyManager.getInstance().getCurrentCurrency() };
	}

	/// Checks that exactly one count rose, by the amount today's rune shows, and that the rise is one of that day's rewards.
	static void Granted(int[] before, int day, int[][] table) {
		int[] after = Stock();
		// For a new player the snapshot is {3, 3, 1, 0, 20}; a day-one coin bonus leaves {3, 3, 1,
		// 0, 30}, so the rises are {0, 0, 0, 0, 10} and kind is 4.
		int[] rises = after.Select((v, i) => v - before[i]).ToArray();
		// FindIndex gives -1 when nothing rose; the count check on the next line then fails before
		// the -1 is used as an index.
		int kind = Array.FindIndex(rises, r => r != 0);
		Assert.Equal(1, rises.Count(r => r != 0));
		Assert.Equal(table[day - 1][kind], rises[kind]);
		Transform c = Slot(day).Find("Container");
		string shown = c.Find(kind == 4 ? "CoinsAward/Text" : "Award/Text").GetComponent<Text>().text;
		Assert.Equal(rises[kind].ToString(), shown);
		// Only action awards carry a sprite, because coins are shown in the separate CoinsAward
		// object.
		if (kind < 4) Assert.Equal(new[] { "power_up", "undo", "hint", "skip_level" }[kind], c.Find("Award/Image").GetComponent<Image>().sprite.name);
	}

	/// <summary>
	/// Each row is a day from 1 to 4, and each column follows the Stock order; for example, day 4
	/// gives 2 skips or 40 coins.
	/// </summary>
	static readonly int[][] Rewards = { new[] { 2, 2, 1, 1, 10 }, new[] { 4, 4, 2, 1, 20 }, new[] { 6, 6, 3, 1, 30 }, new[] { 8, 8, 4, 2, 40 } };

	[Fact]
	public void MenuOpensFromTheSplashWithAFadeInLightRaysLeavesAndMusic() {
		ToMenu();
		Image fade = At("FadeImage").GetComponent<Image>();
		Assert.Equal(5, At("Lights").transform.childCount);
		Assert.Equal(43, At("Leafs").transform.childCount);
		Assert.Equal(18, At("CrystalLeafs").transform.childCount);
		Assert.True(Music().isPlaying);
		Assert.Equal(0.25f, Music().volume);
		Transform ray = At("Lights").transform.GetChild(0), leaf = At("Leafs").transform.GetChild(0);
		Vector3 rayScale = ray.localScale, leafAngles = leaf.localEulerAngles;
		// At 0.5 seconds the fade is only partly clear; by 1.1 seconds it is clear and scaled to
		// zero width, so it no longer covers the menu.
		Engine.Run(0.5f);
		Assert.True(fade.color.a > 0 && fade.color.a < 1);
		Engine.Run(0.6f);
		Assert.Equal(0, fade.color.a);
		Assert.Equal(0, fade.transform.localScale.x);
		// The values were saved before the engine ran, so any change shows that the rays and
		// leaves are animating.
		Assert.NotEqual(rayScale, ray.localScale);
		Assert.NotEqual(leafAngles, leaf.localEulerAngles);
		Assert.Null(At("FpsCounter"));
		Assert.True(Logged("Analytics screen: Main Menu"));
		NoExceptions();
	}

	[Fact]
	public void FirstLaunchGrantsTheDayOneBonusAndTheRuneRevealsIt() {
		// The snapshot comes before the menu opens because the bonus is granted on opening, before
		// the rune is tapped.
		int[] before = Stock();
		ToMenu();
		Engine.Run(0.6f);
		Assert.NotNull(At("BonusDialog"));
		Granted(before, 1, Rewards);
		Assert.True(Slot(1).Find("Day/On").gameObject.activeSelf);
		Button ok = At("BonusDialog/Buttons/Ok").GetComponent<Button>();
		// Ok stays disabled until the rune has revealed the award.
		Assert.False(ok.interactable);
		Assert.False(Revealed(1));
		Assert.True(Slot(1).Find("Container").GetComponent<Button>().interactable);
		// On the screen: the four days, and no award before the rune reveals it.
		Assert.Equal(4, Host.Texts().Count(t => t.StartsWith("Text: ")));

		Host.Click("BonusDialog/Bonuses/Bonus1/Container");
		Assert.Equal("RuneAnim", Slot(1).Find("Container/content").GetComponent<Animator>().currentState);
		// At 0.9 seconds the award is not revealed yet, and by 1.6 seconds it is, which brackets
		// the reveal time.
		Engine.Run(0.9f);
		Assert.False(Revealed(1));
		Assert.False(ok.interactable);
		Engine.Run(0.7f);
		Assert.True(Revealed(1));
		Assert.Equal(5, Host.Texts().Count(t => t.StartsWith("Text: ")));
		Assert.True(ok.interactable);
		Host.Click("BonusDialog/Buttons/Ok");
		Assert.Null(At("BonusDialog"));
		Assert.Equal(1, Utils.getBonusDialogOpenedCount());
		NoExceptions();
	}

	[Fact]
	public void TheStreakMovesOnDayByDayRestartsAfterASkippedDayAndTheSameDayShowsNothing() {
		ToMenu();
		Engine.Run(0.6f);
		// Each pass relaunches one day after the last, so days 2 to 4 are granted in turn and
		// every earlier slot stays revealed.
		for (int day = 2; day <= 4; day++) {
			int[] before = Stock();
			Relaunch(1);
			ToMenu();
			Engine.Run(0.6f);
			Granted(before, day, Rewards);
			for (int earlier = 1; earlier < day; earlier++) Assert.True(Revealed(earlier));
			Assert.False(Revealed(day));
		}
		Assert.Equal(0, Utils.getBonusDialogOpenedCount());

		// A fifth day in a row wraps around to the day-one rewards, with slot 1 hidden again.
		int[] fifth = Stock();
		Relaunch(1);
		ToMenu();
		Engine.Run(0.6f);
		Granted(fifth, 1, Rewards);
		Assert.False(Revealed(1));

		// This relaunch makes day 2; the next one, two days later, skips a day and so restarts the
		// streak at day 1.
		Relaunch(1);
		ToMenu();
		Engine.Run(0.6f);
		int[] skipped = Stock();
		Relaunch(2);
		ToMenu();
		Engine.Run(0.6f);
		Granted(skipped, 1, Rewards);
		Assert.Equal(1, Utils.getBonusDialogOpenedCount());

		int[] sameDay = Stock();
		// A launch on the same day shows no dialog and leaves every count unchanged.
		Relaunch(0);
		ToMenu();
		Engine.Run(0.6f);
		Assert.Null(At("BonusDialog"));
		Assert.Equal(sameDay, Stock());
		NoExceptions();
	}

	[Fact]
	public void SettingsSwitchTheMusicLiveOkSavesAndCancelRestores() {
		Utils.appOpened();
		ToMenu();
		Host.Click("Settings");
		// The toggle switches the music at once; Cancel brings back the saved state after one
		// frame.
		Host.Click("SettingsDialog/MusicToggle");
		Assert.False(Music().isPlaying);
		Assert.Equal(0, Music().volume);
		Host.Click("SettingsDialog/Buttons/Cancel");
		Engine.Frame();
		Assert.True(Music().isPlaying);
		Assert.True(Utils.isMusicActive());

		Host.Click("Settings");
		Host.Click("SettingsDialog/MusicToggle");
		Host.Click("SettingsDialog/SoundsToggle");
		// Ok saves both toggles and closes the dialog.
		Host.Click("SettingsDialog/Buttons/Ok");
		Assert.False(Utils.isMusicActive());
		Assert.False(Utils.isSoundActive());
		Assert.Null(At("SettingsDialog"));

		// Back in the menu from another scene, the music that plays on is the one the toggle switches.
		Host.Click("Instructions");
		Engine.Run(1.1f);
		Host.Execute("key Escape");
		Engine.Run(1.1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(Music().isPlaying);
		Host.Click("Settings");
		Assert.False(MusicToggle().isOn);
		Host.Click("SettingsDialog/MusicToggle");
		Assert.True(Music().isPlaying);
		Assert.Equal(0.25f, Music().volume);
		NoExceptions();
	}

	[Fact]
	public void TheBackKeyClosesAnOpenDialogElseAsksToQuitAndOkQuits() {
		ToMenu();
		Engine.Run(0.6f);
		// The back key does nothing while the bonus dialog is open; the rune is revealed and the
		// dialog closed so that later key presses reach the other dialogs.
		Host.Execute("key Escape");
		Assert.Null(At("QuitDialog"));
		Host.Click("BonusDialog/Bonuses/Bonus1/Container");
		Engine.Run(1f);
		Host.Click("BonusDialog/Buttons/Ok");

		Host.Click("Settings");
		Host.Click("SettingsDialog/MusicToggle");
		// The back key acts like Cancel here: the live music change is undone, and no quit dialog
		// opens.
		Host.Execute("key Escape");
		Assert.Null(At("SettingsDialog"));
		Assert.Null(At("QuitDialog"));
		Assert.True(Utils.isMusicActive());
		Assert.True(Music().isPlaying);

		// Back keys alternate: the first opens the quit dialog, the second closes it, and the
		// third opens it again for Ok.
		Host.Execute("key Escape");
		Assert.NotNull(At("QuitDialog"));
		Host.Execute("key Escape");
		Assert.Null(At("QuitDialog"));
		Host.Execute("key Escape");
		Host.Click("QuitDialog/Buttons/Ok");
		Assert.True(Engine.QuitRequested);
		NoExceptions();
	}

	[Fact]
	public void PlayOpensTheFirstLevelOnTheFirstRunAndTheStageMapAfterwards() {
		Utils.appOpened();
		ToMenu();
		// Exceptions are checked straight after the click, before the scene change runs.
		Host.Click("Play");
		NoExceptions();
		Engine.Run(1.1f);
		Assert.Equal("mainScene", Application.loadedLevelName);
		Assert.Equal(0, LevelsMap.currentLevel);

		// After a relaunch on the same day, Play leads to the stage map instead of the first
		// level.
		Relaunch(0);
		ToMenu();
		Host.Click("Play");
		Engine.Run(1.1f);
		Assert.Equal("horizontal-levels-map", Application.loadedLevelName);
	}

	[Fact]
	public void InstructionsTabsSwitchPagesAndBackReturnsToTheMenu() {
		Utils.appOpened();
		ToMenu();
		AudioSource music = Music();
		// The play count is saved here so that the check after returning can show the music was
		// never restarted.
		int plays = music.playCount;
		Host.Click("Instructions");
		Engine.Run(1.1f);
		Assert.Equal("instractions", Application.loadedLevelName);
		Assert.True(music.isPlaying);
		Assert.NotNull(At("Pages/Page1"));
		Assert.Null(At("Pages/Page2"));
		Assert.NotNull(At("Tabs/Tab1/Image"));
		foreach (int tab in new[] { 3, 2 }) {
			ToAFrameWithoutAFixedStep();
			Host.Click("Tabs/Tab" + tab);
			Assert.NotNull(At("Pages/Page" + tab));
			Assert.NotNull(At("Tabs/Tab" + tab + "/Image"));
			// Exactly one page and one active tab image are shown after each switch.
			Assert.Equal(1, Enumerable.Range(1, 3).Count(i => At("Pages/Page" + i) != null));
			Assert.Equal(1, Enumerable.Range(1, 3).Count(i => At("Tabs/Tab" + i + "/Image") != null));
		}
		Host.Execute("key Escape");
		Host.Execute("key Escape");
		Engine.Run(1.1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// The same AudioSource object is still playing after both scene changes.
		Assert.Same(music, Music());
		Assert.True(music.isPlaying);
		Assert.Equal(plays, music.playCount);
		NoExceptions();
	}
}
