namespace RecordAudio
{
    /// <summary>
    /// Level of each frequency band shown by the recording bars (ParamCube), 0 at rest.
    /// </summary>
    public static class AudioVisualizer
    {
        public static float[] _audioBandBuffer = new float[8];
    }
}
