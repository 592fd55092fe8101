namespace BRIREREL
{
    /// <summary>
    /// Values of BRIRERELEscEncodingStatusParamValue.state.
    /// </summary>
    public static class BRIRERELEscEncodingStatusState
    {
        public const int Working = 1;
    }
}
