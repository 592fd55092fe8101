namespace BRIREREL
{
    /// <summary>
    /// Kind of a vision debug rectangle; the values are the robot's own.
    /// </summary>
    public enum BRIRERELVisionDebugRectType
    {
    }
}
