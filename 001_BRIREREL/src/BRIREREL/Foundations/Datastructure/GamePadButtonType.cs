/*
 * Numeric codes for a game pad's buttons, from 0 to 5, in declared order.
 */
namespace BRIREREL.Foundations.Datastructure
{
    public enum GamePadButtonType
    {
        GamePadMouseLeftButton = 0,
        GamePadMouseRightButton = 1,
        GamePadC1 = 2,
        GamePadC2 = 3,
        GamePadFire = 4,
        GamePadFn = 5,
    }
}
