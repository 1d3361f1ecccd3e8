/*
 * Wraps a DelayedTweenDelegate so HOTween can call it as a TweenCallback. Each time the tween
 * fires, the delegate is invoked once with no arguments.
 */
using System;
using Holoville.HOTween.Core;
using UnityEngine;

namespace CompilerGenerated {
	[Serializable]
	internal sealed class DelayedTweenCallbackAdapter {
		protected DelayedTweenDelegate source;

		public DelayedTweenCallbackAdapter(DelayedTweenDelegate from) {
			this.source = from;
		}

		public void Invoke() {
			this.source.Invoke();
		}

		public static TweenDelegate.TweenCallback Adapt(DelayedTweenDelegate from) {
			return new TweenDelegate.TweenCallback(new DelayedTweenCallbackAdapter(from).Invoke);
		}
	}
}
