namespace BRIREREL
{
    /// <summary>
    /// Level of a program output line; the values are the robot's own.
    /// </summary>
    public enum BRIRERELScratchInfoLevel
    {
    }
}
