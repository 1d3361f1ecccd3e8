using System;
using UnityEngine;

namespace CompilerGenerated {
	/// <summary>
	/// Wraps an ActionCallable as a DOTween callback, which takes no arguments.
	/// </summary>
	[Serializable]
	internal sealed class FtDgCallbackAdapter {
		protected ActionCallable source;

		public FtDgCallbackAdapter(ActionCallable from) {
			this.source = from;
		}

		public void Invoke() {
			this.source.Invoke();
		}

		public static DG.Tweening.TweenCallback Adapt(ActionCallable from) {
			return new DG.Tweening.TweenCallback(new FtDgCallbackAdapter(from).Invoke);
		}
	}
}
