/*
 * Wraps an ActionCallable so it can be registered as a UnityAction<bool>. The bool argument is
 * ignored, so the callable runs the same way for true and false.
 */
using System;
using UnityEngine;

namespace CompilerGenerated {
	[Serializable]
	internal sealed class BoolActionAdapter {
		protected ActionCallable source;

		public BoolActionAdapter(ActionCallable from) {
			this.source = from;
		}

		public void Invoke(bool value) {
			this.source.Invoke();
		}

		public static UnityEngine.Events.UnityAction<bool> Adapt(ActionCallable from) {
			return new UnityEngine.Events.UnityAction<bool>(new BoolActionAdapter(from).Invoke);
		}
	}
}
