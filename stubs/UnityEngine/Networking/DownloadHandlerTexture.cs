// Stand-in for Unity's UnityEngine.Networking.DownloadHandlerTexture (turns a downloaded PNG image into a texture; null for other content).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private static readonly byte[] sSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        private readonly MemoryStream mBuffer = new MemoryStream();
        private Texture2D mTexture;
        private bool mDecoded;

        public Texture2D texture
        {
            get
            {
                if (!mDecoded)
                {
                    mDecoded = true;
                    mTexture = DecodePng(mBuffer.ToArray());
                }
                return mTexture;
            }
        }

        protected override byte[] GetData()
        {
            return mBuffer.ToArray();
        }

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            mBuffer.Write(data, 0, dataLength);
            return true;
        }

        // Non-interlaced 8-bit grey, grey+alpha, RGB and RGBA images; anything else gives null.
        private static Texture2D DecodePng(byte[] file)
        {
            // Only PNG data is read here; Unity's handler also decodes JPEG images, which give
            // null in this stub.
            if (file.Length < 8 || !file.AsSpan(0, 8).SequenceEqual(sSignature))
            {
                return null;
            }
            int width = 0, height = 0, channels = 0;
            MemoryStream compressed = new MemoryStream();
            for (int offset = 8; offset + 12 <= file.Length;)
            {
                int length = ReadBigEndian(file, offset);
                string type = System.Text.Encoding.ASCII.GetString(file, offset + 4, 4);
                int data = offset + 8;
                if (type == "IHDR")
                {
                    width = ReadBigEndian(file, data);
                    height = ReadBigEndian(file, data + 4);
                    byte colorType = file[data + 9];
                    // Palette images (colour type 3) get 0 channels and so give null, though
                    // Unity's handler loads them.
                    channels = colorType == 0 ? 1 : colorType == 4 ? 2 : colorType == 2 ? 3 : colorType == 6 ? 4 : 0;
                    if (file[data + 8] != 8 || file[data + 12] != 0)
                    {
                        channels = 0;
                    }
                }
                else if (type == "IDAT")
                {
                    compressed.Write(file, data, length);
                }
                offset = data + length + 4;
            }
            if (width <= 0 || height <= 0 || channels == 0)
            {
                return null;
            }
            int stride = width * channels;
            byte[] rows = new byte[(stride + 1) * height];
            compressed.Position = 0;
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionMode.Decompress))
            {
                int read = 0;
                int count;
                while (read < rows.Length && (count = zlib.Read(rows, read, rows.Length - read)) > 0)
                {
                    read += count;
                }
            }
            byte[] pixels = new byte[stride * height];
            for (int y = 0; y < height; y++)
            {
                byte filter = rows[y * (stride + 1)];
                for (int x = 0; x < stride; x++)
                {
                    int raw = rows[y * (stride + 1) + 1 + x];
                    int left = x >= channels ? pixels[y * stride + x - channels] : 0;
                    int up = y > 0 ? pixels[(y - 1) * stride + x] : 0;
                    int upLeft = x >= channels && y > 0 ? pixels[(y - 1) * stride + x - channels] : 0;
                    int predictor = filter == 1 ? left : filter == 2 ? up : filter == 3 ? (left + up) / 2 : filter == 4 ? Paeth(left, up, upLeft) : 0;
                    pixels[y * stride + x] = (byte)(raw + predictor);
                }
            }
            // PNG rows run from the top, texture rows from the bottom.
            Color32[] colors = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int p = y * stride + x * channels;
                    byte r = pixels[p];
                    byte g = channels >= 3 ? pixels[p + 1] : r;
                    byte b = channels >= 3 ? pixels[p + 2] : r;
                    byte a = channels == 4 ? pixels[p + 3] : channels == 2 ? pixels[p + 1] : (byte)255;
                    colors[(height - 1 - y) * width + x] = new Color32(r, g, b, a);
                }
            }
            Texture2D texture = new Texture2D(width, height);
            texture.SetPixels32(colors);
            return texture;
        }

        private static int Paeth(int left, int up, int upLeft)
        {
            int estimate = left + up - upLeft;
            int toLeft = Math.Abs(estimate - left);
            int toUp = Math.Abs(estimate - up);
            int toUpLeft = Math.Abs(estimate - upLeft);
            return toLeft <= toUp && toLeft <= toUpLeft ? left : toUp <= toUpLeft ? up : upLeft;
        }

        private static int ReadBigEndian(byte[] buffer, int offset)
        {
            return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
        }
    }
}
