/*
 * Passes a video name unchanged to a native dialog function resolved from the app binary via
 * __Internal.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class VideoShowPlugin
{
	[DllImport("__Internal")]
	private static extern void _ShowDialog (string videoName);

	public static void ShowDialog (string videoName)
	{
			_ShowDialog(videoName);
	}
}
