/*
 * Names six upload progress states: session setup, then item upload, each started, succeeded or
 * failed.
 */
namespace BRIREREL.Base.Service.Internal {
    public enum BRIRERELAnalyticsUploadStatus {
        SessionInitStarted,
        SessionInitSucceeded,
        SessionInitFailed,
        ItemsUploadStarted,
        ItemsUploadSucceeded,
        ItemsUploadFailed,
    }
}
