using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using XnaGame.Utillities;

namespace XnaGame.Input
{
    /// <summary>
    /// Reads the four pads once a frame, keeps each player's state, and hands every button push
    /// and release to the game.
    /// </summary>
    public class InputManager
    {
        private static Enum[] _buttons = XnaUtils.GetEnumValues(typeof(Buttons));

        /// <summary>
        /// Last state read for each player, indexed by PlayerIndex.
        /// </summary>
        private GamePadState[] _states = new GamePadState[4];

        XnaGame _game;

        public InputManager(XnaGame game)
        {
            _game = game;
        }

        /// <summary>
        /// The pad state read by the last Update for the given player.
        /// </summary>
        public GamePadState GetGamePadState(PlayerIndex player)
        {
            return _states[(int)player];
        }

        /// <summary>
        /// Reads every pad and compares each button with the frame before: a button that went
        /// down reaches ButtonPushed, one that came up reaches ButtonReleased.
        /// </summary>
        public void Update()
        {
            for (PlayerIndex player = PlayerIndex.One; player <= PlayerIndex.Four; player++)
            {
                GamePadState old = _states[(int)player];
                GamePadState state = GamePad.GetState(player);
                _states[(int)player] = state;

                for (int i = 0; i < _buttons.Length; i++)
                {
                    Buttons b = (Buttons)_buttons[i];
                    bool down = state.IsButtonDown(b);

                    if (down && !old.IsButtonDown(b))
                    {
                        _game.ButtonPushed(player, b);
                    }
                    else if (!down && old.IsButtonDown(b))
                    {
                        _game.ButtonReleased(player, b);
                    }
                }
            }
        }
    }
}
