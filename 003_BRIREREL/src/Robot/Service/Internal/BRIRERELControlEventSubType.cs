namespace BRIREREL.Robot.Service.Internal
{
    /// <summary>
    /// Sub-types of the Connection events (the low 32 bits of an event code). TypeAll stands for
    /// every sub-type of a type when a callback is registered.
    /// </summary>
    public enum BRIRERELControlEventSubType : uint
    {
        Connection = 0,
        Open = 1,
        Close = 2,
        HostAdd = 3,
        PortAdd = 4,
        TypeAll = 0xFFFFFFFF,
    }
}
