namespace BRIREREL
{
    /// <summary>
    /// What hit an armour; any other value is a hand tap.
    /// </summary>
    public enum BRIRERELArmorUnderAttackType
    {
        WaterAmmunition = 0,
        Impact = 1,
    }
}
