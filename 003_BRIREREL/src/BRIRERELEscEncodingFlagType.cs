namespace BRIREREL
{
    public enum BRIRERELEscEncodingFlagType
    {
        Stop = 0,
        Start = 1,
    }
}
