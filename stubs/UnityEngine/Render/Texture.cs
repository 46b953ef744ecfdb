// Stand-in for the Unity engine's Texture, Texture2D and RenderTexture (not the engine): RGBA8 pixels in
// memory, rows from the bottom; EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
        Mirror,
        MirrorOnce
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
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
        public FilterMode filterMode = FilterMode.Bilinear;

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
        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height);
            this.depth = depth;
        }

        public void Release()
        {
        }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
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

        public Color GetPixel(int x, int y)
        {
            return Get(Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1));
        }

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < width * height && i < colors.Length; i++)
            {
                Put(i, colors[i]);
            }
        }

        public Color[] GetPixels()
        {
            Color[] colors = new Color[width * height];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Get(i);
            }
            return colors;
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        /// <summary>Copies the source rect of RenderTexture.active to (destX, destY); nothing without an active one.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null)
            {
                return;
            }
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height && dx >= 0 && dy >= 0 && dx < width && dy < height)
                    {
                        Put(dy * width + dx, rt.Get(sy * rt.width + sx));
                    }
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
