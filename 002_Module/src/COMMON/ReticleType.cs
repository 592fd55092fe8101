/*
 * Reticle shapes: RT_Round is 0 and RT_Cross is 1.
 */
namespace COMMON
{
	public enum ReticleType
	{
		RT_Round,
		RT_Cross
	}
}
