/*
 * Forwards two static calls to native functions resolved from the app binary via __Internal: one
 * enables local notifications and the other clears all notifications.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class UnityIOSNotificationEnabler
{
	[DllImport("__Internal")]
	private static extern void _EnableLocalNotificationIOS8();

	[DllImport("__Internal")]
	private static extern void _ClearAllNotification();

	public static void RegisterNotificationService ()
	{
		_EnableLocalNotificationIOS8 ();
	}

	public static void ClearAllNotification ()
	{
		_ClearAllNotification ();
	}
}
