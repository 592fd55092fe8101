/*
 * Event identifiers for recording audio: item state changes, countdown and FFT updates.
 */
namespace COMMON
{
    public enum RecordAudioEventID
    {
        ERecordAudioItemStateChange,
        Event_RecordAudioCountDown,
        Event_RecordAudioFFT
    }
}
