/*
 * Safe modes numbered 0 to 3, with Normal as the default 0.
 */
namespace BRIREREL
{
    public enum BRIRERELSystemSafeMode
    {
        Normal = 0,
        DISABLE = 1,
        CAMP = 2,
        CannotMove = 3,
    }
}
