// Stand-in for the Unity engine's Texture, Texture2D and RenderTexture (not the engine): RGBA8 pixels in
// memory, rows from the bottom; EncodeToPNG writes a real PNG through the PNG package.
using System;
using BigGustave;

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

        /// <summary>
        /// depth is ignored here and only a width by height RGBA pixel buffer is made, while Unity
        /// also creates a depth buffer with that many bits.
        /// </summary>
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

        /// <summary>
        /// Empty here, because SetPixel already writes into the in-memory buffer; in Unity, Apply
        /// uploads the pixel changes to the GPU.
        /// </summary>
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
            PngBuilder png = PngBuilder.Create(width, height, true);
            for (int i = 0; i < width * height; i++)
            {
                png.SetPixel(new Pixel(mPixels[i * 4], mPixels[i * 4 + 1], mPixels[i * 4 + 2], mPixels[i * 4 + 3], false), i % width, height - 1 - i / width);
            }
            return png.Save();
        }
    }
}
