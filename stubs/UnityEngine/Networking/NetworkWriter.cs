// Stand-in for Unity's UnityEngine.Networking.NetworkWriter (packs values into a message in UNet's byte layout).
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Appends values to an in-memory buffer in UNet's wire layout: numbers go low byte first,
    /// strings as a two-byte UTF-8 length and then the bytes, and unsigned integers are packed by
    /// size behind marker bytes, so 300 becomes 241, 60. FinishMessage then overwrites the first
    /// two bytes with the length minus four.
    /// </summary>
    public class NetworkWriter
    {
        private readonly MemoryStream mBuffer = new MemoryStream();

        public byte[] ToArray()
        {
            return mBuffer.ToArray();
        }

        public void Write(byte value)
        {
            mBuffer.WriteByte(value);
        }

        public void Write(bool value)
        {
            Write((byte)(value ? 1 : 0));
        }

        public void Write(short value)
        {
            Write((ushort)value);
        }

        public void Write(ushort value)
        {
            Write((byte)(value & 0xff));
            Write((byte)((value >> 8) & 0xff));
        }

        public void Write(float value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            mBuffer.Write(bytes, 0, bytes.Length);
        }

        // A string goes as its UTF-8 length (two bytes) followed by the bytes; null as an empty string.
        public void Write(string value)
        {
            if (value == null)
            {
                Write((ushort)0);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length >= 32768)
            {
                throw new IndexOutOfRangeException("Serialize(string) too long: " + value.Length);
            }
            Write((ushort)bytes.Length);
            mBuffer.Write(bytes, 0, bytes.Length);
        }

        public void Write(NetworkInstanceId value)
        {
            WritePackedUInt32(value.Value);
        }

        // Small numbers take one byte: up to 240 as is, then 2, 3, 4 or 5 bytes behind a marker byte.
        public void WritePackedUInt32(uint value)
        {
            if (value <= 240)
            {
                Write((byte)value);
            }
            else if (value <= 2287)
            {
                Write((byte)((value - 240) / 256 + 241));
                Write((byte)((value - 240) % 256));
            }
            else if (value <= 67823)
            {
                Write((byte)249);
                Write((byte)((value - 2288) / 256));
                Write((byte)((value - 2288) % 256));
            }
            else if (value <= 16777215)
            {
                Write((byte)250);
                WriteLittleEndian(value, 3);
            }
            else
            {
                Write((byte)251);
                WriteLittleEndian(value, 4);
            }
        }

        public void WritePackedUInt64(ulong value)
        {
            if (value <= 67823)
            {
                WritePackedUInt32((uint)value);
                return;
            }
            int length = 3;
            while (length < 8 && (value >> (8 * length)) != 0)
            {
                length++;
            }
            Write((byte)(247 + length));
            WriteLittleEndian(value, length);
        }

        // Writes the message's size (what follows the size and type fields) into its first two bytes.
        internal void FinishMessage()
        {
            long end = mBuffer.Position;
            mBuffer.Position = 0;
            Write((ushort)(end - 4));
            mBuffer.Position = end;
        }

        private void WriteLittleEndian(ulong value, int byteCount)
        {
            for (int i = 0; i < byteCount; i++)
            {
                Write((byte)((value >> (8 * i)) & 0xff));
            }
        }
    }
}
