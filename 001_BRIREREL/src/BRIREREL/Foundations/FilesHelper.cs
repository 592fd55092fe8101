using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace BRIREREL.Foundations
{
    public static class FilesHelper
    {
        /// <summary>
        /// MD5 of the UTF-8 bytes of the text, as lower-case hex.
        /// </summary>
        public static string md5(string text)
        {
            return md5(Encoding.UTF8.GetBytes(text));
        }

        public static string md5(byte[] data)
        {
            using (MD5 hash = MD5.Create())
            {
                return ToHex(hash.ComputeHash(data));
            }
        }

        public static string md5file(string path)
        {
            using (MD5 hash = MD5.Create())
            using (FileStream stream = File.OpenRead(path))
            {
                return ToHex(hash.ComputeHash(stream));
            }
        }

        /// <summary>
        /// Copies the files shipped in the streaming assets into the persistent data folder, keeping
        /// their relative paths; files already there are left as they are.
        /// </summary>
        public static void FilesCopy()
        {
            string source = Application.streamingAssetsPath;
            string target = Application.persistentDataPath;
            if (!Directory.Exists(source))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string destination = Path.Combine(target, Path.GetRelativePath(source, file));
                if (!File.Exists(destination))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                    File.Copy(file, destination);
                }
            }
        }

        private static string ToHex(byte[] bytes)
        {
            StringBuilder builder = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }
}
