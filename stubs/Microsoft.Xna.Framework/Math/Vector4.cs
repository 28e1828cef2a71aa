// Stand-in for XNA Framework 3.1's Vector4: the members this game calls, doing the real math.
namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// This stub declares no constructors, unlike XNA's Vector4, which has public ones.
    /// </summary>
    public struct Vector4
    {
        public float X, Y, Z, W;

        public static Vector4 Transform(Vector3 position, Matrix matrix)
        {
            Vector4 v; v.X = position.X; v.Y = position.Y; v.Z = position.Z; v.W = 1f;
            return Transform(v, matrix);
        }

        public static Vector4 Transform(Vector4 v, Matrix m)
        {
            Vector4 r;
            r.X = v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + v.W * m.M41;
            r.Y = v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + v.W * m.M42;
            r.Z = v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + v.W * m.M43;
            r.W = v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + v.W * m.M44;
            return r;
        }
    }
}
