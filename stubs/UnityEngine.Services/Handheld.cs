// Stand-in for the engine's handheld-device movie player: a movie is logged and recorded, and
// ends at once (nothing is shown).
using System.Collections.Generic;

namespace UnityEngine {
	public enum FullScreenMovieControlMode { Hidden }

	public enum FullScreenMovieScalingMode { AspectFill }

	public static class Handheld {
		/// <summary>The paths of the movies asked for, in order, so a test can see them.</summary>
		public static readonly List<string> MoviesPlayed = new List<string>();

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) {
			Debug.Log("Handheld: play movie " + path);
			MoviesPlayed.Add(path);
			return true;
		}
	}
}
