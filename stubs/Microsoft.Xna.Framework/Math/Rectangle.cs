// Stand-in for XNA Framework 3.1's Rectangle: the members this game calls.
namespace Microsoft.Xna.Framework
{
    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public static Rectangle Empty { get { return new Rectangle(); } }

        public Point Center { get { return new Point(X + Width / 2, Y + Height / 2); } }
    }
}
