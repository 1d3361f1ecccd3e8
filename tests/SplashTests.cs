using Soomla.Store;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class SplashTests : GameTest {
	[Fact]
	public void StartInitialisesTheStoreAndGoesToTheMenuAfterTheIntroMovie() {
		Assert.IsType<MyStoreAssets>(SoomlaStore.StoreAssets);
		Assert.Equal("TALRETOR.mp4", Handheld.MoviesPlayed[Handheld.MoviesPlayed.Count - 1]);
		Assert.True(Logged("GROW onStateSyncFailed"));
		Assert.Equal("splash", Application.loadedLevelName);
		Engine.Run(0.3f);
		Assert.Equal("mainMenu", Application.loadedLevelName);
		NoExceptions();
	}

	// A signed-in player's achievements loaded (the platform's callback): the first level's is
	// reported once that level is passed, not before.
	[Fact]
	public void TheFirstLevelAchievementIsReportedOnlyOnceTheFirstLevelIsPassed() {
		Live<Splash>().ProcessLoadedAchievements(new IAchievement[0]);
		Assert.False(Logged("progress on first_level_passed"));
		LevelMarker.markLevelMarkerPassed(0, 0, 1);
		Live<Splash>().ProcessLoadedAchievements(new IAchievement[0]);
		Assert.True(Logged("progress on first_level_passed"));
	}
}
