namespace BRIREREL
{
    /// <summary>
    /// Fire mode of the water gun; the values are the gun's mode numbers.
    /// </summary>
    public enum BRIRERELWaterGunFireMode
    {
    }
}
