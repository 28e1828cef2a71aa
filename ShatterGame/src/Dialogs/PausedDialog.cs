#region Using Statements

using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XnaGame.Actions;
using XnaGame;
using XnaGame.Renderables;
using XnaGame.Engine;
using XnaGame.Utillities;

#endregion

namespace ShatterGame.Dialogs
{
    public class PausedDialog : GameObject
    {
        #region Public Instance Fields

        public bool Enabled;

        #endregion

        #region Private Instance Fields

        private SpriteObject _back, _text, _select, _backButton, _selector,
                             _resume, _quitToMenu;

        private Selection _selectorSpot;

        #endregion

        // These are the possible selections in the paused box
        public enum Selection
        { 
            None,
            Resume,
            QuitToMenu
        }

        // This is the constructor for the paused box
        public PausedDialog()
        {
            #region Get Objects

            // Get all of the textures from the game and create sprites for them
            Dictionary<String, Texture2D> textures = XnaGame.XnaGame.GameContext.Textures;

            _back = new SpriteObject(textures["Art/Menu/menu_background"]);
            _back.Position = new Vector3(0, 0, -50);
            AddChild(_back);

            _resume = new SpriteObject(textures["Art/Menu/resume"]);
            _resume.Position = new Vector3(253, -300, 5);
            // Resume and QuitToMenu are children of the dialog itself rather than of _back.
            AddChild(_resume);

            _quitToMenu = new SpriteObject(textures["Art/Menu/quit_to_menu"]);
            _quitToMenu.Position = new Vector3(150, -400, 5);
            AddChild(_quitToMenu);

            _text = new SpriteObject(textures["Art/Menu/paused"]);
            _text.Position = new Vector3(90, -110, 0);
            AddChild(_text);

            _select = new SpriteObject(textures["Art/Menu/select"]);
            _select.Position = new Vector3(9, -560, -10);
            _back.AddChild(_select);

            _backButton = new SpriteObject(textures["Art/Menu/back"]);
            _backButton.Position = new Vector3(570, -560, -10);
            _back.AddChild(_backButton);

            _selector = new SpriteObject(textures["Art/Menu/menu_selector"]);
            _back.AddChild(_selector);            

            // Set the defaults
            _selectorSpot = Selection.Resume;
            // _selectorSpot must be Resume or QuitToMenu before this call, or the selector is not
            // placed.
            SetSelectorPosition();

            #endregion
        }

        // This function sets the position of the selector to where it should be
        // in the dialog
        protected void SetSelectorPosition()
        {
            SpriteObject sprite = null;

            // Find out where the selector is at
            if (_selectorSpot == Selection.Resume)
            {
                sprite = _resume;
                _selector.Position = new Vector3((_back.Width - _selector.Width) / 2, sprite.Position.Y - sprite.Height / 2 + (_selector.Height / 2), 40);
            }
            else if (_selectorSpot == Selection.QuitToMenu)
            {
                sprite = _quitToMenu;
                // QuitToMenu gets an extra 10 units upward compared with Resume.
                _selector.Position = new Vector3((_back.Width - _selector.Width) / 2, sprite.Position.Y - sprite.Height / 2 + (_selector.Height / 2) + 10, 40);
            }
        }

        // This function toggles the status of the dialog
        private void ToggleStatus()
        {
            Enabled = !Enabled;
        }

        // This function shows the dialog on the given object
        public void PopIn(GameObject ob)
        {
            // This is detached first so a repeat call does not add the dialog twice.
            RemoveFromParent();             
            ob.AddChild(this);            
            // Clearing queued actions stops the shrink and removal of an earlier PopOut.
            KillAllActions();
            Enabled = false;                                                                                              
            // There is no animation here; resetting Scale undoes any shrink left by an earlier
            // PopOut.
            Scale = new Vector3(1, 1, 1);
            Visible = true;
        }

        // This processes the controller
        public Selection ButtonPushed(Buttons b)
        {
            // B, or Start that paused the game, always means Resume, whatever is selected.
            if (b == Buttons.B || b == Buttons.Start)
                return Selection.Resume;
            else if (b == Buttons.DPadUp || b == Buttons.LeftThumbstickUp || b == Buttons.RightThumbstickUp)
            {
                Selection prev = _selectorSpot;
                _selectorSpot--;
                // The clamp keeps Up from stepping into None.
                if (_selectorSpot <= Selection.Resume)
                    _selectorSpot = Selection.Resume;

                if (prev != _selectorSpot)
                {
                    Cue sound = XnaGame.XnaGame.GameSoundBank.GetCue("select");
                    sound.Play();
                }
            }
            else if (b == Buttons.DPadDown || b == Buttons.LeftThumbstickDown || b == Buttons.RightThumbstickDown)
            {
                Selection prev = _selectorSpot;
                _selectorSpot++;
                if (_selectorSpot >= Selection.QuitToMenu)
                    _selectorSpot = Selection.QuitToMenu;

                if (prev != _selectorSpot)
                {
                    Cue sound = XnaGame.XnaGame.GameSoundBank.GetCue("select");
                    sound.Play();
                }
            }
            else if (b == Buttons.A)
            {
                // A returns the current choice without moving the selector.
                return _selectorSpot;
            }

            SetSelectorPosition();
            return Selection.None;
        }

        // This moves the dialog away from the screen
        public void PopOut()
        {
            KillAllActions();                                           // Make sure the dialog doesn't pop out weirdly
            Enabled = false;                                            // Make dialog disabled
            RunAction(ScaleTo.Create(new Vector3(1.06f, 1.06f, 1), TimeSpan.FromSeconds(.1)));
            RunAction(ScaleTo.Create(new Vector3(.001f, .001f, 1), TimeSpan.FromSeconds(.2)));
            // The dialog is removed only after the 0.3 s shrink.
            RunAction(KillAction.Create());
        }

    }
}
