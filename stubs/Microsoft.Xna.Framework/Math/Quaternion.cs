// Stand-in for XNA Framework 3.1's Quaternion: the members this game calls, doing the real math.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Quaternion
    {
        public float X, Y, Z, W;

        /// <summary>
        /// The four-float constructor is private in this stub, unlike XNA's Quaternion, where it is
        /// public.
        /// </summary>
        private Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public static Quaternion Identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
        {
            float s = (float)Math.Sin(angle * 0.5f);
            return new Quaternion(axis.X * s, axis.Y * s, axis.Z * s, (float)Math.Cos(angle * 0.5f));
        }

        public static Quaternion Slerp(Quaternion quaternion1, Quaternion quaternion2, float amount)
        {
            Quaternion a = quaternion1, b = quaternion2;
            float dot = a.X * b.X + a.Y * b.Y + a.Z * b.Z + a.W * b.W;
            bool flip = dot < 0f;
            if (flip) dot = -dot;
            float s1, s2;
            if (dot > 0.999999f)
            {
                s1 = 1f - amount;
                s2 = amount;
            }
            else
            {
                float theta = (float)Math.Acos(dot), inv = 1f / (float)Math.Sin(theta);
                s1 = (float)Math.Sin((1f - amount) * theta) * inv;
                s2 = (float)Math.Sin(amount * theta) * inv;
            }
            if (flip) s2 = -s2;
            return new Quaternion(s1 * a.X + s2 * b.X, s1 * a.Y + s2 * b.Y, s1 * a.Z + s2 * b.Z, s1 * a.W + s2 * b.W);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.X * b.W + b.X * a.W + a.Y * b.Z - a.Z * b.Y,
                a.Y * b.W + b.Y * a.W + a.Z * b.X - a.X * b.Z,
                a.Z * b.W + b.Z * a.W + a.X * b.Y - a.Y * b.X,
                a.W * b.W - (a.X * b.X + a.Y * b.Y + a.Z * b.Z));
        }
    }
}
