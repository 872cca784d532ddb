using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using RainbowTwistHost;
using Xunit;

// Some tests change the effects' static language, which the others read.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RainbowTwist.Tests
{
    /// <summary>
    /// A 20×20 source of one colour, rendered by the example host.
    /// </summary>
    static class Picture
    {
        public static readonly ColorBgra Fill = ColorBgra.FromBgra(1, 2, 3, 4);

        public static Surface Source()
        {
            Surface source = new Surface(20, 20);
            for (int y = 0; y < 20; ++y)
                for (int x = 0; x < 20; ++x)
                    source[x, y] = Fill;
            return source;
        }

        public static Surface Render(PropertyBasedEffect effect, Rectangle? selection, params string[] settings)
        {
            return Host.Render(effect, Host.Open(effect, Source(), selection), settings);
        }

        public static int[] Bgra(ColorBgra c)
        {
            return new int[] { c.B, c.G, c.R, c.A };
        }
    }
}
