/*
 * Names four ways an audio recording stops, numbered 0 to 3.
 */
namespace COMMON
{
    public enum EAudioRecordStop
    {
        ENormalRecordStop,
        EMaxRecordStop,
        ECancelRecordStop,
        EMinRecordStop
    }
}
