// Stand-in for the game engine's object model: Object (destroyed equals null), GameObject,
// Component, Behaviour, MonoBehaviour and Transform (every transform is a RectTransform), with
// the placeholder rules of ../shared/design.md for scene content that isn't in the repository.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }
		/// <summary>
		/// RuntimeHelpers.GetHashCode is not guaranteed to be unique, so two live objects can share
		/// an ID here, unlike Unity, where each object's instance ID is distinct.
		/// </summary>
		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return GetInstanceID(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.pendingDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }
		internal virtual void DestroyNow() { destroyed = true; }
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			// This marks the root of the object's hierarchy, so passing a child keeps the whole
			// tree; Unity's DontDestroyOnLoad works only for root objects and does not promote a
			// child's root.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}
		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type) {
			return Engine.objects.Where(g => g && g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool activeSelfValue = true, keepOnLoad, isAsset, placeholder;
		public string tag = "Untagged";
		public int layer;
		public bool isStatic;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false, false) { }
		public GameObject(string name, params Type[] types) : this(name) { foreach (Type t in types) AddComponent(t); }
		internal GameObject(string name, bool placeholder, bool isAsset) {
			this.name = name;
			this.placeholder = placeholder;
			this.isAsset = isAsset;
			transform = new RectTransform();
			transform.attach(this);
			components.Add(transform);
			if (!isAsset) Engine.objects.Add(this);
		}

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) {
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }

		public Component AddComponent(Type type) {
			if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.attach(this);
			components.Add(c);
			Engine.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { Type t = Engine.FindType(className); return t == null ? null : AddComponent(t); }

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			// On a placeholder object, a missing concrete component type is added and returned
			// instead of null, so placeholder lookups never come back empty for such types; Unity
			// returns null when the component is absent.
			if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(type);
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { Type t = Engine.FindType(type); return t == null ? null : GetComponent(t); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		/// <summary>
		/// The options argument is ignored, so a missing receiver is only logged with Debug.Log
		/// even for RequireReceiver, and is still logged for DontRequireReceiver; Unity logs an
		/// error for RequireReceiver and stays silent for DontRequireReceiver.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach (Component c in components.ToArray()) {
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName, value == null ? 0 : 1);
				// When no argument is given, a one-parameter method also counts as a receiver and
				// is invoked with null.
				if (m == null && value == null) m = Engine.FindMethod(c.GetType(), methodName, 1);
				if (m == null) continue;
				received = true;
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			if (!received) Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
		}

		public static GameObject Find(string name) {
			if (name == null) return null;
			if (name.Contains("/")) {
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in Engine.objects.ToArray())
					if (root && root.transform.parent == null && root.name == parts[0] && root.activeInHierarchy) {
						Transform t = root.transform.Find(parts[1], false);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return Engine.objects.FirstOrDefault(g => g && g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.objects.FirstOrDefault(g => g && g.tag == tag && g.activeInHierarchy); }

		internal override void DestroyNow() {
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
			destroyed = true;
			transform.destroyed = true;
			if (transform.parent != null) transform.parent.children.Remove(transform);
			Engine.objects.Remove(this);
		}
	}

	public class Component : Object {
		GameObject owner;
		internal void attach(GameObject go) { owner = go; }
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public Renderer renderer { get { return owner.renderer; } }
		public bool active { get { return owner.active; } set { owner.active = value; } }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		internal override void DestroyNow() {
			if (destroyed) return;
			if (this is Transform) { owner.DestroyNow(); return; }
			Engine.Removed(this);
			destroyed = true;
			owner.components.Remove(this);
		}
	}

	public class Behaviour : Component {
		bool enabledValue = true;
		public bool enabled {
			get { return enabledValue; }
			set {
				if (enabledValue == value) return;
				enabledValue = value;
				if (this is MonoBehaviour && gameObject.activeInHierarchy) Engine.Call((MonoBehaviour)this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
	}

	public class Coroutine : YieldInstruction {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object waiting;
		internal float resumeAt;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName, 0).Invoke(this, null)); }
		public void StopAllCoroutines() { foreach (Coroutine c in Engine.coroutines) if (c.owner == this) c.done = true; }
		public void Invoke(string methodName, float time) { Engine.At(Time.time + time, () => { if (this && gameObject.activeInHierarchy) Engine.Call(this, methodName); }); }
	}

	public class Transform : Component, IEnumerable {
		internal List<Transform> children = new List<Transform>();
		Transform parentValue;
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) {
				rotation = rot;
				position = pos;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScaleValue = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}
		static float Div(float a, float b) { return Math.Abs(b) < 1e-9f ? a : a / b; }

		public Transform root { get { return parentValue == null ? this : parentValue.root; } }
		public int childCount { get { return children.Count; } }
		/// On a placeholder, the missing children up to index are created as placeholders, as Find does.
		public Transform GetChild(int index) {
			// A negative index, or an index past the end on an object that is not a placeholder,
			// lets the List indexer throw ArgumentOutOfRangeException, not the exception type
			// Unity throws for a child out of bounds.
			while (index >= children.Count && index >= 0 && gameObject.placeholder)
				new GameObject("Child" + children.Count, true, gameObject.isAsset).transform.SetParent(this, false);
			return children[index];
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public Transform Find(string path) { return Find(path, true); }
		/// GameObject.Find looks a path up without making placeholder children.
		internal Transform Find(string path, bool makePlaceholders) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform next = t.children.FirstOrDefault(c => c.name == part);
				if (next == null) {
					if (!t.gameObject.placeholder || !makePlaceholders) return null;
					next = new GameObject(part, true, t.gameObject.isAsset).transform;
					next.SetParent(t, false);
				}
				t = next;
			}
			return t;
		}

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value.Normalized(); } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
		public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 local = Matrix4x4.TRS(localPositionValue, localRotationValue, localScaleValue);
				return parentValue == null ? local : parentValue.localToWorldMatrix * local;
			}
		}
		public Vector3 position {
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}
		public void Translate(Vector3 v) { position = position + rotation * v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 euler) { localRotation = localRotationValue * Quaternion.Euler(euler); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotationValue * Quaternion.AngleAxis(angle, axis); }
		public void Rotate(Vector3 euler, Space space) {
			if (space == Space.Self) Rotate(euler); else rotation = Quaternion.Euler(euler) * rotation;
		}
		public void Rotate(Vector3 axis, float angle, Space space) {
			if (space == Space.Self) Rotate(axis, angle); else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		// RectTransform's part: no layout is done, the values are kept.
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
	}

	public class RectTransform : Transform { }

	public enum Space { World, Self }

	/// <summary>
	/// The constructor discards the type and nothing here reads the attribute, so AddComponent does
	/// not add the required components; Unity adds them along with the component that carries the
	/// attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
}
