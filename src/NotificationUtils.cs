/*
 * Drives an Android Java notification plugin through Unity's JNI bridge, posting each plugin call
 * to the current activity's UI thread. The scheduling method calls init again before
 * sendNotification, so it works without a prior Init call.
 */
using UnityEngine;

public class NotificationUtils
{
	public static void Init ()
	{
		AndroidJavaObject currentActivity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")
				.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass plugin =  new AndroidJavaClass("com.cytarex_plugins.notifications.NotificationSender");
			// runOnUiThread hands the lambda to the Android UI thread, so Init may return before
			// the plugin's init has run.
			currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(()=>{
				plugin.CallStatic("init",currentActivity);
			}));
	}

	public static void setPushNotificationToShow (string name, string description, int seconds)
	{
			AndroidJavaObject currentActivity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")
				.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass plugin =  new AndroidJavaClass("com.cytarex_plugins.notifications.NotificationSender");
			currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(()=>{
				plugin.CallStatic("init",currentActivity);
				// The seconds value is passed through unchanged, and the plugin decides how to
				// interpret it.
				plugin.CallStatic("sendNotification",currentActivity, name, description, seconds);
		}));
	}
}
