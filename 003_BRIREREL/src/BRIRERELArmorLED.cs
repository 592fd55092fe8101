namespace BRIREREL
{
    /// <summary>
    /// An armour LED; the values are the robot's LED numbers.
    /// </summary>
    public enum BRIRERELArmorLED
    {
    }
}
