// Stand-in for the DOTween tweening library: DOTween.To tweens a value through a getter and a
// setter (float, Color, Vector3), DOTween.Shake shakes a Vector3, with ease, delay and a
// completion callback, advanced each frame by a hidden object; Clear kills them all.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
	public delegate void TweenCallback();

	public enum Ease {
		Linear,
		InCubic,
		OutCubic
	}

	public abstract class Tween {
		internal float duration, delay;
		internal Ease ease = Ease.Linear;
		internal TweenCallback onComplete;
		internal bool started, killed;
		float elapsed;

		/// Moves the tween on by the given time; true once it has ended. The start value is read
		/// when the delay is over.
		internal bool Advance(float deltaTime) {
			elapsed += deltaTime;
			if (elapsed < delay) return false;
			if (!started) {
				started = true;
				Startup();
			}
			float time = elapsed - delay;
			if (time >= duration) {
				Apply(1);
				return true;
			}
			Apply(Evaluate(ease, time / duration));
			return false;
		}

		internal abstract void Startup();

		/// Sets the value at the eased factor (1 is the end value).
		internal abstract void Apply(float factor);

		static float Evaluate(Ease ease, float t) {
			switch (ease) {
			case Ease.InCubic:
				return t * t * t;
			case Ease.OutCubic:
				t -= 1;
				return t * t * t + 1;
			default:
				return t;
			}
		}
	}

	public abstract class Tweener : Tween {
	}

	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween {
			t.ease = ease;
			return t;
		}

		/// Seconds to wait before the tween starts.
		public static T SetDelay<T>(this T t, float delay) where T : Tween {
			t.delay = delay;
			return t;
		}

		/// Called once the tween has ended (not when it is killed).
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
			t.onComplete = action;
			return t;
		}
	}

	public static class DOTween {
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenRunner runner;

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
			return Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration,
				(a, b, f) => a * (1 - f) + b * f));
		}

		public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) {
			return Add(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration,
				(a, b, f) => new Color(a.r * (1 - f) + b.r * f, a.g * (1 - f) + b.g * f, a.b * (1 - f) + b.b * f, a.a * (1 - f) + b.a * f)));
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) {
			return Add(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
				(a, b, f) => a * (1 - f) + b * f));
		}

		/// Shakes the value around where it starts, vibrato times a second, by up to strength,
		/// weaker each time, each direction turned about half way round give or take randomness
		/// degrees; it ends where it started. ignoreZAxis keeps the shake in the x-y plane.
		public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, float strength, int vibrato, float randomness, bool ignoreZAxis) {
			return Add(new ShakeTweener(getter, setter, duration, strength, vibrato, randomness, ignoreZAxis));
		}

		/// Kills every tween without calling back; destroy also removes the hidden object.
		public static void Clear(bool destroy = false) {
			foreach (Tween t in tweens) t.killed = true;
			tweens.Clear();
			if (destroy && runner != null) {
				UnityEngine.Object.Destroy(runner.gameObject);
				runner = null;
			}
		}

		static T Add<T>(T tween) where T : Tween {
			if (runner == null) {
				// The tweens live with the runner: a new one starts with none.
				Clear();
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenRunner>();
			}
			tweens.Add(tween);
			return tween;
		}

		internal static void Update(DOTweenRunner from, float deltaTime) {
			if (!ReferenceEquals(from, runner)) return;
			foreach (Tween t in tweens.ToArray()) {
				if (t.killed) continue;
				bool ended;
				try {
					ended = t.Advance(deltaTime);
				} catch (Exception e) {
					// As the library's safe mode: a getter or setter that fails (its object is
					// gone) kills the tween.
					Remove(t);
					Debug.Log("DOTween: a tween's getter or setter failed, the tween is killed: " + e.Message);
					continue;
				}
				if (ended) {
					Remove(t);
					if (t.onComplete != null) t.onComplete();
				}
			}
		}

		static void Remove(Tween t) {
			t.killed = true;
			tweens.Remove(t);
		}

		internal static void RunnerDestroyed(DOTweenRunner from) {
			if (ReferenceEquals(from, runner)) Clear();
		}
	}

	/// The hidden object's script: advances the tweens by the frame's time.
	internal sealed class DOTweenRunner : MonoBehaviour {
		void Update() {
			DOTween.Update(this, Time.deltaTime);
		}

		void OnDestroy() {
			DOTween.RunnerDestroyed(this);
		}
	}

	internal sealed class ShakeTweener : Tweener {
		readonly DOGetter<Vector3> getter;
		readonly DOSetter<Vector3> setter;
		readonly float strength, randomness;
		readonly int vibrato;
		readonly bool ignoreZAxis;
		Vector3 start;
		Vector3[] points;

		internal ShakeTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, float strength, int vibrato, float randomness, bool ignoreZAxis) {
			this.getter = getter;
			this.setter = setter;
			this.duration = duration;
			this.strength = strength;
			this.vibrato = vibrato;
			this.randomness = randomness;
			this.ignoreZAxis = ignoreZAxis;
		}

		internal override void Startup() {
			start = getter();
			int count = Mathf.Max(2, (int)(vibrato * duration));
			points = new Vector3[count];
			float angle = UnityEngine.Random.Range(0f, 360f);
			for (int i = 0; i < count - 1; i++) {
				float reach = strength * (count - 1 - i) / (count - 1);
				float rad = angle * Mathf.Deg2Rad;
				Vector3 dir = new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), ignoreZAxis ? 0f : UnityEngine.Random.Range(-1f, 1f)).normalized;
				points[i] = start + dir * reach;
				angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
			}
			points[count - 1] = start;
		}

		internal override void Apply(float factor) {
			float at = factor * points.Length;
			int i = Mathf.Min((int)at, points.Length - 1);
			float f = at - i;
			Vector3 from = i == 0 ? start : points[i - 1];
			setter(from * (1 - f) + points[i] * f);
		}
	}
}
