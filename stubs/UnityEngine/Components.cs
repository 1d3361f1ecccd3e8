// Stand-in for the game engine's built-in components and assets: renderers, meshes, materials,
// textures with real pixels, cameras, lights, animators (and the end event of a state whose clip
// the scene table describes) and audio keep their state; nothing is drawn or played, and ray casts
// find only the object the host taps (there are no colliders).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Material : Object {
		public Color color = Color.white;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material() { }
		public Material(Material source) {
			color = source.color; floats = new Dictionary<string, float>(source.floats);
			textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets); textureScales = new Dictionary<string, Vector2>(source.textureScales);
		}
		public void SetFloat(string property, float value) { floats[property] = value; }
		public float GetFloat(string property) { float v; return floats.TryGetValue(property, out v) ? v : 0f; }
		/// "_Color" is the main colour; texture offsets and scales are kept by property name.
		public void SetColor(string property, Color value) { if (property == "_Color") color = value; }
		public Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>(), textureScales = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string property, Vector2 offset) { textureOffsets[property] = offset; }
		public void SetTextureScale(string property, Vector2 scale) { textureScales[property] = scale; }
	}

	public class Texture : Object {
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture {
		Color32[] pixels;
		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
		public void SetPixels32(Color32[] colors) {
			if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels32 needs width * height colours");
			pixels = (Color32[])colors.Clone();
		}
		public void Apply() { }
	}

	public class Sprite : Object {
		public Texture2D texture;
	}

	public class Font : Object { }
	public class AudioClip : Object { }
	public class AnimationClip : Object { }
	public class RuntimeAnimatorController : Object { }

	public struct Bounds {
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	public class Renderer : Component {
		Material materialValue;
		public bool enabled = true;
		public bool receiveShadows;
		public Material sharedMaterial { get { return materialValue; } set { materialValue = value; } }
		/// The renderer's own copy of its material, made on first use, as the engine does.
		public Material material {
			get {
				if (materialValue == null) materialValue = new Material();
				else if (!ownMaterial) materialValue = new Material(materialValue);
				ownMaterial = true;
				return materialValue;
			}
			set { materialValue = value; ownMaterial = false; }
		}
		bool ownMaterial;
		public Material[] materials { get { return new[] { material }; } set { material = value.FirstOrDefault(); } }
		/// World bounds of the mesh on the same object (a unit cube when there is none).
		public Bounds bounds {
			get {
				var filter = GetComponent<MeshFilter>();
				Vector3 size = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds.size : Vector3.one;
				return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
			}
		}
	}
	public class MeshRenderer : Renderer { }

	public struct CombineInstance {
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		/// The given instances merged: their vertices moved by their matrices, their triangles renumbered.
		public void CombineMeshes(CombineInstance[] combine) {
			var v = new List<Vector3>();
			var t = new List<int>();
			foreach (CombineInstance c in combine) {
				if (c.mesh == null) continue;
				int offset = v.Count;
				v.AddRange(c.mesh.vertices.Select(p => c.transform.MultiplyPoint3x4(p)));
				t.AddRange(c.mesh.triangles.Select(i => i + offset));
			}
			vertices = v.ToArray();
			triangles = t.ToArray();
		}
		public Bounds bounds {
			get {
				if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
				Vector3 min = vertices[0], max = vertices[0];
				foreach (Vector3 p in vertices) {
					min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
					max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public class TextMesh : Component {
		public string text = "";
		public float characterSize = 1f;
		public Color color = Color.white;
	}

	public class Collider : Component { public bool enabled = true; }

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		/// No physics is simulated: forces are added to the velocities, unit mass.
		public void AddForce(Vector3 force) { velocity = velocity + force; }
		public void AddTorque(Vector3 torque) { angularVelocity = angularVelocity + torque; }
	}

	public class Light : Behaviour {
		public Color color = Color.white;
		public float intensity = 1f, range = 10f;
	}

	public class Animator : Behaviour {
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		/// The state last asked for, and the parameters set; nothing is animated.
		public string currentState;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		/// One state's clip length in seconds and its end event, as the scene table sets them for the missing clip.
		public string endState, endEvent;
		public float endLength;
		int plays;
		public void Play(string stateName) {
			currentState = stateName;
			int play = ++plays;
			if (stateName == endState)
				Engine.At(Time.time + endLength, () => { if (this && plays == play) gameObject.SendMessage(endEvent); });
		}
		public void Play(string stateName, int layer) { Play(stateName); }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, mute;
		public bool isPlaying { get; private set; }
		/// How often Play was asked for; nothing is heard.
		public int playCount;
		public void Play() { isPlaying = true; playCount++; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5f;
		public bool orthographic;
		public static Camera main {
			get { GameObject g = GameObject.FindGameObjectWithTag("MainCamera"); return g == null ? null : g.GetComponent<Camera>(); }
		}
		/// A plain top-down projection around the camera's position: world x and z to screen x and y.
		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			float scale = Screen.height / (2f * orthographicSize);
			return new Vector3(Screen.width / 2f + (p.x - c.x) * scale, Screen.height / 2f + (p.z - c.z) * scale, c.y - p.y);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) {
			Vector3 c = transform.position;
			float scale = Screen.height / (2f * orthographicSize);
			return new Vector3(c.x + (s.x - Screen.width / 2f) / scale, c.y - s.z, c.z + (s.y - Screen.height / 2f) / scale);
		}
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), Vector3.down); }
	}

	public class LightmapData {
		public Texture2D lightmapFar;
	}
	public static class LightmapSettings {
		public static LightmapData[] lightmaps = new LightmapData[0];
	}
	public static class RenderSettings {
		public static Material skybox;
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public Transform transform { get; set; }
	}

	public static class Physics {
		/// The only object under the finger is the one the host taps.
		public static RaycastHit[] RaycastAll(Ray ray) { return Engine.Tapped ? new[] { new RaycastHit { transform = Engine.Tapped.transform } } : new RaycastHit[0]; }
	}
}
