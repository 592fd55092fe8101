namespace BRIREREL
{
    /// <summary>
    /// Anti-flicker setting of the camera; the values are the camera's own.
    /// </summary>
    public enum BRIRERELCameraAntiFlickerType
    {
    }
}
