// Stand-in for XNA Framework 3.1's MathHelper: the constants this game reads.
namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float Pi = (float)System.Math.PI;
        public const float PiOver2 = (float)(System.Math.PI / 2);
        public const float PiOver4 = (float)(System.Math.PI / 4);
    }
}
