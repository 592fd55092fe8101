/*
 * Input event ids for the joysticks and the safe mode lock, numbered 0 to 3.
 */
namespace Element.S1
{
	public enum ElementEventID
	{
		Event_JoystickValue,
		Event_RightJoystickTouch,
		Event_LeftJoystickTouch,
		Event_SafeModeLock
	}
}
