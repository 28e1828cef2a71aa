#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XnaGame;
using XnaGame.Actions;
using XnaGame.Renderables;
#endregion

namespace ShatterGame.Dialogs
{
    public class MenuDialog : GameObject
    {
        #region Fields

        // The selector for the menu
        private SpriteObject _selector;

        // The current spot that the selector is in
        private Selection _selectorSpot;

        // This is the background of the dialog
        private SpriteObject _back;

        // Various objects used in the menu
        private SpriteObject _singlePlayer,
                             _instructions,
                             _localGame,
                             _highScores,
                             _select,
                             _backButton,
                             _buyButton,
                             _exit;

        // Whether or not the dialog is enabled
        public bool Enabled;

        #endregion

        #region Properties

        // This returns the buybutton.
        public SpriteObject BuyButton
        {
            get { return _buyButton; }
        }

        #endregion

        // This updates the menu every frame
        protected override void  OnTick(TimeSpan dt)
        {
 	         base.OnTick(dt);
        }

        // This is the contructor for the class
        public MenuDialog()
        {
            // Grab all of the textures from the game, and create sprite objects from the ones we want
            Dictionary<string, Texture2D> textures = XnaGame.XnaGame.GameContext.Textures;
            _back = new SpriteObject(textures["Art/Menu/menu_background"]);
            _back.Position = new Vector3(0, 0, 0);
            AddChild(_back);

            _singlePlayer = new SpriteObject(textures["Art/Menu/single_player"]);
            // Each menu item is centred horizontally on the background. Y grows more negative
            // going down, so the items run from -104 down to -429.
            _singlePlayer.Position = new Vector3((_back.Width - _singlePlayer.Width)/2,-104, 50);
            _back.AddChild(_singlePlayer);

            _localGame = new SpriteObject(textures["Art/Menu/multi_player"]);
            _localGame.Position = new Vector3((_back.Width - _localGame.Width) / 2, -186, 50);
            _back.AddChild(_localGame);

            _instructions = new SpriteObject(textures["Art/Menu/instructions"]);
            _instructions.Position = new Vector3((_back.Width - _instructions.Width) / 2, -266, 50);
            _back.AddChild(_instructions);

            _highScores = new SpriteObject(textures["Art/Menu/high_scores"]);
            _highScores.Position = new Vector3((_back.Width - _highScores.Width) / 2, -350, 50);
            _back.AddChild(_highScores);

            _exit = new SpriteObject(textures["Art/Menu/exit"]);
            _exit.Position = new Vector3((_back.Width - _exit.Width) / 2, -429, 50);
            _back.AddChild(_exit);

            _select = new SpriteObject(textures["Art/Menu/select"]);
            _select.Position = new Vector3(9, -560, 50);
            _back.AddChild(_select);

            _backButton = new SpriteObject(textures["Art/Menu/back"]);
            _backButton.Position = new Vector3(570, -560, 50);
            _back.AddChild(_backButton);

            _buyButton = new SpriteObject(textures["Art/Menu/buy"]);
            _buyButton.Position = new Vector3(269, -580, 50);
            _back.AddChild(_buyButton);

            _selector = new SpriteObject(textures["Art/Menu/menu_selector"]);
            _back.AddChild(_selector);

            // Set the default position of the selector
            _selectorSpot = Selection.SinglePlayer;
            // _selectorSpot must be set before this call. None has no matching sprite, so
            // SetSelectorPosition would dereference null.
            SetSelectorPosition();

            // Set the rotation and position of the buy button so it rotates in
            // the center of it
            _buyButton.Pivot = new Vector3(100, -35, 0);
            // The position is shifted by the same offset as the pivot, so the button stays where
            // it was placed while scaling about (100, -35).
            _buyButton.Position += new Vector3(100, -35, 0);

            // Set the action of the buy button
            for (int i = 0; i < 2; i++)
            {
                // Each round shrinks the button over 1.4 s, regrows it over 1.4 s, then calls
                // SizeBuy. SizeBuy queues one more round, so two rounds always stay queued and the
                // pulse never stops.
                _buyButton.RunAction(ScaleTo.Create(new Vector3(.85f, .85f, 1), TimeSpan.FromSeconds(1.4)));
                _buyButton.RunAction(ScaleTo.Create(new Vector3(1f, 1f, 1), TimeSpan.FromSeconds(1.4)));
                _buyButton.RunAction(CallBackAction.Create(SizeBuy));
            }
        }

