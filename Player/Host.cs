// The host example: does the engine's part and no more. It loads "splash", runs frames, and
// takes one command a line (see README.md): call, click, swipe, drag, key, focus, wait, texts, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host {
	/// A new game: the engine reset, the scene table in place, "splash" loaded and its first frame run.
	public static void Start() {
		Engine.Reset();
		Engine.SceneLoader = Scenes.Build;
		Engine.LoadScene("splash");
		Engine.Frame();
	}

	public static void Main(string[] args) {
		Start();
		string line;
		while ((line = Console.ReadLine()) != null && !Engine.QuitRequested) {
			try {
				if (!Execute(line)) break;
			} catch (Exception e) {
				Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
			}
		}
		Quit();
	}

	/// The app loses focus, then quits, as on a phone.
	public static void Quit() {
		Engine.Broadcast("OnApplicationFocus", false);
		Engine.Broadcast("OnApplicationQuit");
	}

	/// Runs one command; false for quit.
	public static bool Execute(string line) {
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		string[] rest = words.Skip(1).ToArray();
		switch (words[0]) {
			case "quit": return false;
			case "wait": Engine.Run(Number(rest[0])); break;
			case "texts": foreach (string t in Texts()) Console.WriteLine(t); break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest[0])); Engine.Frame(); break;
			case "focus": Engine.Broadcast("OnApplicationFocus", bool.Parse(rest[0])); Engine.Frame(); break;
			case "click": Click(rest[0]); break;
			case "swipe": Swipe(rest[0]); break;
			case "drag": Drag(new Vector2(Number(rest[0]), Number(rest[1])), new Vector2(Number(rest[2]), Number(rest[3]))); break;
			case "call": Call(rest[0], rest.Skip(1).ToArray()); Engine.Frame(); break;
			default: Console.WriteLine("unknown command: " + words[0]); break;
		}
		return true;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// The texts a player sees: active, not clear, and under no zero scale or transparent CanvasGroup.
	public static string[] Texts() {
		return UnityEngine.Object.FindObjectsOfType(typeof(Text)).Cast<Text>().Where(t => t.text.Length > 0 && Shown(t))
			.Select(t => t.name + ": " + t.text).ToArray();
	}

	static bool Shown(Text text) {
		if (text.color.a <= 0) return false;
		for (Transform t = text.transform; t != null; t = t.parent)
			if (t.localScale.x == 0 || t.localScale.y == 0 || t.gameObject.GetComponents<CanvasGroup>().Any(g => g.alpha <= 0)) return false;
		return true;
	}

	/// What a tap on the object at that path does: presses its Button, flips its Toggle, or else
	/// taps it, the ray casts answering with it; then runs a frame.
	public static void Click(string path) {
		GameObject go = GameObject.Find(path);
		if (go == null) { Console.WriteLine("no object " + path); return; }
		Button button = go.GetComponents<Button>().FirstOrDefault();
		Toggle toggle = go.GetComponents<Toggle>().FirstOrDefault();
		if (button != null) button.Press();
		else if (toggle != null) { if (toggle.IsInteractable()) toggle.isOn = !toggle.isOn; }
		else Tap(go);
		Engine.Frame();
	}

	/// A finger (and the mouse) down and up at the centre of the screen, each in a frame of its own.
	static void Tap(GameObject go) {
		Vector2 at = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Engine.Tapped = go;
		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended }) {
			Input.AddTouch(at, Vector2.zero, phase);
			Input.SetMouse(at, phase == TouchPhase.Began, phase == TouchPhase.Began, phase == TouchPhase.Ended);
			Engine.Frame();
		}
		Input.SetMouse(at, false, false, false);
		Engine.Tapped = null;
	}

	/// A finger (and the mouse) from the centre of the screen, 200 pixels in the direction.
	public static void Swipe(string direction) { Swipe(direction, new Vector2(Screen.width / 2f, Screen.height / 2f)); }

	/// The same from the given point of the screen.
	public static void Swipe(string direction, Vector2 from) {
		Vector2 d = direction == "up" ? new Vector2(0, 200) : direction == "down" ? new Vector2(0, -200)
			: direction == "left" ? new Vector2(-200, 0) : new Vector2(200, 0);
		Drag(from, from + d);
	}

	public static void Drag(Vector2 from, Vector2 to) {
		Input.AddTouch(from, Vector2.zero, TouchPhase.Began);
		Input.SetMouse(from, true, true, false);
		Engine.Frame();
		Input.AddTouch(to, to - from, TouchPhase.Moved);
		Input.SetMouse(to, false, true, false);
		Engine.Frame();
		Input.AddTouch(to, Vector2.zero, TouchPhase.Ended);
		Input.SetMouse(to, false, false, true);
		Engine.Frame();
		Input.SetMouse(to, false, false, false);
	}

	/// Calls a public method of the live component of that type (or a static one); arguments are
	/// numbers, strings, or names of objects.
	public static object Call(string target, params string[] args) {
		int dot = target.LastIndexOf('.');
		Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(target.Substring(0, dot))).First(t => t != null);
		MethodInfo m = type.GetMethods().First(x => x.Name == target.Substring(dot + 1) && x.GetParameters().Length == args.Length);
		object self = m.IsStatic ? null : UnityEngine.Object.FindObjectOfType(type);
		if (!m.IsStatic && self == null) throw new InvalidOperationException("no live " + type.Name);
		object[] values = m.GetParameters().Select((p, i) => Argument(p.ParameterType, args[i])).ToArray();
		return m.Invoke(self, values);
	}

	static object Argument(Type type, string s) {
		if (type == typeof(string)) return s;
		if (type == typeof(bool)) return bool.Parse(s);
		if (type.IsEnum) return Enum.Parse(type, s);
		if (type.IsPrimitive) return Convert.ChangeType(Number(s), type, CultureInfo.InvariantCulture);
		GameObject go = GameObject.Find(s);
		if (type == typeof(GameObject)) return go;
		if (typeof(BaseEventData).IsAssignableFrom(type)) {
			var e = new PointerEventData(EventSystem.current);
			e.pointerPress = go;
			e.position = e.pressPosition = go == null ? Vector2.zero : (Vector2)go.transform.position;
			return e;
		}
		if (typeof(Component).IsAssignableFrom(type)) return go == null ? null : go.GetComponent(type);
		return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
	}
}
