// Stand-in for the HOTween tweening library: HOTween.To tweens a property or field of a target
// over time, advanced each frame by a hidden object, with ease, delay, loops and a completion
// callback; Kill, Complete and the overwrite manager act on the running tweens.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween {
	public static class HOTween {
		/// Ease of the tweens whose parameters name none.
		public static EaseType defEaseType = EaseType.EaseOutQuart;

		static readonly List<Tweener> tweens = new List<Tweener>();
		static HOTweenRunner runner;
		static bool overwriteAllowed, overwriteEnabled;

		/// Only the third setting matters here: it allows EnableOverwriteManager to switch the
		/// overwrite manager on. The runner object is always kept across scene loads.
		public static void Init(bool permanentInstance, bool renameInstanceToCountTweens, bool allowOverwriteManager) {
			overwriteAllowed = allowOverwriteManager;
		}

		/// Once enabled, a tween that starts takes its properties away from the running tweens on
		/// the same target; a tween left with none is killed without its callback.
		public static void EnableOverwriteManager(bool logWarnings) {
			overwriteEnabled = overwriteAllowed;
		}

		public static Tweener To(object target, float duration, TweenParms parms) {
			if (runner == null) {
				// The tweens live with the runner: a new one starts with none.
				tweens.Clear();
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<HOTweenRunner>();
			}
			Tweener tweener = new Tweener(target, duration, parms);
			tweens.Add(tweener);
			return tweener;
		}

		/// Removes the tweens of the target without calling back; returns how many.
		public static int Kill(object target) {
			int count = 0;
			foreach (Tweener t in tweens.ToArray())
				if (ReferenceEquals(t.target, target)) {
					Remove(t);
					count++;
				}
			return count;
		}

		/// Moves every tween to its end and calls its OnComplete; returns how many.
		public static int Complete() {
			return Complete(tweens.ToArray());
		}

		public static int Complete(object target) {
			return Complete(tweens.FindAll(t => ReferenceEquals(t.target, target)).ToArray());
		}

		static int Complete(Tweener[] list) {
			int count = 0;
			foreach (Tweener t in list) {
				// Endless loops have no end to go to; killed tweens are gone.
				if (t.killed || t.loops < 0) continue;
				Remove(t);
				if (t.TargetDestroyed) continue;
				t.Finish();
				t.CallOnComplete();
				count++;
			}
			return count;
		}

		internal static void Update(HOTweenRunner from, float deltaTime) {
			if (!ReferenceEquals(from, runner)) return;
			foreach (Tweener t in tweens.ToArray()) {
				if (t.killed) continue;
				if (t.TargetDestroyed) {
					Remove(t);
					continue;
				}
				bool started = t.started;
				if (t.Advance(deltaTime)) {
					Remove(t);
					t.CallOnComplete();
				}
				if (!started && t.started && overwriteEnabled) Overwrite(t);
			}
		}

		static void Overwrite(Tweener newer) {
			foreach (Tweener t in tweens.ToArray())
				if (t != newer && t.started && !t.killed && ReferenceEquals(t.target, newer.target) && t.RemoveProperties(newer))
					Remove(t);
		}

		static void Remove(Tweener t) {
			t.killed = true;
			tweens.Remove(t);
		}

		internal static void RunnerDestroyed(HOTweenRunner from) {
			if (!ReferenceEquals(from, runner)) return;
			runner = null;
			foreach (Tweener t in tweens) t.killed = true;
			tweens.Clear();
		}
	}

	/// The hidden object's script: advances the tweens by the frame's time.
	internal sealed class HOTweenRunner : MonoBehaviour {
		void Update() {
			HOTween.Update(this, Time.deltaTime);
		}

		void OnDestroy() {
			HOTween.RunnerDestroyed(this);
		}
	}
}
