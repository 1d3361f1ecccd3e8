// Stand-in for the social sign-in plug-in: no one is logged in to any network, a login fails
// (OnLoginFailed fires a frame after the call, as the network's answer would) and a social
// action cannot be posted. A test may raise the other events itself (the fields are public).
using System.Collections.Generic;
using UnityEngine;

namespace Soomla {
	/// <summary>A reward for a social action; never given here, as no action succeeds.</summary>
	public class Reward { }
}

namespace Soomla.Profile {
	/// <summary>A social network; ToString gives its name in lowercase, as the scripts compare it.</summary>
	public sealed class Provider {
		public static readonly Provider FACEBOOK = new Provider("facebook");
		public static readonly Provider TWITTER = new Provider("twitter");
		readonly string name;
		Provider(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public enum SocialActionType { UPDATE_STORY }

	public static class SoomlaProfile {
		// Nothing to set up: no network account is signed in.
		public static void Initialize() { }

		public static bool IsLoggedIn(Provider provider) { return false; }

		public static void Login(Provider provider, string payload = "", Reward reward = null) {
			Debug.Log("Profile: login to " + provider + " failed (not signed in)");
			Engine.Later(() => { if (ProfileEvents.OnLoginFailed != null) ProfileEvents.OnLoginFailed(provider, "Login to " + provider + " is not available", false, payload); });
		}

		public static void UpdateStory(Provider provider, string message, string name, string caption, string description, string link, string pictureUrl, string payload = "", Reward reward = null) {
			Debug.Log("Profile: story to " + provider + " not posted (not logged in): " + message);
		}
	}

	/// <summary>The sign-in events; answers come a frame after the call.</summary>
	public class ProfileEvents {
		/// <summary>Arguments: the user profile as JSON, whether the login was automatic, the payload.</summary>
		public static System.Action<string, bool, string> OnLoginFinished;
		public static System.Action<Provider, bool, string> OnLoginCancelled;
		/// <summary>Arguments: provider, message, whether the login was automatic, the payload.</summary>
		public static System.Action<Provider, string, bool, string> OnLoginFailed;
		public static System.Action<Provider, SocialActionType, string> OnSocialActionFinished;
	}
}
