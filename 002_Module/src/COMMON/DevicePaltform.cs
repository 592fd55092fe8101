/*
 * Maps a zero-based quality level to a graphics tier and a post-processing profile.
 */
namespace COMMON
{
    using System;
    using UnityEngine;
    using UnityEngine.PostProcessing;
    using UnityEngine.Rendering;

    public static class DevicePaltform
    {
        /// <summary>
        /// The level is shifted by one, so 0, 1 and 2 select Tier1 to Tier3, and other values leave
        /// the tier alone. The shifted number also names the profile: level 0 loads
        /// PostProcessing_Profile_1, and if no such resource exists, the profile is set to null.
        /// </summary>
        public static void SetAPPQuality(int level)
        {
            level++;
            switch (level)
            {
                case 1:
                    Graphics.activeTier = GraphicsTier.Tier1;
                    break;

                case 2:
                    Graphics.activeTier = GraphicsTier.Tier2;
                    break;

                case 3:
                    Graphics.activeTier = GraphicsTier.Tier3;
                    break;
            }
            PostProcessingBehaviour behaviour = UnityEngine.Object.FindObjectOfType<PostProcessingBehaviour>();
            if (behaviour != null)
            {
                behaviour.profile = Resources.Load<PostProcessingProfile>(string.Format("Envrionment/PostProcessing_Profile_{0}", level));
            }
        }
    }
}
