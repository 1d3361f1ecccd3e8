// Stand-in for the ad plug-in's script on "SponsorPayPluginPrefab": no ad is available, so each
// request is answered on the next frame with the caller's no-ad callback, sent as a message to
// the caller (VideoFail for a video, InterstitialCallback for an interstitial).
using System.Collections.Generic;
using UnityEngine;

public class SponsorPayScript : MonoBehaviour {
	readonly List<KeyValuePair<MonoBehaviour, string>> pending = new List<KeyValuePair<MonoBehaviour, string>>();

	public void RequestVideo(MonoBehaviour caller) { Answer(caller, "VideoFail", "video"); }

	public void RequestInterstitial(MonoBehaviour caller) { Answer(caller, "InterstitialCallback", "interstitial"); }

	void Answer(MonoBehaviour caller, string callback, string kind) {
		Debug.Log("Ads: no " + kind + " available");
		pending.Add(new KeyValuePair<MonoBehaviour, string>(caller, callback));
	}

	public void Update() {
		var answers = pending.ToArray();
		pending.Clear();
		foreach (var answer in answers) if (answer.Key != null) answer.Key.SendMessage(answer.Value);
	}
}
