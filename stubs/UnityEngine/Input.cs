// Stand-in for the game engine's Input: touches, mouse and keys that the host sets for the next
// frame (Engine.Frame clears this frame's presses at its end).
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, Escape, Space, Return, Menu }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public struct Touch {
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		static List<Touch> touchList = new List<Touch>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static bool mouseDown, mouseUp, mouseHeld;

		public static bool multiTouchEnabled;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.Portrait;
		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return touchList.Count; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }

		/// Host side: one touch of the next frame.
		public static void AddTouch(Vector2 position, Vector2 delta, TouchPhase phase) {
			touchList.Add(new Touch { position = position, deltaPosition = delta, phase = phase });
		}
		/// Host side: the mouse for the next frame (down: pressed this frame, up: released this frame).
		public static void SetMouse(Vector2 position, bool down, bool held, bool up) {
			mousePosition = position;
			mouseDown = down; mouseHeld = held; mouseUp = up;
		}
		/// Host side: a key pressed in the next frame.
		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		internal static void Clear() {
			touchList.Clear();
			keysDown.Clear();
			mouseDown = mouseUp = false;
		}
	}
}
