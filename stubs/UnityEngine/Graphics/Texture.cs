// Stand-in for Unity's Texture, Texture2D, TextureFormat and RenderTexture (engine stand-in,
// written for this project; not Unity's code). Texture2D holds real pixels: PNG/JPG decoded with
// StbImageSharp and encoded with StbImageWriteSharp. Row 0 is the bottom row, as in Unity.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, RGBAFloat = 20 }

    public class Texture : Object
    {
        protected int w, h;
        public virtual int width => w;
        public virtual int height => h;
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        TextureFormat m_Format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            w = Math.Max(0, width); h = Math.Max(0, height);
            m_Format = textureFormat;
            pixels = new Color32[w * h];
        }

        protected override Object CloneAsset()
        {
            var t = (Texture2D)base.CloneAsset();
            t.pixels = (Color32[])pixels.Clone();
            return t;
        }

        public TextureFormat format => m_Format;

        public Color GetPixel(int x, int y) => w == 0 || h == 0 ? Color.clear : (Color)pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];

        // Would upload the pixels to the graphics card; there is none.

        // Replaces size and pixels with the decoded PNG or JPG; false when the data is no image.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null) return false;
            w = img.Width; h = img.Height;
            m_Format = img.SourceComp == StbImageSharp.ColorComponents.RedGreenBlueAlpha || img.SourceComp == StbImageSharp.ColorComponents.GreyAlpha
                ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            pixels = new Color32[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int s = ((h - 1 - y) * w + x) * 4;
                    pixels[y * w + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                }
            return true;
        }

        byte[] TopDownRgba()
        {
            var data = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[y * w + x];
                    int d = ((h - 1 - y) * w + x) * 4;
                    data[d] = c.r; data[d + 1] = c.g; data[d + 2] = c.b; data[d + 3] = c.a;
                }
            return data;
        }

        public byte[] EncodeToPNG()
        {
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(TopDownRgba(), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownRgba(), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
            return ms.ToArray();
        }

        // Copies from the active render target (the screen when none). Nothing is drawn, so the
        // target holds only the colour it was cleared to.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            Color32 c = RenderTexture.active != null ? RenderTexture.active.clearColor : Color.black;
            for (int y = Math.Max(0, destY); y < Math.Min(h, destY + (int)source.height); y++)
                for (int x = Math.Max(0, destX); x < Math.Min(w, destX + (int)source.width); x++)
                    pixels[y * w + x] = c;
        }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        internal Color clearColor = Color.black;

        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }

        public static RenderTexture active { get; set; }

        public bool Create() => true;
    }
}
