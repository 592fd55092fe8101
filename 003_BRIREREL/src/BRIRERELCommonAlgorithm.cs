using System;

namespace BRIREREL
{
    public static class BRIRERELCommonAlgorithm
    {
        public static string Base64Encode(byte[] data)
        {
            return Convert.ToBase64String(data);
        }

        public static byte[] Base64Decode(string text)
        {
            return Convert.FromBase64String(text);
        }

        /// <summary>
        /// The coding of the robot's broadcast and QR payloads, in its plainest form: the bytes go
        /// out as they are, so SimpleDecrypt(SimpleEncrypt(x)) gives x back.
        /// </summary>
        public static byte[] SimpleEncrypt(byte[] data)
        {
            return (byte[])data.Clone();
        }

        public static byte[] SimpleDecrypt(byte[] data)
        {
            return (byte[])data.Clone();
        }
    }
}
