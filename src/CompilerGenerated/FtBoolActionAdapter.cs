using System;
using UnityEngine;

namespace CompilerGenerated {
	/// <summary>
	/// Bool-taking UnityAction, as toggles use; the bool value is ignored.
	/// </summary>
	[Serializable]
	internal sealed class FtBoolActionAdapter {
		protected ActionCallable source;

		public FtBoolActionAdapter(ActionCallable from) {
			this.source = from;
		}

		public void Invoke(bool value) {
			this.source.Invoke();
		}

		public static UnityEngine.Events.UnityAction<bool> Adapt(ActionCallable from) {
			return new UnityEngine.Events.UnityAction<bool>(new FtBoolActionAdapter(from).Invoke);
		}
	}
}
