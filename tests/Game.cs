using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// A new game for each test: the engine reset, PlayerPrefs in a file of its own, "splash" loaded
/// through the Player's scene table.
public abstract class GameTest : IDisposable {
	readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

	protected GameTest() {
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
		Host.Start();
	}

	public void Dispose() { File.Delete(prefs); }

	protected static T Live<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
	protected static bool Logged(string line) { return Engine.Log.Any(l => l.Contains(line)); }
	protected static void NoExceptions() { Assert.Empty(Engine.Exceptions); }
	/// Runs frames until the next one runs no fixed step: 50 steps a second against 60 frames leave
	/// every sixth frame without one.
	protected static void ToAFrameWithoutAFixedStep() { while (Time.frameCount % 6 != 0) Engine.Frame(); }
}
