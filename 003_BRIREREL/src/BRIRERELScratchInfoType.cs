namespace BRIREREL
{
    /// <summary>
    /// Kind of a program output line; the values are the robot's own.
    /// </summary>
    public enum BRIRERELScratchInfoType
    {
    }
}
