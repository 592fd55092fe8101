// Stand-in for UnityEngine.SystemInfo: describes this machine as a Windows desktop, with a stable device id.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "Desktop PC"; }
        }

        public static string operatingSystem
        {
            get { return "Windows 10 (10.0.19045) 64bit"; }
        }

        public static string deviceUniqueIdentifier
        {
            get
            {
                using (SHA1 sha = SHA1.Create())
                {
                    // The id here comes from the machine name alone, unlike Unity on Windows,
                    // which hashes details of the computer's hardware.
                    byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                    return Convert.ToHexString(hash).ToLowerInvariant();
                }
            }
        }
    }
}
