namespace BRIREREL.Robot.Service.Internal
{
    /// <summary>
    /// Sub-types of the RemoteLink events (local album, recording and pushed sensor data).
    /// </summary>
    public enum RemoteLink_Sub : uint
    {
        StoragePath_Base = 1,
        StoragePath_Thumbnail = 2,
        TakePhoto = 3,
        RecordStart = 4,
        RecordStop = 5,
        RecordTime = 6,
        FetchPhotoStart = 7,
        FetchPhotoSuceed = 8,
        FetchPhotoFailed = 9,
        FetchThumbnailSuceed = 10,
        AccelerometerStatus_Push = 11,
    }
}
