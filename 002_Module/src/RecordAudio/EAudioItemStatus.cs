namespace RecordAudio
{
    /// <summary>
    /// What a recorded clip is doing: idle, being sent to the robot, playing once, or playing in a
    /// loop.
    /// </summary>
    public enum EAudioItemStatus
    {
        ENormal,
        ETransing,
        EPlaying,
        EPlayLooping
    }
}
