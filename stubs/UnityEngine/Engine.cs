// Stand-in for the game engine's player loop and services (Time, Input, Application,
// PlayerPrefs, Resources, Debug, coroutine yields). The host (Player/, tests) builds scenes
// through Engine.SceneLoader and advances simulated time frame by frame with Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// The loop a host drives: scene loading, frames, lifecycle calls by method name.
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<float, Object>> pendingDestroy = new List<KeyValuePair<float, Object>>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();
		static List<KeyValuePair<float, Action>> timed = new List<KeyValuePair<float, Action>>();
		static List<MonoBehaviour> sceneBuild;
		static string pendingLevel;
		static float fixedTime;

		/// Builds the named scene (the host's scene table); returns false for a scene it doesn't hold.
		public static Func<string, bool> SceneLoader;
		/// Lengths of the serialized arrays that a scene fills, by "Type.field".
		public static Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();
		/// Every line Debug.Log printed, and every exception a script threw in a lifecycle call.
		public static List<string> Log = new List<string>();
		public static List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested;
		/// The object the host taps: while it is set, ray casts answer with it, as a hit test would.
		public static GameObject Tapped;
		public static string ResourcesPath = Environment.GetEnvironmentVariable("GAME_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

		/// Back to a new process: no objects, time 0, PlayerPrefs read again from their file.
		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) g.DestroyNow();
			objects.Clear(); pendingDestroy.Clear(); coroutines.Clear(); answers.Clear(); timed.Clear();
			Log.Clear(); Exceptions.Clear(); Resources.cache.Clear(); ArrayLengths.Clear();
			pendingLevel = null; QuitRequested = false; Tapped = null; fixedTime = 0;
			Time.time = 0; Time.frameCount = 0;
			Application.loadedLevelName = null;
			Input.Clear();
			PlayerPrefs.Reload();
		}

		/// Destroys the scene (not the objects kept with DontDestroyOnLoad) and builds the named one.
		public static void LoadScene(string name) {
			foreach (GameObject g in objects.ToArray())
				if (g && g.transform.parent == null && !g.keepOnLoad) g.DestroyNow();
			Application.loadedLevelName = name;
			sceneBuild = new List<MonoBehaviour>();
			try {
				// A level name the host's table lacks is only logged, and the old scene's objects
				// are already destroyed, so just the kept objects remain; the engine would log an
				// error and keep the current scene.
				if (SceneLoader == null || !SceneLoader(name)) Debug.Log("Scene '" + name + "' is not in the host's scene table");
			} finally {
				List<MonoBehaviour> built = sceneBuild;
				sceneBuild = null;
				for (int i = 0; i < built.Count; i++) FillFields(built[i], built);
				foreach (MonoBehaviour b in built) if (b && b.gameObject.activeInHierarchy) Awake(b);
			}
		}

		/// A blank placeholder object of the scene, answering every lookup as design.md says.
		public static GameObject Placeholder(string name) { return new GameObject(name, true, false); }
		internal static GameObject Asset(string name) { return new GameObject(name, true, true); }

		/// <summary>
		/// In the engine an unassigned reference field stays null. Here each public serialized
		/// Object field still null before Awake gets a blank placeholder named after the field. An
		/// empty Object array gets the length ArrayLengths holds for "Type.field", filled with
		/// placeholders named field plus index.
		/// </summary>
		static void FillFields(MonoBehaviour b, List<MonoBehaviour> built) {
			for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string) && f.GetValue(b) == null) f.SetValue(b, "");
					if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType())) {
						var arr = (System.Array)f.GetValue(b);
						if (arr != null && arr.Length > 0) continue;
						int n;
						ArrayLengths.TryGetValue(b.GetType().Name + "." + f.Name, out n);
						arr = System.Array.CreateInstance(ft.GetElementType(), n);
						for (int i = 0; i < n; i++) arr.SetValue(PlaceholderOf(ft.GetElementType(), f.Name + i, built), i);
						f.SetValue(b, arr);
					} else if (typeof(Object).IsAssignableFrom(ft) && (Object)f.GetValue(b) == null) {
						f.SetValue(b, PlaceholderOf(ft, f.Name, built));
					}
				}
		}

		static Object PlaceholderOf(Type type, string name, List<MonoBehaviour> built) {
			if (type == typeof(Object) || type == typeof(GameObject)) return Placeholder(name);
			if (typeof(Component).IsAssignableFrom(type)) {
				if (type == typeof(Component)) return Placeholder(name).transform;
				if (type.IsAbstract || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
				sceneBuild = built;
				try { return Placeholder(name).AddComponent(type); } finally { sceneBuild = null; }
			}
			if (type.IsAbstract) return null;
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		internal static void Added(Component c) {
			var b = c as MonoBehaviour;
			if (b == null || c.gameObject.isAsset) return;
			if (sceneBuild != null) sceneBuild.Add(b);
			else if (c.gameObject.activeInHierarchy) Awake(b);
		}

		internal static void Removed(Component c) {
			var b = c as MonoBehaviour;
			if (b != null && b.awoken) {
				if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
				Call(b, "OnDestroy");
			}
		}

		static void Awake(MonoBehaviour b) {
			if (b.awoken) return;
			b.awoken = true;
			Call(b, "Awake");
			if (b && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void ActiveChanged(GameObject go, bool nowActive) {
			if (go.isAsset) return;
			foreach (Component c in go.components.ToArray()) {
				var b = c as MonoBehaviour;
				if (b == null || !b) continue;
				if (nowActive) {
					if (!b.awoken) Awake(b); else if (b.enabled) Call(b, "OnEnable");
				} else if (b.awoken && b.enabled) {
					Call(b, "OnDisable");
					foreach (Coroutine co in coroutines) if (co.owner == b) co.done = true;
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, nowActive);
		}

		/// Clones a GameObject with its children and components; references inside the copy point to the copy.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			var map = new Dictionary<Object, Object>();
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = CloneTree(source, null, map);
			foreach (var pair in map) {
				if (pair.Key is Transform || pair.Key is GameObject) continue;
				for (Type t = pair.Key.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (t == typeof(MonoBehaviour)) continue;
						f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
					}
				if (pair.Key is Behaviour) ((Behaviour)pair.Value).enabled = ((Behaviour)pair.Key).enabled;
			}
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy) ActiveChanged(copy, true);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name, source.placeholder, false);
			copy.activeSelfValue = source.activeSelfValue;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			Transform st = source.transform, ct = copy.transform;
			if (parent != null) ct.SetParent(parent, false);
			ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
			ct.sizeDelta = st.sizeDelta; ct.pivot = st.pivot;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.attach(copy);
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, ct, map);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			Object mapped;
			if (!ReferenceEquals(o, null) && map.TryGetValue(o, out mapped)) return mapped;
			var arr = value as Object[];
			if (arr != null) {
				var copy = (Object[])arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy[i] = (Object)Remap(copy[i], map);
				return copy;
			}
			return value;
		}

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, int argc) {
			string key = type.FullName + ":" + name + ":" + argc;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			return methods[key] = m;
		}

		static Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static Type FindType(string name) {
			Type t;
			if (!types.TryGetValue(name, out t))
				types[name] = t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
					?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
						.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
			return t;
		}

		/// Calls a lifecycle or message method by name; an exception is logged, as the engine does, and kept.
		internal static object Call(MonoBehaviour b, string name, params object[] args) {
			MethodInfo m = FindMethod(b.GetType(), name, args.Length);
			if (m == null) return null;
			try {
				object r = m.Invoke(b, args);
				if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r);
				return r;
			} catch (TargetInvocationException e) {
				Exceptions.Add(e.InnerException);
				Debug.Log("Exception in " + b.GetType().Name + "." + name + ": " + e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co) {
			try {
				if (!co.routine.MoveNext()) { co.done = true; return; }
			} catch (Exception e) {
				co.done = true;
				Exceptions.Add(e);
				Debug.Log("Exception in coroutine of " + co.owner.GetType().Name + ": " + e);
				return;
			}
			object y = co.routine.Current;
			if (y is IEnumerator) y = StartCoroutine(co.owner, (IEnumerator)y);
			co.waiting = y;
			if (y is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
		}

		static void Resume(Func<Coroutine, bool> ready) {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (ready(co)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static IEnumerable<MonoBehaviour> Live() {
			return objects.ToArray().Where(g => g && g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>();
		}

		static void Each(string method) {
			foreach (MonoBehaviour b in Live())
				if (b && b.awoken && b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, method);
		}

		/// Runs one frame of 1/60 s: fixed steps, Start, Update, invokes, coroutines, LateUpdate, then
		/// the end of the frame (destroys, a requested scene load, this frame's input cleared).
		public static void Frame() {
			// Each frame advances exactly 1/60 s of simulated time however long it really takes,
			// while the engine's deltaTime follows the real frame time.
			Time.deltaTime = 1f / 60f;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-6f) {
				fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime; // as the engine answers inside FixedUpdate
				Each("FixedUpdate");
				Resume(co => co.waiting is WaitForFixedUpdate);
			}
			Time.deltaTime = 1f / 60f;
			foreach (MonoBehaviour b in Live())
				if (b && b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy) { b.started = true; Call(b, "Start"); }
			Each("Update");
			foreach (var a in answers.ToArray())
				if (a.Key < Time.frameCount) { answers.Remove(a); a.Value(); }
			foreach (var t in timed.ToArray())
				if (t.Key <= Time.time + 1e-6f) { timed.Remove(t); t.Value(); }
			Resume(co => co.waiting == null || co.waiting is WaitForSeconds && co.resumeAt <= Time.time + 1e-6f || co.waiting is Coroutine && ((Coroutine)co.waiting).done);
			Each("LateUpdate");
			Resume(co => co.waiting is WaitForEndOfFrame);
			foreach (var d in pendingDestroy.ToArray())
				if (d.Key <= Time.time + 1e-6f) { pendingDestroy.Remove(d); if (d.Value) d.Value.DestroyNow(); }
			Input.Clear();
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		/// Runs the frames of the given simulated time.
		public static void Run(float seconds) {
			int frames = (int)Math.Round(seconds * 60f);
			for (int i = 0; i < frames; i++) Frame();
		}

		internal static void RequestLevel(string name) { pendingLevel = name; }

		/// An outside service's answer to a call, delivered in the next frame, as such services answer later.
		internal static void Later(Action answer) { answers.Add(new KeyValuePair<int, Action>(Time.frameCount, answer)); }

		/// Runs the action in the first frame at or after the given engine time (an Invoke, an animation's end event).
		internal static void At(float time, Action action) { timed.Add(new KeyValuePair<float, Action>(time, action)); }

		/// Tells every script that the application gained or lost focus, or is quitting.
		public static void Broadcast(string method, params object[] args) {
			foreach (MonoBehaviour b in Live()) if (b && b.awoken) Call(b, method, args);
		}
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForFixedUpdate : YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; internal set; }
	}

	public static class Screen {
		/// <summary>
		/// A fixed 1024 by 768 screen, where the engine reports the real display size; the camera
		/// stub's projections use these values.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
	}

	public static class Debug {
		public static void Log(object message) {
			string line = message == null ? "Null" : message.ToString();
			Engine.Log.Add(line);
			Console.WriteLine(line);
		}
	}

	public static class Application {
		public static int targetFrameRate;
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		/// <summary>
		/// Only logs and sets QuitRequested: frames keep running while the host calls Frame,
		/// whereas a built player would close.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
		/// <summary>
		/// Nothing is opened; the URL is only logged.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	/// Saved to the file that the PLAYERPREFS_PATH environment variable names (playerprefs.txt by default).
	public static class PlayerPrefs {
		/// <summary>
		/// Read from the file on first use and written only by Save. The engine also writes them
		/// when the application quits; here unsaved values are dropped at Reset, which rereads the
		/// file.
		/// </summary>
		static Dictionary<string, object> values;
		static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt"; } }

		static Dictionary<string, object> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath)) {
						// Each line is a kind letter (i, f or s), the escaped key and the escaped
						// value, tab-separated, in place of the engine's platform store.
						string[] p = line.Split(new[] { '\t' }, 3);
						if (p.Length < 3) continue;
						string v = Uri.UnescapeDataString(p[2]);
						values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
					}
				return values;
			}
		}
		internal static void Reload() { values = null; }
		public static void Save() {
			File.WriteAllLines(FilePath, Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
				+ Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture))));
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}

	/// Finds path.<ext> under the Resources folder and returns a blank object of the type the
	/// extension names; no file, null.
	public static class Resources {
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> kinds = new Dictionary<string, Type> {
			{ ".prefab", typeof(GameObject) }, { ".mat", typeof(Material) }, { ".png", typeof(Texture2D) },
			{ ".controller", typeof(RuntimeAnimatorController) }, { ".anim", typeof(AnimationClip) },
			{ ".wav", typeof(AudioClip) }, { ".ttf", typeof(Font) },
		};

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		/// <summary>
		/// Gives a blank object of the kind the file's extension names, with none of the file's
		/// content; a png gives a 2 by 2 empty texture. The asked type only turns a png into a
		/// Sprite. Any other kind comes back even when it doesn't match, where the engine answers
		/// null.
		/// </summary>
		public static Object Load(string path, Type type) {
			string dir = Path.Combine(Engine.ResourcesPath, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => kinds.ContainsKey(Path.GetExtension(f)));
			return file == null ? null : FromFile(file, path, type);
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type) {
			string dir = Path.Combine(Engine.ResourcesPath, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).Where(f => kinds.ContainsKey(Path.GetExtension(f))).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => FromFile(f, Path.Combine(path, Path.GetFileNameWithoutExtension(f)), type)).Where(o => type.IsInstanceOfType(o)).ToArray();
		}

		static Object FromFile(string file, string path, Type type) {
			Type kind = kinds[Path.GetExtension(file)];
			if (kind == typeof(Texture2D) && type == typeof(Sprite)) kind = typeof(Sprite);
			string key = path + "|" + kind.Name;
			Object o;
			if (cache.TryGetValue(key, out o) && o) return o;
			o = kind == typeof(GameObject) ? Engine.Asset(Path.GetFileName(path)) : (Object)Activator.CreateInstance(kind, true);
			o.name = Path.GetFileName(path);
			return cache[key] = o;
		}
	}
}
