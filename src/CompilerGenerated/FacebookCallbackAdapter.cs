/*
 * Wraps an ActionCallable as a Facebook.FacebookDelegate. The FBResult passed in is ignored, so
 * the callable runs alike for every result.
 */
using System;
using UnityEngine;

namespace CompilerGenerated {
	[Serializable]
	internal sealed class FacebookCallbackAdapter {
		protected ActionCallable source;

		public FacebookCallbackAdapter(ActionCallable from) {
			this.source = from;
		}

		public void Invoke(FBResult result) {
			this.source.Invoke();
		}

		public static Facebook.FacebookDelegate Adapt(ActionCallable from) {
			return new Facebook.FacebookDelegate(new FacebookCallbackAdapter(from).Invoke);
		}
	}
}
