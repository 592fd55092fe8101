namespace BRIREREL
{
    /// <summary>
    /// The flag IControl.SendEscEncodingFlag takes: 1 starts wheel addressing, 2 stops it.
    /// </summary>
    public enum BRIRERELEscEncodingFlagType
    {
        Start = 1,
        Stop = 2,
    }
}
