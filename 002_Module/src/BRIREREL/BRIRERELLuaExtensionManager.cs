/*
 * Declares gyro info kinds, app settings pages starting at 1, and system sound IDs.
 */
using UnityEngine;
namespace BRIREREL
{
	internal enum BRIRERELRemoteSubscribeGyroInfoType
	{
		Rotation,
		Attidude
	}
}
namespace BRIREREL
{
	public enum BRIRERELOpenAppSettingPage
	{
		Wifi = 1,
		AppDetailSetting
	}
}
namespace BRIREREL
{
	public enum BRIRERELSystemSoundID
	{
		VibrateShort1 = 4095,
		VibrateShort2 = 1519,
		/// <summary>
		/// Follows 1519, so VibrateShort3 is 1520 and VibrateShort4 1521.
		/// </summary>
		VibrateShort3,
		VibrateShort4
	}
}
