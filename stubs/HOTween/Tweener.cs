// Stand-in for the HOTween tweening library: the tween parameters (properties to reach, ease,
// delay, loops, completion callback), the tween itself and the callback types.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween {
	public class TweenParms {
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType? easeType;
		internal float delay;
		internal int loops = 1;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;

		/// Names a property or field of the target and the value to tween it to.
		public TweenParms Prop(string propName, object endValue) {
			props.Add(new KeyValuePair<string, object>(propName, endValue));
			return this;
		}

		public TweenParms Ease(EaseType easeType) {
			this.easeType = easeType;
			return this;
		}

		/// Seconds to wait before the tween starts; the start values are read then.
		public TweenParms Delay(float delay) {
			this.delay = delay;
			return this;
		}

		/// How many times the tween plays, each time from the start values; -1 is endless.
		public TweenParms Loops(int loops) {
			this.loops = loops;
			return this;
		}

		/// Called once the tween (all its loops) has ended or has been completed.
		public TweenParms OnComplete(TweenDelegate.TweenCallback function) {
			onComplete = function;
			return this;
		}
	}

	public static class TweenParmsExtensions {
		/// The OnComplete whose callback gets a TweenEvent with the given parameters. It is an
		/// extension method so that an anonymous method without a parameter list, as the scripts
		/// pass, binds to the instance OnComplete instead of being ambiguous between the two.
		public static TweenParms OnComplete(this TweenParms parms, TweenDelegate.TweenCallbackWParms function, params object[] funcParms) {
			parms.onCompleteWParms = function;
			parms.onCompleteParms = funcParms;
			return parms;
		}
	}

	public class Tweener {
		internal readonly object target;
		internal readonly int loops;
		readonly float duration, delay;
		readonly EaseType ease;
		readonly List<ABSTweenPlugin> plugins = new List<ABSTweenPlugin>();
		readonly TweenParms parms;
		float elapsed;
		internal bool started, killed;

		internal Tweener(object target, float duration, TweenParms parms) {
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			delay = parms.delay;
			loops = parms.loops == 0 ? 1 : parms.loops;
			ease = parms.easeType ?? HOTween.defEaseType;
			foreach (KeyValuePair<string, object> prop in parms.props) {
				ABSTweenPlugin plugin = ABSTweenPlugin.Create(target, prop.Key, prop.Value);
				if (plugin != null) plugins.Add(plugin);
			}
		}

		/// Unity's rule: a destroyed object equals null.
		internal bool TargetDestroyed {
			get { return target is Object && (Object)target == null; }
		}

		/// Moves the tween on by the given time; true once it has ended.
		internal bool Advance(float deltaTime) {
			elapsed += deltaTime;
			if (elapsed < delay) return false;
			if (!started) {
				started = true;
				foreach (ABSTweenPlugin plugin in plugins) plugin.Startup(target);
			}
			float time = elapsed - delay;
			if (duration <= 0 || (loops > 0 && time >= duration * loops)) {
				Finish();
				return true;
			}
			float inLoop = time - duration * Mathf.Floor(time / duration);
			float factor = EaseCurve.Evaluate(ease, inLoop / duration);
			foreach (ABSTweenPlugin plugin in plugins) plugin.Apply(target, factor);
			return false;
		}

		/// Sets the end values.
		internal void Finish() {
			foreach (ABSTweenPlugin plugin in plugins) plugin.SetEnd(target);
		}

		internal void CallOnComplete() {
			if (parms.onComplete != null) parms.onComplete();
			if (parms.onCompleteWParms != null) parms.onCompleteWParms(new TweenEvent(this, parms.onCompleteParms));
		}

		/// Gives up the properties that the newer tween also sets; true when none is left.
		internal bool RemoveProperties(Tweener newer) {
			plugins.RemoveAll(mine => newer.plugins.Exists(other => other.propName == mine.propName));
			return plugins.Count == 0;
		}
	}

	/// What a TweenCallbackWParms receives: the tween and the parameters given with the callback.
	public class TweenEvent {
		public readonly Tweener tween;
		public readonly object[] parms;

		internal TweenEvent(Tweener tween, object[] parms) {
			this.tween = tween;
			this.parms = parms;
		}
	}
}

namespace Holoville.HOTween.Core {
	public class TweenDelegate {
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent callbackData);
	}
}
