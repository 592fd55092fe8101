/*
 * Offline activation stages numbered 0 to 6, with OfflineActivateNone as the zero default.
 */
using BRIRERELProtocol;
namespace BRIREREL
{
	public enum BRIRERELOfflineActivateStatus
	{
		OfflineActivateNone,
		OfflineActivateSendResult,
		OfflineActivateRecvRequest,
		OfflineActivateSendRequest,
		OfflineActivateRecvResult,
		OfflineActivateSuccess,
		OfflineActivateFailed
	}
}
