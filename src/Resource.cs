using System.Drawing;

namespace RainbowTwist
{
    /// <summary>
    /// The pictures embedded in the assembly. The icon is the one RainbowTwistEffectPlugin loads.
    /// </summary>
    public static class Resource
    {
        public static Bitmap RainbowTwist { get { return new Bitmap(typeof(RainbowTwistEffect.RainbowTwistEffectPlugin), "RainbowTwist.png"); } }
        public static Bitmap Offset { get { return new Bitmap(typeof(Resource), "Offset.png"); } }
    }
}
