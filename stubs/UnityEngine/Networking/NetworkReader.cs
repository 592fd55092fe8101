// Stand-in for Unity's UnityEngine.Networking.NetworkReader (reads back what a NetworkWriter packed).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkReader
    {
        private readonly byte[] mBuffer;
        private int mPosition;

        public NetworkReader(byte[] buffer)
        {
            mBuffer = buffer;
        }

        public NetworkReader(NetworkWriter writer) : this(writer.ToArray())
        {
        }

        public byte ReadByte()
        {
            if (mPosition >= mBuffer.Length)
            {
                throw new IndexOutOfRangeException("NetworkReader:ReadByte out of range:" + ToString());
            }
            return mBuffer[mPosition++];
        }

        public bool ReadBoolean()
        {
            return ReadByte() == 1;
        }

        public short ReadInt16()
        {
            return (short)ReadUInt16();
        }

        public ushort ReadUInt16()
        {
            return (ushort)ReadLittleEndian(2);
        }

        public float ReadSingle()
        {
            byte[] bytes = ReadBytes(4);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return BitConverter.ToSingle(bytes, 0);
        }

        /// <summary>
        /// Unity throws when the announced length reaches its string limit. This stub reads any
        /// length a ushort can hold, up to 65535 bytes.
        /// </summary>
        public string ReadString()
        {
            ushort length = ReadUInt16();
            if (length == 0)
            {
                return string.Empty;
            }
            return Encoding.UTF8.GetString(ReadBytes(length));
        }

        public NetworkInstanceId ReadNetworkId()
        {
            return new NetworkInstanceId(ReadPackedUInt32());
        }

        public uint ReadPackedUInt32()
        {
            byte a0 = ReadByte();
            if (a0 < 241)
            {
                return a0;
            }
            byte a1 = ReadByte();
            if (a0 <= 248)
            {
                return (uint)(240 + 256 * (a0 - 241) + a1);
            }
            byte a2 = ReadByte();
            if (a0 == 249)
            {
                return (uint)(2288 + 256 * a1 + a2);
            }
            if (a0 == 250)
            {
                return (uint)(a1 | (a2 << 8) | (ReadByte() << 16));
            }
            if (a0 == 251)
            {
                return (uint)(a1 | (a2 << 8) | (ReadByte() << 16) | (ReadByte() << 24));
            }
            throw new IndexOutOfRangeException("ReadPackedUInt32() failure: " + a0);
        }

        public ulong ReadPackedUInt64()
        {
            byte a0 = mBuffer[mPosition];
            if (a0 <= 249)
            {
                return ReadPackedUInt32();
            }
            ReadByte();
            return ReadLittleEndian(a0 - 247);
        }

        public override string ToString()
        {
            return "NetBuf sz:" + mBuffer.Length + " pos:" + mPosition;
        }

        private byte[] ReadBytes(int count)
        {
            if (mPosition + count > mBuffer.Length)
            {
                throw new IndexOutOfRangeException("NetworkReader:ReadBytes out of range: (" + count + ") " + ToString());
            }
            byte[] bytes = new byte[count];
            Buffer.BlockCopy(mBuffer, mPosition, bytes, 0, count);
            mPosition += count;
            return bytes;
        }

        private ulong ReadLittleEndian(int byteCount)
        {
            ulong value = 0;
            for (int i = 0; i < byteCount; i++)
            {
                value |= (ulong)ReadByte() << (8 * i);
            }
            return value;
        }
    }
}