        // This function changes the size of the buy button after an action has taken place
        // this was done so that it could look like it is incrementing, and decrementing forever
        private void SizeBuy()
        {
            _buyButton.RunAction(ScaleTo.Create(new Vector3(.85f, .85f, 1), TimeSpan.FromSeconds(1.4)));
            _buyButton.RunAction(ScaleTo.Create(new Vector3(1f, 1f, 1), TimeSpan.FromSeconds(1.4)));
            // Re-queueing itself keeps the 2.8 s pulse going for as long as the button's actions
            // are not killed.
            _buyButton.RunAction(CallBackAction.Create(SizeBuy));
        }

        // This toggles whether or not the menu is enabled or not
        private void ToggleStatus()
        {
            Enabled = !Enabled;
        }

        // This function processes the button, and tells what has happened
        public Selection ButtonPushed(Buttons b)
        {
            // If we are moving up, the buttons need to be up
            if (b == Buttons.DPadUp || b == Buttons.LeftThumbstickUp || b == Buttons.RightThumbstickUp)
            {
                Selection prev = _selectorSpot;
                // The enum order must match the on-screen order of the items. The clamp keeps Up
                // from stepping into None.
                _selectorSpot--;
                if (_selectorSpot <= Selection.SinglePlayer)
                    _selectorSpot = Selection.SinglePlayer;

                // The select sound plays only when the selection actually moved, not when pushing
                // against either end.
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
                // The clamp keeps Down from stepping past Exit.
                if (_selectorSpot >= Selection.Exit)
                    _selectorSpot = Selection.Exit;

                if (prev != _selectorSpot)
                {
                    Cue sound = XnaGame.XnaGame.GameSoundBank.GetCue("select");
                    sound.Play();
                }
            }
            else if (b == Buttons.A)
            {
                // A returns the current choice straight away and leaves the selector where it is.
                return _selectorSpot;
            }
            
            // Move the selector's position
            SetSelectorPosition();

            // Return that the menu hasn't had a selection made.
            return Selection.None;
        }

        // This function moves the selector to the proper spot inside of the menu
        protected void SetSelectorPosition()
        {
            SpriteObject sprite = null;

            // Find out where the selector is currently at
            if (_selectorSpot == Selection.SinglePlayer)
                sprite = _singlePlayer;
            else if (_selectorSpot == Selection.Instructions)
                sprite = _instructions;
            else if (_selectorSpot == Selection.LocalGame)
                sprite = _localGame;
            else if (_selectorSpot == Selection.HighScores)
                sprite = _highScores;
            else if (_selectorSpot == Selection.Exit)
                sprite = _exit;

            // Move the selector into position
            _selector.Position = new Vector3((_back.Width - _selector.Width) / 2, sprite.Position.Y - sprite.Height / 2 + (_selector.Height / 2), 40);
        }

        // This function creates the menu in a pop in animation
        public void PopIn(GameObject ob)
        {
            ob.AddChild(this);
            
            // Clearing queued actions stops a pending KillAction from an earlier PopOut from
            // removing the dialog once it has been added again.
            KillAllActions();
            // Input stays disabled during the 0.3 s grow. ToggleStatus at the end flips Enabled to
            // true, because it was just set to false here.
            Enabled = false;
            Scale = new Vector3(.001f, .001f, 1);
            RunAction(ScaleTo.Create(new Vector3(1.06f, 1.06f, 1), TimeSpan.FromSeconds(.2)));
            RunAction(ScaleTo.Create(new Vector3(1, 1, 1), TimeSpan.FromSeconds(.1)));
            RunAction(CallBackAction.Create(ToggleStatus));
        }

        // This function pops the dialog out
        public void PopOut()
        {
            KillAllActions();
            Enabled = false;

            RunAction(ScaleTo.Create(new Vector3(1.06f, 1.06f, 1), TimeSpan.FromSeconds(.1)));
            RunAction(ScaleTo.Create(new Vector3(.001f, .001f, 1), TimeSpan.FromSeconds(.2)));
            // KillAction is queued last, so the dialog is removed only after it has shrunk.
            RunAction(KillAction.Create());
        }

        //  This returns the bounding box of the menu
        protected override BoundingBox GetBoundingBox()
        {
            // The dialog has no sprite of its own, so its bounds are the union of its children.
            return ChildrenBoundingBox;
        }

        // This function returns the string rep of the menu
        public override string ToString()
        {
            return "Menu Dialog";
        }

        // This enumaration holds every value within the menu
        public enum Selection
        { 
            /// <summary>
            /// None is first, so it is the default value and means no choice has been made.
            /// </summary>
            None,
            SinglePlayer, 
            LocalGame,
            Instructions,
            HighScores,
            Exit
        }

    }
}
