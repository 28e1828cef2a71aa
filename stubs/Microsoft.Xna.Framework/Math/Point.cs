// Stand-in for XNA Framework 3.1's Point: an integer screen point.
namespace Microsoft.Xna.Framework
{
    public struct Point
    {
        public int X, Y;

        public Point(int x, int y) { X = x; Y = y; }
    }
}
