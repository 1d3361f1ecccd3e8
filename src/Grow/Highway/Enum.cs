/*
 * Error codes for state, model and DLC sync failures; each of the three enums has general and
 * server members.
 */
namespace Grow.Highway
{
	public enum StateSyncErrorCode
	{
		GeneralError,
		ServerError,
		UpdateStateError
	}

	public enum ModelSyncErrorCode
	{
		GeneralError,
		ServerError,
		UpdateModelError
	}

	public enum DLCSyncErrorCode
	{
		GeneralError,
		DownloadError,
		DeleteError,
		ServerError
	}
}
