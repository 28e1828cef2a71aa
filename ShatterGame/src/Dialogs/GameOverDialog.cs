/*
 * Shows the game-over panel with two stacked options, Save Score and Quit to Menu, and reports
 * which one the player confirms. ButtonPushed moves a selector between the options on up and down
 * input, places it through SetSelectorPosition, and returns the current option on A. PopIn
 * attaches the panel at full size, PopOut queues a shrink ending in removal, and OnDraw skips
 * drawing while hidden.
 */
using System;
using XnaGame;
using System.Collections.Generic;
using XnaGame.Renderables;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XnaGame.Actions;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace ShatterGame.Dialogs
{
    public class GameOverDialog : GameObject
    {
        /// <summary>
        /// ButtonPushed returns None for every button but A; SaveScore then QuitToMenu is the
        /// top-to-bottom order the selector steps through.
        /// </summary>
        public enum Selection { None, SaveScore, QuitToMenu }

        private SpriteObject _back;
        private SpriteObject _text;
        public Boolean Enabled;
        private SpriteObject _select;
        private SpriteObject _backButton;
        private SpriteObject _selector;
        private Selection _selectorSpot;
        private SpriteObject _quitToMenu;
        private SpriteObject _saveScore;

        /// <summary>
        /// Each texture is looked up with the dictionary indexer, so a missing asset key throws
        /// KeyNotFoundException here. The prompt, back and selector sprites are parented to the
        /// background.
        /// </summary>
        public GameOverDialog() : base()
        {
            Dictionary<string, Texture2D> textures = XnaGame.XnaGame.GameContext.Textures;

            _back = new SpriteObject(textures["Art/Menu/menu_background"]);
            _back.Position = new Vector3(0, 0, -50);
            AddChild(_back);

            _saveScore = new SpriteObject(textures["Art/Menu/save_score"]);
            _saveScore.Position = new Vector3(194, -330, 5);
            AddChild(_saveScore);

            _quitToMenu = new SpriteObject(textures["Art/Menu/quit_to_menu"]);
            _quitToMenu.Position = new Vector3(150, -430, 5);
            AddChild(_quitToMenu);

            _text = new SpriteObject(textures["Art/Menu/game_over"]);
            _text.Position = new Vector3(194, -65, 0);
            AddChild(_text);

            _select = new SpriteObject(textures["Art/Menu/select"]);
            _select.Position = new Vector3(9, -560, -10);
            _back.AddChild(_select);

            _backButton = new SpriteObject(textures["Art/Menu/back"]);
            _backButton.Position = new Vector3(570, -560, -10);
            // Alpha 100 of 255 draws the back prompt faded.
            _backButton.Color = new Color(255, 255, 255, 100);
            _back.AddChild(_backButton);

            _selector = new SpriteObject(textures["Art/Menu/menu_selector"]);
            _back.AddChild(_selector);
            _selectorSpot = Selection.SaveScore;

            SetSelectorPosition();
        }

        /// <summary>
        /// X centres the selector across the background. Y takes the button's Y, subtracts half the
        /// button's height and adds half the selector's height, so the two share a mid-line when
        /// each sprite hangs down from its Y. For example, a 100-high button at -330 and a 60-high
        /// selector give -330 - 50 + 30 = -350. Quit to Menu places it 10 units lower, and for None
        /// the selector is left where it was.
        /// </summary>
        protected void SetSelectorPosition()
        {
            SpriteObject ob = null;
            if (_selectorSpot == Selection.SaveScore)
            {
                ob = _saveScore;
                _selector.Position = new Vector3((_back.Width - _selector.Width) / 2, ob.Position.Y - ob.Height / 2 + _selector.Height / 2, 40);
            }
            else if (_selectorSpot == Selection.QuitToMenu)
            {
                ob = _quitToMenu;
                _selector.Position = new Vector3((_back.Width - _selector.Width) / 2, ob.Position.Y - ob.Height / 2 + _selector.Height / 2 + 10, 40);
            }
            
        }

        private void ToggleStatus()
        {
            Enabled = !Enabled;
        }

        /// <summary>
        /// Scale is set back to 1 because PopOut leaves it near 0.001.
        /// </summary>
        public void PopIn(GameObject ob)
        {
            ob.AddChild(this);
            Enabled = false;
            
            Scale = new Vector3(1, 1, 1);

            Visible = true;
        }

        /// <summary>
        /// A step past either end is clamped, so the spot stays within SaveScore..QuitToMenu, and
        /// the select cue plays only when the spot changes. For example, up on Save Score gives
        /// None, which is clamped back to SaveScore, so no sound plays.
        /// </summary>
        public Selection ButtonPushed(Buttons b)
        {
            if (b == Buttons.LeftThumbstickDown || b == Buttons.DPadDown || b == Buttons.RightThumbstickDown)
            {
                Selection prev = _selectorSpot;

                _selectorSpot = _selectorSpot + 1;
                if (_selectorSpot >= Selection.QuitToMenu)
                    _selectorSpot = Selection.QuitToMenu;

                if (prev != _selectorSpot)
                {
                    Cue soundEffect = XnaGame.XnaGame.GameSoundBank.GetCue("select");
                    soundEffect.Play();
                }
            }
            else if (b == Buttons.LeftThumbstickUp || b == Buttons.DPadUp || b == Buttons.RightThumbstickUp)
            {

                Selection prev = _selectorSpot;

                _selectorSpot = _selectorSpot - 1;
                if (_selectorSpot <= Selection.SaveScore)
                    _selectorSpot = Selection.SaveScore;

                if (prev != _selectorSpot)
                {
                    Cue soundEffect = XnaGame.XnaGame.GameSoundBank.GetCue("select");
                    soundEffect.Play();
                }
            } else if (b == Buttons.A) {

              // The spot is unchanged on this path, so the selector is not repositioned.
              return _selectorSpot;

            }
            

            SetSelectorPosition();
            return Selection.None;
        }
       
        public void PopOut()
        {
            // Clearing queued actions first stops an earlier queued sequence from running before
            // this one.
            KillAllActions();
            Enabled = false;
            RunAction(ScaleTo.Create(new Vector3(1.06f, 1.06f, 1f), TimeSpan.FromSeconds(.1)));
            RunAction(ScaleTo.Create(new Vector3(.001f, .001f, 1f), TimeSpan.FromSeconds(.2)));
            // The actions run in sequence: a small bulge, then a shrink, then the panel
            // removes itself.
            RunAction(KillAction.Create());
        }

        protected override void OnDraw(XnaGame.Engine.RenderManager render)
        {
            if (!Visible)
                return;

            base.OnDraw(render);
        }
    }
}
