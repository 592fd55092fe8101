/*
 * Four public methods pass different system sound IDs to one private helper, which logs and reads
 * the Controller and HandheldVibrate settings under Control.
 */
namespace COMMON
{
    using UnityEngine;

    public class HandheldVibrate : MonoBehaviour
    {
        private static void CreateVibrate(BRIREREL.BRIRERELSystemSoundID soundId)
        {
            Debug.Log("[UC] CreateVibrate");
            SettingManager.GetValue<int>(new string[] { "Control", "Controller" });
            SettingManager.GetValue<bool>(new string[] { "Control", "HandheldVibrate" });
        }

        /// <summary>
        /// Level numbers do not follow the sound ID order: level 1 uses VibrateShort2, and level 3
        /// uses VibrateShort1.
        /// </summary>
        public static void CreateVibrateLevel1()
        {
            CreateVibrate(BRIREREL.BRIRERELSystemSoundID.VibrateShort2);
        }

        public static void CreateVibrateLevel2()
        {
            CreateVibrate(BRIREREL.BRIRERELSystemSoundID.VibrateShort3);
        }

        public static void CreateVibrateLevel3()
        {
            CreateVibrate(BRIREREL.BRIRERELSystemSoundID.VibrateShort1);
        }

        public static void CreateVibrateLevel4()
        {
            CreateVibrate(BRIREREL.BRIRERELSystemSoundID.VibrateShort4);
        }
    }
}
