namespace BRIREREL
{
    /// <summary>
    /// FlashMode_Always keeps the LED on; FlashMode_Forever keeps it blinking.
    /// </summary>
    public enum DJILEDFlashMode
    {
        kOff = 0,
        FlashMode_Always = 1,
        FlashMode_Forever = 2,
        kShortRelease = 3,
        ConstantBreathingOff = 4,
    }
}
