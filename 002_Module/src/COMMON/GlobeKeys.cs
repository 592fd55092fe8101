using BRIREREL;

namespace COMMON
{
    /// <summary>
    /// Robot keys the app reads by number.
    /// </summary>
    public static class GlobeKeys
    {
        /// <summary>
        /// The robot's report that its configuration can be checked against the app's version
        /// list: the robot-system connection flag.
        /// </summary>
        public static class KEYS_RobotCfgBC
        {
            public static int ToInt()
            {
                return (int)BRIRERELKeys.BRIRERELRobomasterSystemConnection;
            }
        }
    }
}
