/*
 * Result codes numbered from 0 for Success up to EncryptVersionError at 5.
 */
namespace BRIREREL
{
    public enum BRIRERELScratchResult
    {
        Success = 0,
        UploadSuccess = 1,
        NotMatchDevice = 2,
        VerifyMobileFailed = 3,
        EncryptVersionOld = 4,
        EncryptVersionError = 5,
    }
}
