/*
 * Wraps a GameStatusSetterDelegate so HOTween can call it as a TweenCallback. When the tween
 * fires, the delegate is invoked once with no arguments.
 */
using System;
using Holoville.HOTween.Core;
using UnityEngine;

namespace CompilerGenerated {
	[Serializable]
	internal sealed class IntTweenCallbackAdapter {
		protected GameStatusSetterDelegate source;

		public IntTweenCallbackAdapter(GameStatusSetterDelegate from) {
			this.source = from;
		}

		public void Invoke() {
			this.source.Invoke();
		}

		public static TweenDelegate.TweenCallback Adapt(GameStatusSetterDelegate from) {
			return new TweenDelegate.TweenCallback(new IntTweenCallbackAdapter(from).Invoke);
		}
	}
}
