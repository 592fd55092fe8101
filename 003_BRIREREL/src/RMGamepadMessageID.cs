namespace BRIREREL
{
    /// <summary>
    /// IDs of gamepad messages, as the message centre numbers them.
    /// </summary>
    public static class RMGamepadMessageID
    {
        public const int RCToAPPDataForReceive = 0x0A000001;
        public const int GamepadBtnData = 0x0A000002;
        public const int FPVAsixStickData = 0x0A000003;
        public const int GamepadAsixStickData = 0x0A000004;
        public const int ApplicationAsixStickDataForExSdk = 0x0A000005;
    }
}
