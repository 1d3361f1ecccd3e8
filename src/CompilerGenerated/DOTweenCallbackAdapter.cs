/*
 * Wraps an ActionCallable in a DOTween TweenCallback, so DOTween runs the callable with no
 * arguments whenever the callback fires.
 */
using System;
using UnityEngine;

namespace CompilerGenerated {
	[Serializable]
	internal sealed class DOTweenCallbackAdapter {
		protected ActionCallable source;

		public DOTweenCallbackAdapter(ActionCallable from) {
			this.source = from;
		}

		public void Invoke() {
			this.source.Invoke();
		}

		public static DG.Tweening.TweenCallback Adapt(ActionCallable from) {
			return new DG.Tweening.TweenCallback(new DOTweenCallbackAdapter(from).Invoke);
		}
	}
}
