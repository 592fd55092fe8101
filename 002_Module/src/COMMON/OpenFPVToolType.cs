/*
 * Two ways of opening the FPV tool: the reticle setting view (0) or any other.
 */
namespace COMMON
{
	public enum OpenFPVToolType
	{
		EReticleSettingView,
		EOther
	}
}
