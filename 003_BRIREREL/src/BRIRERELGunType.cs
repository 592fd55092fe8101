/*
 * Gun kinds: water gun is 0 and normal bullet is 1.
 */
namespace BRIREREL
{
    public enum BRIRERELGunType
    {
        WaterGun = 0,
        NormalBullet = 1,
    }
}
