/*
 * Device exception levels numbered 1 to 3; zero has no member.
 */
namespace BRIREREL
{
	public enum BRIRERELDeviceExceptionType
	{
		Prompt = 1,
		Warning,
		Error
	}
}
