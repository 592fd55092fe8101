/*
 * Thin static wrappers over Unity's PlayerPrefs, so code such as BRIRERELHelper reads and writes
 * persistent key-value settings through one class.
 */
using UnityEngine;

namespace BRIREREL.Foundations
{
    public static class BRIRERELPlayerPrefs
    {
        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        /// <summary>
        /// A missing key returns defaultValue, which is an empty string unless a caller passes one.
        /// </summary>
        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        /// <summary>
        /// Writes the values set so far to storage right away; GetAppID and ClearAppUUID call it
        /// after each change.
        /// </summary>
        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
