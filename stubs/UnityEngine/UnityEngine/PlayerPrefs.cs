// Stand-in for UnityEngine.PlayerPrefs: key/value settings kept in memory and written by Save to playerprefs.json in the persistent data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.json";
        private const string IntType = "int";
        private const string StringType = "string";

        /// <summary>
        /// Calls from any thread are served under this lock, unlike Unity, which throws when
        /// PlayerPrefs is used off the main thread.
        /// </summary>
        private static readonly object sLock = new object();
        private static Dictionary<string, string[]> sValues;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        // Each entry is [type, value]; loaded from the file on first use.
        private static Dictionary<string, string[]> Values
        {
            get
            {
                if (sValues == null)
                {
                    sValues = new Dictionary<string, string[]>();
                    if (File.Exists(FilePath))
                    {
                        try
                        {
                            sValues = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) ?? sValues;
                        }
                        catch (JsonException e)
                        {
                            Debug.LogWarning("PlayerPrefs file is unreadable and is ignored: " + e.Message);
                        }
                    }
                }
                return sValues;
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (sLock)
            {
                string[] entry;
                int value;
                if (Values.TryGetValue(key, out entry) && entry[0] == IntType && int.TryParse(entry[1], out value))
                {
                    return value;
                }
                return defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (sLock)
            {
                Values[key] = new string[] { IntType, value.ToString() };
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (sLock)
            {
                string[] entry;
                if (Values.TryGetValue(key, out entry) && entry[0] == StringType)
                {
                    return entry[1];
                }
                return defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (sLock)
            {
                Values[key] = new string[] { StringType, value ?? string.Empty };
            }
        }

        public static bool HasKey(string key)
        {
            lock (sLock)
            {
                return Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (sLock)
            {
                Values.Remove(key);
            }
        }

        public static void Save()
        {
            lock (sLock)
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
            }
        }

        // Drops what is held in memory; the next use reads the file again.
        internal static void ResetForTests()
        {
            lock (sLock)
            {
                sValues = null;
            }
        }
    }
}
