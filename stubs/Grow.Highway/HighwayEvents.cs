// Stand-in for the Grow sync service (Grow.Highway): its server can't be reached from here, so
// the sync object of the first scene reports a failed state sync when the game starts.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Grow.Highway {
	public static class HighwayEvents {
		public static Action OnGrowSyncInitialized;
		public static Action OnModelSyncStarted;
		public static Action<IList<string>> OnModelSyncFinished;
		public static Action<ModelSyncErrorCode, string> OnModelSyncFailed;
		public static Action OnStateSyncStarted;
		public static Action<IList<string>, IList<string>> OnStateSyncFinished;
		public static Action<StateSyncErrorCode, string> OnStateSyncFailed;
	}

	/// The scene object that runs the sync: in its first frame it tries the server, which doesn't answer.
	public class GrowSync : MonoBehaviour {
		bool tried;

		void Awake() { DontDestroyOnLoad(gameObject); }

		void Update() {
			if (tried) return;
			tried = true;
			if (HighwayEvents.OnStateSyncStarted != null) HighwayEvents.OnStateSyncStarted();
			if (HighwayEvents.OnStateSyncFailed != null) HighwayEvents.OnStateSyncFailed(StateSyncErrorCode.ServerError, "the sync server can't be reached");
		}
	}
}
