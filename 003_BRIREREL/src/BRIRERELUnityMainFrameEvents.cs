namespace BRIREREL
{
    /// <summary>
    /// Sub-types of the BRIRERELUnityMainFrameEvent bridge events.
    /// </summary>
    public enum BRIRERELUnityMainFrameEvents : uint
    {
        BRIRERELUnityMainFrameEvent_OpenNewSSIDLog = 1,
    }
}
