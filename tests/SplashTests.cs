using Soomla.Store;
using UnityEngine;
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
}
