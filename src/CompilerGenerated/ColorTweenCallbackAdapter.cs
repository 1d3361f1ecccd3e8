/*
 * Wraps a ColorFunc so HOTween can call it as a TweenCallback. The function is invoked with no
 * arguments, and the colour it yields is discarded.
 */
using System;
using Holoville.HOTween.Core;
using UnityEngine;

namespace CompilerGenerated {
	[Serializable]
	internal sealed class ColorTweenCallbackAdapter {
		protected ColorFunc source;

		public ColorTweenCallbackAdapter(ColorFunc from) {
			this.source = from;
		}

		public void Invoke() {
			this.source.Invoke();
		}

		public static TweenDelegate.TweenCallback Adapt(ColorFunc from) {
			return new TweenDelegate.TweenCallback(new ColorTweenCallbackAdapter(from).Invoke);
		}
	}
}
