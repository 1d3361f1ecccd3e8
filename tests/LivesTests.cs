using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The lives: the persistent LifeCounter refills them, the level map's counter (InterfaceLifesCounter
/// on "Canvas/Lifes") shows them. The game scene a level start asks for is not entered here.
public class LivesTests : GameTest {
	public LivesTests() {
		LevelsMap.currentLevel = -1;
		LevelsMap.complitedMarkerNumber = -1;
		LevelsMap.autoPlayNewLevel = false;
		LevelsMap.playAnimationToNewLevel = false;
		Engine.SceneLoader = name => name.Equals("mainScene", StringComparison.OrdinalIgnoreCase) || Scenes.Build(name);
	}

	static void OpenLevelMap() {
		Engine.Run(0.3f);
		LevelsMap.currentLevel = 0;
		Engine.LoadScene("levels-map");
		Engine.Run(1.2f);
	}

	static int Lifes() { return CurrencyManager.getInstance().getLifes(); }
	static string Shown(string name) { return GameObject.Find("Canvas/Lifes/" + name).GetComponent<Text>().text; }
	static string Timer() { return Shown("Minutes") + ":" + Shown("Seconds"); }
	static float Width() { return GameObject.Find("Canvas/Lifes/Background").transform.sizeDelta.x; }
	/// The floating +N/-N labels under the counter.
	static string[] Labels() {
		return GameObject.Find("Canvas/Lifes").transform.Cast<Transform>().Select(c => c.GetComponent<Text>()).Where(t => t != null)
			.Select(t => t.text).Where(t => t.StartsWith("+") || t.StartsWith("-")).ToArray();
	}
	static string Notification() { return Engine.Log.LastOrDefault(l => l.Contains("sendNotification")); }

	[Fact]
	public void TenLivesComeBackEvery120SecondsOfPlayWithTheTimerAndLabelsShown() {
		OpenLevelMap();
		Assert.Equal("1500/1500", Shown("LifesCount"));
		Assert.Equal(215, Width());

		Host.Click("Map3D/LevelMap3D/ButtonsContainer/0/ButtonElementsConatiner/BackGround");
		float spent = Time.time;
		Assert.Equal(1400, Lifes());
		Assert.Equal("1400/1500", Shown("LifesCount"));
		Assert.Equal(new[] { "-100" }, Labels());
		Engine.Run(2f);
		Assert.Equal("mainScene", Application.loadedLevelName);

		// Back on the map half a minute later: the countdown to the next ten.
		Engine.Run(28f);
		Engine.LoadScene("levels-map");
		Engine.Run(1f);
		Assert.Equal("01:29", Timer());
		Assert.Equal(313.5f, Width());
		Assert.Equal(1400, Lifes());

		Engine.Run(120.1f - (Time.time - spent));
		Assert.Equal(1410, Lifes());
		Assert.Equal("1410/1500", Shown("LifesCount"));
		Assert.Equal(new[] { "+10" }, Labels());
		Assert.Equal("02:00", Timer());
		Engine.Run(1.1f);
		Assert.Empty(Labels());
		NoExceptions();
	}

	[Fact]
	public void TheLastRefillStopsAtTheMaximumAndEndsTheTimer() {
		CurrencyManager.getInstance().setLifes(1495);
		Host.Start();
		OpenLevelMap();
		Assert.Equal(313.5f, Width());
		Engine.Run(120f - Time.time + 0.1f);
		Assert.Equal(1500, Lifes());
		Assert.Equal(new[] { "+5" }, Labels());
		Engine.Run(0.6f);
		Assert.Equal(215, Width());
		Assert.False(LifeCounter.getInstance().getIsElipsedTime());
		Engine.Run(120f);
		Assert.Equal(1500, Lifes());
		NoExceptions();
	}

	[Fact]
	public void LeavingSavesTheTimeAndSchedulesTheNotificationComingBackSettlesTheLivesEarnedAway() {
		OpenLevelMap();
		CurrencyManager.getInstance().SpendLife(100);
		Engine.Run(30.1f);
		long before = (long)new TimeSpan(DateTime.Now.Ticks).TotalMilliseconds;
		Host.Execute("focus false");
		Assert.InRange(Utils.getLastSavedTime(), before, before + 1000);
		Assert.Equal(30, Utils.getLastSavedTimeSeconds());
		Assert.Equal("Native call com.cytarex_plugins.notifications.NotificationSender.sendNotification(com.unity3d.player.UnityPlayer.currentActivity, Rune Guardian, Etherian Crystals restored!, 1200)", Notification());

		// Away for 250 s: with the 30 s counted before, a ten for each whole 120 s, as in play, and
		// the 40 s left over count on towards the next 120 s of play.
		Away(250);
		Host.Execute("focus true");
		Assert.Equal(1420, Lifes());
		Assert.Equal("1420/1500", Shown("LifesCount"));
		Engine.Run(79.9f);
		Assert.Equal(1420, Lifes());
		Engine.Run(0.2f);
		Assert.Equal(1430, Lifes());
		Assert.Equal(new[] { "+10" }, Labels());

		// Away long enough for all of them: full, and the timer ends.
		Host.Execute("focus false");
		Away(3600);
		Host.Execute("focus true");
		Assert.Equal(1500, Lifes());
		Assert.Equal("1500/1500", Shown("LifesCount"));
		Engine.Run(0.6f);
		Assert.Equal(215, Width());
		NoExceptions();
	}

	[Fact]
	public void QuittingWithLivesMissingSchedulesTheNotification() {
		OpenLevelMap();
		CurrencyManager.getInstance().SpendLife(100);
		Host.Quit();
		Assert.EndsWith("Etherian Crystals restored!, 1200)", Notification());
	}

	/// The saved leaving time moved back, as if the player had been away that long.
	static void Away(int seconds) {
		PlayerPrefs.SetString("lifesTimeToString", (Utils.getLastSavedTime() - seconds * 1000L).ToString());
	}
}
