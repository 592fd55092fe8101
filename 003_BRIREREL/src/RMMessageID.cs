namespace BRIREREL
{
    /// <summary>
    /// IDs of robot status messages, as the message centre numbers them.
    /// </summary>
    public static class RMMessageID
    {
        public const int OnSystemWorkingDevices = 0x05000001;
        public const int UpdateFPVLinkStatus = 0x05000002;
        public const int AppMuteData = 0x05000003;
    }
}
