// Stand-in for the console's pads and players: reads the pad session, one command a line, from Console.In.
using System;
using System.Globalization;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    internal static class PadSession
    {
        /// <summary>Runs the commands until Exit, `quit` or the end of the input.</summary>
        internal static void Run(Game game)
        {
            string line;
            // Frames run only through `wait` and `press`, and no time passes between commands.
            // XNA's Game.Run differs: it keeps running frames on its own clock until Exit.
            while (!game.exiting && (line = Console.In.ReadLine()) != null)
            {
                int hash = line.IndexOf('#');
                string[] w = (hash < 0 ? line : line.Remove(hash)).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0)
                    continue;
                if (w.Length == 1 && w[0] == "quit")
                    return;
                if (!Command(game, w))
                    Console.WriteLine("unknown command: " + line.Trim());
            }
        }

        /// <summary>Runs one command; false when it is not a command of the session.</summary>
        private static bool Command(Game game, string[] w)
        {
            PlayerIndex p = PlayerIndex.One;
            Buttons b = 0;
            int n;
            float x = 0, y = 0;
            bool pad = w.Length > 1 && Name(w[1], out p);
            bool button = pad && w.Length == 3 && Name(w[2], out b);
            int i = (int)p;
            switch (w[0])
            {
                case "wait":
                    if (w.Length != 2 || !int.TryParse(w[1], NumberStyles.None, CultureInfo.InvariantCulture, out n))
                        return false;
                    while (n-- > 0 && !game.exiting)
                        game.Frame();
                    return true;
                case "press":
                    if (!button)
                        return false;
                    GamePad.Held[i] |= b;
                    game.Frame();
                    GamePad.Held[i] &= ~b;
                    if (!game.exiting)
                        game.Frame();
                    return true;
                case "hold":
                case "release":
                    if (!button)
                        return false;
                    GamePad.Held[i] = w[0] == "hold" ? GamePad.Held[i] | b : GamePad.Held[i] & ~b;
                    return true;
                case "stick":
                    if (!pad || w.Length != 5 || !Number(w[3], out x) || !Number(w[4], out y))
                        return false;
                    Vector2 v = new Vector2(Math.Clamp(x, -1f, 1f), Math.Clamp(y, -1f, 1f));
                    if (w[2] == "Left")
                        GamePad.Left[i] = v;
                    else if (w[2] == "Right")
                        GamePad.Right[i] = v;
                    else
                        return false;
                    return true;
                case "plug":
                case "unplug":
                    if (!pad || w.Length != 2)
                        return false;
                    GamePad.Connected[i] = w[0] == "plug";
                    return true;
                case "signin":
                    if (!pad || w.Length < 3)
                        return false;
                    SignedInGamer.SignIn(p, string.Join(" ", w, 2, w.Length - 2));
                    return true;
                case "signout":
                    if (!pad || w.Length != 2)
                        return false;
                    SignedInGamer.SignOut(p);
                    return true;
                case "screen":
                    if (w.Length != 1)
                        return false;
                    Console.WriteLine("screen");
                    FrameRecord.Print();
                    return true;
            }
            return false;
        }

        /// <summary>A member of the enum by its name (not by number).</summary>
        private static bool Name<T>(string s, out T value) where T : struct
        {
            return Enum.TryParse(s, out value) && char.IsLetter(s[0]) && Enum.IsDefined(typeof(T), value);
        }

        private static bool Number(string s, out float value)
        {
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
