// Stand-in for UnityEngine.TextAsset: the contents of a data file under 002_Module/Resources.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private byte[] mBytes;

        internal TextAsset(byte[] bytes)
        {
            mBytes = bytes;
        }

        public byte[] bytes
        {
            get { return (byte[])mBytes.Clone(); }
        }

        public string text
        {
            get
            {
                int start = mBytes.Length >= 3 && mBytes[0] == 0xEF && mBytes[1] == 0xBB && mBytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(mBytes, start, mBytes.Length - start);
            }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
