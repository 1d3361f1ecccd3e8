/*
 * Wraps a Vector2Func so HOTween can call it as a TweenCallback. It is invoked with no arguments,
 * and any vector it returns is discarded.
 */
using System;
using UnityEngine;

namespace CompilerGenerated {
	[Serializable]
	internal sealed class Vector2TweenCallbackAdapter {
		protected Vector2Func source;

		public Vector2TweenCallbackAdapter(Vector2Func from) {
			this.source = from;
		}

		public void Invoke() {
			this.source.Invoke();
		}

		public static Holoville.HOTween.Core.TweenDelegate.TweenCallback Adapt(Vector2Func from) {
			return new Holoville.HOTween.Core.TweenDelegate.TweenCallback(new Vector2TweenCallbackAdapter(from).Invoke);
		}
	}
}
