// Stand-in for the host editor's plugin API: only the members that the effects and the example call.
using System;
using System.Drawing;

namespace PaintDotNet
{
    public struct ColorBgra
    {
        public byte B;
        public byte G;
        public byte R;
        public byte A;

        public static ColorBgra FromBgra(byte b, byte g, byte r, byte a)
        {
            return new ColorBgra { B = b, G = g, R = r, A = a };
        }

        public static ColorBgra FromBgr(byte b, byte g, byte r)
        {
            return FromBgra(b, g, r, 255);
        }
    }

    public static class Int32Util
    {
        public static byte ClampToByte(int x)
        {
            return (byte)Math.Max(0, Math.Min(255, x));
        }
    }

    /// <summary>
    /// A picture held as rows of BGRA pixels.
    /// </summary>
    public sealed class Surface
    {
        readonly ColorBgra[] pixels;

        public Surface(int width, int height)
        {
            Width = width;
            Height = height;
            pixels = new ColorBgra[width * height];
        }

        public int Width { get; }
        public int Height { get; }
        public Rectangle Bounds { get { return new Rectangle(0, 0, Width, Height); } }

        public ColorBgra this[int x, int y]
        {
            get { return pixels[CheckedIndex(x, y)]; }
            set { pixels[CheckedIndex(x, y)] = value; }
        }

        int CheckedIndex(int x, int y)
        {
            if (x < 0 || x >= Width || y < 0 || y >= Height)
                throw new ArgumentOutOfRangeException(null, "(" + x + ", " + y + ") is outside the surface");
            return y * Width + x;
        }

        /// <summary>
        /// Gives a bitmap of the pixels in bounds. This stand-in copies them.
        /// </summary>
        public Bitmap CreateAliasedBitmap(Rectangle bounds)
        {
            Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height);
            for (int y = 0; y < bounds.Height; ++y)
                for (int x = 0; x < bounds.Width; ++x)
                {
                    ColorBgra c = this[bounds.Left + x, bounds.Top + y];
                    bitmap.SetPixel(x, y, Color.FromArgb(c.A, c.R, c.G, c.B));
                }
            return bitmap;
        }
    }

    public sealed class RenderArgs
    {
        public RenderArgs(Surface surface)
        {
            Surface = surface;
        }

        public Surface Surface { get; }
    }

    public sealed class ImageResource
    {
        ImageResource(Image image)
        {
            Image = image;
        }

        public Image Image { get; }

        public static ImageResource FromImage(Image image)
        {
            return new ImageResource(image);
        }
    }
}
