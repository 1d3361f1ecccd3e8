// Stand-in for the native popup plug-in: a dialog is logged and stays open, with its callbacks,
// until the host or a test presses one of its buttons with PressButton.
using System;
using UnityEngine;

namespace TheNextFlow.UnityPlugins {
	public static class AndroidNativePopups {
		static Action[] callbacks;

		/// <summary>Title of the open dialog; null when none is open.</summary>
		public static string OpenDialogTitle { get; private set; }
		/// <summary>Button labels of the open dialog, in the order given (positive, negative, neutral).</summary>
		public static string[] OpenDialogButtons { get; private set; }

		public static void OpenAlertDialog(string title, string message, string positive, string negative, string neutral,
				Action onPositive, Action onNegative, Action onNeutral) {
			Debug.Log("Popup \"" + title + "\": " + message + " [0: " + positive + "] [1: " + negative + "] [2: " + neutral + "]");
			OpenDialogTitle = title;
			OpenDialogButtons = new[] { positive, negative, neutral };
			callbacks = new[] { onPositive, onNegative, onNeutral };
		}

		/// <summary>Presses button n (0 positive, 1 negative, 2 neutral) of the open dialog: the
		/// dialog closes and the button's callback runs. False when no dialog is open or n is out
		/// of range.</summary>
		public static bool PressButton(int n) {
			if (OpenDialogTitle == null || n < 0 || n >= callbacks.Length) {
				Debug.Log("Popup: no button " + n + " to press");
				return false;
			}
			var callback = callbacks[n];
			Debug.Log("Popup \"" + OpenDialogTitle + "\": pressed " + OpenDialogButtons[n]);
			OpenDialogTitle = null;
			OpenDialogButtons = null;
			callbacks = null;
			if (callback != null) callback();
			return true;
		}
	}
}
