// Stand-in for the attribution-tracking plug-in: each event is logged with Debug.Log, nothing is sent.
using UnityEngine;

public static class Kochava {
	public static void FireEvent(string eventName, string eventData) { Debug.Log("Tracking event: " + eventName + " " + eventData); }
}
