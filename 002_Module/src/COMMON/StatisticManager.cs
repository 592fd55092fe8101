using UnityEngine;

namespace COMMON
{
    /// <summary>
    /// Usage counters that survive restarts, one player-prefs entry per StatisticType; an entry
    /// never written reads 0.
    /// </summary>
    public static class StatisticManager
    {
        private const string kKeyPrefix = "Statistic_";

        public static int GetStatisticValue(StatisticType type)
        {
            return PlayerPrefs.GetInt(kKeyPrefix + type, 0);
        }

        public static void Set(StatisticType type, int value)
        {
            PlayerPrefs.SetInt(kKeyPrefix + type, value);
            PlayerPrefs.Save();
        }

        public static void Count(StatisticType type)
        {
            Set(type, GetStatisticValue(type) + 1);
        }
    }
}
