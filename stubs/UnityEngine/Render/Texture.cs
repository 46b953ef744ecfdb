// Stand-in for the Unity engine's Texture, Texture2D and RenderTexture (not the engine): RGBA8 pixels in
// memory, rows from the bottom; EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum TextureWrapMode
    {
        Clamp = 1
    }

    public enum FilterMode
    {
        Point = 0
    }

    public class Texture : Object
    {
        internal byte[] mPixels = new byte[0];
        internal bool mOpaque;
        private int mWidth;
        private int mHeight;

        public int width { get { return mWidth; } }
        public int height { get { return mHeight; } }
        public TextureWrapMode wrapMode;
        public FilterMode filterMode;

        internal void Allocate(int w, int h)
        {
            mWidth = Math.Max(0, w);
            mHeight = Math.Max(0, h);
            mPixels = new byte[mWidth * mHeight * 4];
        }

        internal void Fill(Color color)
        {
            for (int i = 0; i < mWidth * mHeight; i++)
            {
                Put(i, color);
            }
        }

        internal void Put(int i, Color c)
        {
            mPixels[i * 4] = ToByte(c.r);
            mPixels[i * 4 + 1] = ToByte(c.g);
            mPixels[i * 4 + 2] = ToByte(c.b);
            mPixels[i * 4 + 3] = mOpaque ? (byte)255 : ToByte(c.a);
        }

        internal Color Get(int i)
        {
            return new Color(mPixels[i * 4] / 255f, mPixels[i * 4 + 1] / 255f, mPixels[i * 4 + 2] / 255f, mPixels[i * 4 + 3] / 255f);
        }

        private static byte ToByte(float f)
        {
            return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height);
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            mOpaque = textureFormat == TextureFormat.RGB24;
            Allocate(width, height);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                Put(y * width + x, color);
            }
        }

        public void Apply()
        {
        }

        /// <summary>
        /// Copies the source rect of RenderTexture.active to (destX, destY). src/ sets the active texture
        /// first and reads from the corner (0, 0) to (0, 0), so only the rect's size is used.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            int w = Math.Min((int)source.width, Math.Min(width, rt.width));
            int h = Math.Min((int)source.height, Math.Min(height, rt.height));
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    Put(y * width + x, rt.Get(y * rt.width + x));
                }
            }
        }

        /// <summary>An 8-bit RGBA PNG, top row first.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    z.Write(mPixels, y * width * 4, width * 4);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 12];
            BigEndian(chunk, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte)type[i];
            }
            Array.Copy(data, 0, chunk, 8, data.Length);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            BigEndian(chunk, data.Length + 8, ~crc);
            s.Write(chunk, 0, chunk.Length);
        }

        private static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }
    }
}
