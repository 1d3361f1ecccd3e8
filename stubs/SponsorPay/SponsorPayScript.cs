// Stand-in for the ad plug-in's script on "SponsorPayPluginPrefab": no ad is available, so each
// request is answered in the next frame with the caller's no-ad callback, sent as a message to
// the caller (VideoFail for a video, InterstitialCallback for an interstitial).
using UnityEngine;

public class SponsorPayScript : MonoBehaviour {
	public void RequestVideo(MonoBehaviour caller) { Answer(caller, "VideoFail", "video"); }

	public void RequestInterstitial(MonoBehaviour caller) { Answer(caller, "InterstitialCallback", "interstitial"); }

	void Answer(MonoBehaviour caller, string callback, string kind) {
		Debug.Log("Ads: no " + kind + " available");
		// A caller destroyed meanwhile gets nothing.
		Engine.Later(() => { if (caller != null) caller.SendMessage(callback); });
	}
}
