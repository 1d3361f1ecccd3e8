using System;
using UnityEngine;

namespace CompilerGenerated {
	/// <summary>
	/// Facebook callback adapter; the FBResult is ignored, so the action runs on success and on
	/// error alike.
	/// </summary>
	[Serializable]
	internal sealed class FtFacebookCallbackAdapter {
		protected ActionCallable source;

		public FtFacebookCallbackAdapter(ActionCallable from) {
			this.source = from;
		}

		public void Invoke(FBResult result) {
			this.source.Invoke();
		}

		public static Facebook.FacebookDelegate Adapt(ActionCallable from) {
			return new Facebook.FacebookDelegate(new FtFacebookCallbackAdapter(from).Invoke);
		}
	}
}
