// Stand-in for XNA Framework 3.1's renderer output: nothing is drawn; this remembers what the last frame drew, for `screen`.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    internal static class FrameRecord
    {
        static readonly List<string> lines = new List<string>();

        // Game calls this just before each Draw. Print runs between frames, so the lines are those of the last completed frame.
        internal static void BeginFrame() { lines.Clear(); }

        internal static void Add(string line) { lines.Add(line); }

        internal static void Print()
        {
            foreach (string line in lines)
                Console.WriteLine(line);
        }

        // Projects a world point to the 1920x1080 frame, (0,0) top left.
        internal static Vector2 ToScreen(Vector3 world, Matrix view, Matrix projection)
        {
            Vector4 v = Vector4.Transform(world, view * projection);
            return new Vector2((v.X / v.W + 1) * 960, (1 - v.Y / v.W) * 540);
        }

        // A screen position as the `screen` lines print it: "x,y" in whole pixels.
        internal static string At(Vector2 p) { return (int)Math.Round(p.X) + "," + (int)Math.Round(p.Y); }
    }
}
