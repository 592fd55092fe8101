namespace Module.InnerTools
{
    /// <summary>
    /// Fire modes of the gun page, in the order of its mode toggles (0, 1, 2).
    /// </summary>
    public enum GunFireMode
    {
        single,
        many,
        continuous
    }
}
