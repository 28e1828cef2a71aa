// Stand-in for XNA Framework 3.1's Color: packed RGBA bytes, the members this game calls.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Color
    {
        private uint packedValue; // A << 24 | R << 16 | G << 8 | B, as XNA 3.1 packs it

        public Color(byte r, byte g, byte b, byte a) { packedValue = (uint)(a << 24 | r << 16 | g << 8 | b); }

        public byte R { get { return (byte)(packedValue >> 16); } }
        public byte G { get { return (byte)(packedValue >> 8); } }
        public byte B { get { return (byte)packedValue; } }
        public byte A { get { return (byte)(packedValue >> 24); } }

        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color TransparentWhite { get { return new Color(255, 255, 255, 0); } }
        public static Color OrangeRed { get { return new Color(255, 69, 0, 255); } }

        public static Color Lerp(Color value1, Color value2, float amount)
        {
            // Fixed point, amount clamped to 0..1 and scaled to 16 bits, as XNA does.
            int t = (int)Math.Round(Math.Max(0f, Math.Min(1f, amount)) * 65536f);
            return new Color(Mix(value1.R, value2.R, t), Mix(value1.G, value2.G, t), Mix(value1.B, value2.B, t), Mix(value1.A, value2.A, t));
        }

        private static byte Mix(int a, int b, int t) { return (byte)(a + (((b - a) * t) >> 16)); }
    }
}
