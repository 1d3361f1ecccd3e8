// Stand-in for the ad plug-in's script on "SponsorPayPluginPrefab": no ad is available, so each
// request is answered in the next frame with the caller's no-ad callback, sent as a message to
// the caller (VideoFail for a video, InterstitialCallback for an interstitial).
using System.Collections.Generic;
using UnityEngine;

public class SponsorPayScript : MonoBehaviour {
	readonly List<(int frame, MonoBehaviour caller, string callback)> pending = new List<(int, MonoBehaviour, string)>();

	public void RequestVideo(MonoBehaviour caller) { Answer(caller, "VideoFail", "video"); }

	public void RequestInterstitial(MonoBehaviour caller) { Answer(caller, "InterstitialCallback", "interstitial"); }

	void Answer(MonoBehaviour caller, string callback, string kind) {
		Debug.Log("Ads: no " + kind + " available");
		pending.Add((Time.frameCount, caller, callback));
	}

	/// <summary>Answers the requests made in earlier frames; a caller destroyed meanwhile gets nothing.</summary>
	public void Update() {
		var due = pending.FindAll(p => p.frame < Time.frameCount);
		pending.RemoveAll(p => p.frame < Time.frameCount);
		foreach (var p in due) if (p.caller != null) p.caller.SendMessage(p.callback);
	}
}
