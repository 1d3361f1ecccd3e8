/*
 * Wraps a BoolFunc so HOTween can call it as a TweenCallback. Each callback calls the function
 * with no arguments, and any result it returns is discarded.
 */
using System;
using UnityEngine;

namespace CompilerGenerated {
	[Serializable]
	internal sealed class BoolTweenCallbackAdapter {
		protected BoolFunc source;

		public BoolTweenCallbackAdapter(BoolFunc from) {
			this.source = from;
		}

		public void Invoke() {
			this.source.Invoke();
		}

		public static Holoville.HOTween.Core.TweenDelegate.TweenCallback Adapt(BoolFunc from) {
			return new Holoville.HOTween.Core.TweenDelegate.TweenCallback(new BoolTweenCallbackAdapter(from).Invoke);
		}
	}
}
