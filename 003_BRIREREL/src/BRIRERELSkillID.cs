/*
 * Numbered from 1, so its default value 0 has no name.
 */
namespace BRIREREL
{
    public enum BRIRERELSkillID
    {
        kBarrelHeat = 1,
        kAmmunition = 2,
    }
}
