// Stand-in for the engine's social platform API (achievements, sign-in): the local user is not
// signed in, so sign-in fails, no achievements load and progress is not reported.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		void Authenticate(Action<bool> callback);
	}

	/// <summary>An achievement; none is ever loaded here.</summary>
	public interface IAchievement { }
}

namespace UnityEngine {
	public static class Social {
		class LocalUser : ILocalUser {
			public void Authenticate(Action<bool> callback) {
				Debug.Log("Social: not signed in");
				callback(false);
			}
		}

		static readonly ILocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }

		public static void LoadAchievements(Action<IAchievement[]> callback) { callback(new IAchievement[0]); }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Debug.Log("Social: progress on " + achievementID + " not reported (not signed in)");
			callback(false);
		}
	}
}
