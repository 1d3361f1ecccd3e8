/*
 * Wraps a Vector3Getter so HOTween can call it as a TweenCallback. It is invoked with no
 * arguments, and the vector it returns is dropped.
 */
using System;
using Holoville.HOTween.Core;
using UnityEngine;

namespace CompilerGenerated {
	[Serializable]
	internal sealed class Vector3TweenCallbackAdapter {
		protected Vector3Getter source;

		public Vector3TweenCallbackAdapter(Vector3Getter from) {
			this.source = from;
		}

		public void Invoke() {
			this.source.Invoke();
		}

		public static TweenDelegate.TweenCallback Adapt(Vector3Getter from) {
			return new TweenDelegate.TweenCallback(new Vector3TweenCallbackAdapter(from).Invoke);
		}
	}
}
