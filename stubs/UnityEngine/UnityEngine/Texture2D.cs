// Stand-in for UnityEngine.Texture2D: an image held as pixels in memory (nothing is uploaded or drawn).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] mPixels;
        private TextureFormat mFormat;

        // A blank placeholder (a missing image asset).
        internal Texture2D() : this(1, 1)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            mWidth = width;
            mHeight = height;
            mFormat = textureFormat;
            mPixels = new Color[Math.Max(0, width * height)];
        }

        public override int width
        {
            get { return mWidth; }
            set { throw new InvalidOperationException("Texture2D width cannot be set; use a new texture."); }
        }

        public override int height
        {
            get { return mHeight; }
            set { throw new InvalidOperationException("Texture2D height cannot be set; use a new texture."); }
        }

        public TextureFormat format
        {
            get { return mFormat; }
        }

        public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipChain, bool linear, IntPtr nativeTex)
        {
            // The native texture pointer and the linear flag are ignored and a blank texture of
            // the given size is made, unlike Unity, which wraps the existing native texture.
            return new Texture2D(width, height, format, mipChain);
        }

        public Color[] GetPixels(int miplevel)
        {
            // The mip level is ignored and the full-size pixels are returned, unlike Unity, which
            // returns the pixels of the requested mip level.
            return (Color[])mPixels.Clone();
        }

        public void SetPixels(Color[] colors, int miplevel)
        {
            // The length is checked against the full-size image and the pixels are written there
            // whatever miplevel is given, unlike Unity, which writes the requested mip level.
            if (colors.Length != mPixels.Length)
            {
                throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
            }
            Array.Copy(colors, mPixels, colors.Length);
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != mPixels.Length)
            {
                throw new ArgumentException("SetPixels32 called with invalid number of pixels in the array");
            }
            for (int i = 0; i < colors.Length; i++)
            {
                mPixels[i] = colors[i];
            }
        }

        public Color GetPixelBilinear(float u, float v)
        {
            if (mWidth == 0 || mHeight == 0)
            {
                return Color.clear;
            }
            float x = u * mWidth - 0.5f;
            float y = v * mHeight - 0.5f;
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            float fx = x - x0;
            float fy = y - y0;
            Color bottom = Color.Lerp(Pixel(x0, y0), Pixel(x0 + 1, y0), fx);
            Color top = Color.Lerp(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }

        private Color Pixel(int x, int y)
        {
            // Samples outside the image always clamp to the edge here, unlike Unity, which wraps
            // the coordinates according to the texture's wrapMode.
            x = Math.Min(Math.Max(x, 0), mWidth - 1);
            y = Math.Min(Math.Max(y, 0), mHeight - 1);
            return mPixels[y * mWidth + x];
        }

        // The active render texture holds no drawn image, so the area reads as black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x;
                    int py = destY + y;
                    if (px >= 0 && px < mWidth && py >= 0 && py < mHeight)
                    {
                        mPixels[py * mWidth + px] = Color.black;
                    }
                }
            }
        }

        public void LoadRawTextureData(byte[] data)
        {
            int channels = mFormat == TextureFormat.RGB24 ? 3 : 4;
            if (data.Length < mPixels.Length * channels)
            {
                throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            }
            for (int i = 0; i < mPixels.Length; i++)
            {
                int offset = i * channels;
                if (mFormat == TextureFormat.ARGB32)
                {
                    mPixels[i] = new Color32(data[offset + 1], data[offset + 2], data[offset + 3], data[offset]);
                }
                else
                {
                    mPixels[i] = new Color32(data[offset], data[offset + 1], data[offset + 2], channels == 4 ? data[offset + 3] : (byte)255);
                }
            }
        }

        /// <summary>
        /// This does nothing here because no copy exists on the graphics card, unlike Unity, where
        /// Apply uploads the changed pixels to it.
        /// </summary>
        public void Apply()
        {
        }

        // Writes the pixels as a PNG image (the stand-in has no JPEG encoder; image readers accept it by its content).
        public byte[] EncodeToJPG()
        {
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                byte[] header = new byte[13];
                WriteBigEndian(header, 0, (uint)mWidth);
                WriteBigEndian(header, 4, (uint)mHeight);
                header[8] = 8;
                header[9] = 6;
                WriteChunk(png, "IHDR", header);
                using (MemoryStream raw = new MemoryStream())
                {
                    using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Fastest, true))
                    {
                        for (int y = mHeight - 1; y >= 0; y--)
                        {
                            zlib.WriteByte(0);
                            for (int x = 0; x < mWidth; x++)
                            {
                                Color32 c = mPixels[y * mWidth + x];
                                zlib.WriteByte(c.r);
                                zlib.WriteByte(c.g);
                                zlib.WriteByte(c.b);
                                zlib.WriteByte(c.a);
                            }
                        }
                    }
                    WriteChunk(png, "IDAT", raw.ToArray());
                }
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, (uint)data.Length);
            stream.Write(length, 0, 4);
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            stream.Write(typeBytes, 0, 4);
            stream.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, typeBytes), data) ^ 0xFFFFFFFFu;
            byte[] crcBytes = new byte[4];
            WriteBigEndian(crcBytes, 0, crc);
            stream.Write(crcBytes, 0, 4);
        }

        private static uint Crc(uint crc, byte[] data)
        {
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            return crc;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
