using System;
using System.Globalization;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace COMMON
{
    /// <summary>
    /// AES in CBC mode with PKCS7 padding over UTF-8 text; the cipher text is Base64. The key is
    /// the UTF-8 bytes of its string. The vector is either the UTF-8 bytes of its string or, when
    /// vectorInDecimal is set, a decimal number whose 16 big-endian bytes are the vector.
    /// </summary>
    public static class AESCrypt
    {
        public static string encryptAES(string text, string key, string vector, bool vectorInDecimal)
        {
            using (Aes aes = Create(key, vector, vectorInDecimal))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string decryptAES(string text, string key, string vector, bool vectorInDecimal)
        {
            using (Aes aes = Create(key, vector, vectorInDecimal))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes Create(string key, string vector, bool vectorInDecimal)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.UTF8.GetBytes(key);
            aes.IV = vectorInDecimal ? DecimalToBytes(vector) : Encoding.UTF8.GetBytes(vector);
            return aes;
        }

        private static byte[] DecimalToBytes(string vector)
        {
            byte[] number = BigInteger.Parse(vector, NumberStyles.None, CultureInfo.InvariantCulture).ToByteArray(true, true);
            byte[] bytes = new byte[16];
            Array.Copy(number, 0, bytes, bytes.Length - number.Length, number.Length);
            return bytes;
        }
    }
}
