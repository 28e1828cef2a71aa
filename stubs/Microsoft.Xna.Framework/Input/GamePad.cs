// Stand-in for XNA Framework 3.1's GamePad and its state: the four pads as the pad session sets them.
using System;

namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        internal static readonly bool[] Connected = new bool[4];
        /// <summary>The buttons held down per pad; LeftTrigger/RightTrigger held mean a full pull.</summary>
        internal static readonly Buttons[] Held = new Buttons[4];
        internal static readonly Vector2[] Left = new Vector2[4], Right = new Vector2[4];

        static GamePad()
        {
            Reset();
        }

        /// <summary>An unplugged pad reports IsConnected false and nothing down.</summary>
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            int i = (int)playerIndex;
            return Connected[i] ? new GamePadState(Held[i], Left[i], Right[i]) : new GamePadState();
        }

        /// <summary>All four pads plugged in and at rest.</summary>
        internal static void Reset()
        {
            for (int i = 0; i < 4; i++)
            {
                Connected[i] = true;
                Held[i] = 0;
                Left[i] = Right[i] = new Vector2();
            }
        }
    }

    public struct GamePadState
    {
        private readonly bool connected;
        private readonly Buttons down;
        private readonly GamePadThumbSticks thumbSticks;

        /// <summary>
        /// A thumbstick direction button is down when the stick is past 0.5 on that axis, as XNA's
        /// (e.g. LeftThumbstickUp when Left.Y > 0.5). Held triggers are a full pull, so the trigger
        /// buttons are exactly the held ones.
        /// </summary>
        internal GamePadState(Buttons held, Vector2 left, Vector2 right)
        {
            connected = true;
            thumbSticks = new GamePadThumbSticks(left, right);
            down = held
                | Stick(left, Buttons.LeftThumbstickLeft, Buttons.LeftThumbstickRight, Buttons.LeftThumbstickDown, Buttons.LeftThumbstickUp)
                | Stick(right, Buttons.RightThumbstickLeft, Buttons.RightThumbstickRight, Buttons.RightThumbstickDown, Buttons.RightThumbstickUp);
        }

        private static Buttons Stick(Vector2 v, Buttons left, Buttons right, Buttons down, Buttons up)
        {
            return (v.X < -0.5f ? left : 0) | (v.X > 0.5f ? right : 0) | (v.Y < -0.5f ? down : 0) | (v.Y > 0.5f ? up : 0);
        }

        public bool IsConnected { get { return connected; } }
        public GamePadThumbSticks ThumbSticks { get { return thumbSticks; } }

        /// <summary>True when every button in the given flags is down.</summary>
        public bool IsButtonDown(Buttons button)
        {
            return (down & button) == button;
        }
    }

    /// <summary>Stick positions -1..1, Y up (+1 = pushed up).</summary>
    public struct GamePadThumbSticks
    {
        private readonly Vector2 left, right;

        internal GamePadThumbSticks(Vector2 left, Vector2 right)
        {
            this.left = left;
            this.right = right;
        }

        public Vector2 Left { get { return left; } }
        public Vector2 Right { get { return right; } }
    }

    [Flags]
    public enum Buttons
    {
        DPadUp = 1,
        DPadDown = 2,
        DPadLeft = 4,
        DPadRight = 8,
        Start = 16,
        Back = 32,
        LeftStick = 64,
        RightStick = 128,
        LeftShoulder = 256,
        RightShoulder = 512,
        BigButton = 2048,
        A = 4096,
        B = 8192,
        X = 16384,
        Y = 32768,
        LeftThumbstickLeft = 2097152,
        RightTrigger = 4194304,
        LeftTrigger = 8388608,
        RightThumbstickUp = 16777216,
        RightThumbstickDown = 33554432,
        RightThumbstickRight = 67108864,
        RightThumbstickLeft = 134217728,
        LeftThumbstickUp = 268435456,
        LeftThumbstickDown = 536870912,
        LeftThumbstickRight = 1073741824
    }
}
