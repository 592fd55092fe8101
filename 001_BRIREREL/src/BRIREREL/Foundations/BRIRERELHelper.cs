using System;
using System.Globalization;

namespace BRIREREL.Foundations
{
    public static class BRIRERELHelper
    {
        private const string kAppUUIDKey = "BRIRERELAppUUID";

        /// <summary>
        /// The app's 64-bit ID: made once at random and kept in the player prefs until
        /// ClearAppUUID.
        /// </summary>
        public static ulong GetAppID()
        {
            ulong appID;
            string stored = BRIRERELPlayerPrefs.GetString(kAppUUIDKey);
            if (!ulong.TryParse(stored, NumberStyles.None, CultureInfo.InvariantCulture, out appID) || appID == 0)
            {
                do
                {
                    appID = BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0);
                }
                while (appID == 0);
                BRIRERELPlayerPrefs.SetString(kAppUUIDKey, appID.ToString(CultureInfo.InvariantCulture));
                BRIRERELPlayerPrefs.Save();
            }
            return appID;
        }

        public static void ClearAppUUID()
        {
            BRIRERELPlayerPrefs.DeleteKey(kAppUUIDKey);
            BRIRERELPlayerPrefs.Save();
        }

        /// <summary>
        /// Local time, in a form DateTime.Parse reads back in any culture.
        /// </summary>
        public static string GetDateTimeString()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static ulong TimeFrom1970InSeconds()
        {
            return (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
