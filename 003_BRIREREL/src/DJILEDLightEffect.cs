namespace BRIREREL
{
    /// <summary>
    /// An LED light effect; the values are the robot's effect numbers.
    /// </summary>
    public enum DJILEDLightEffect
    {
    }
}
