#region Using

using System;
using System.Collections.Generic;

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

 /// <summary>
    /// This class is a dialog in the game that shows the high scores of the shatter
    /// bubbles.  It's purpose is to popup and shift the boxes into position then 
    /// allow the user to close it.
    /// </summary>
    public class HighScoresDialog : GameObject
    {
        #region Private Instance Fields

        private SpriteObject _back;
        private SpriteObject _backButton;

        #endregion

        #region Public Instance Fields

        /// <summary>
        /// This tells if the high scores dialog is enabled, which means that it has popped up,
        /// and the user is now able to use it.
        /// </summary>
        public bool Enabled;

        #endregion
        
        #region Constructor

        /// <summary>
        /// This is the constructor for the dialog.  It builds that background for the 
        /// dialog and everything else needed.
        /// </summary>
        public HighScoresDialog()
        {
            #region Get Objects
            Dictionary<String, Texture2D> textures = XnaGame.XnaGame.GameContext.Textures;
            
            _back = new SpriteObject(textures["Art/Menu/menu_background"]);
            _back.Position = new Vector3(0, 0, -50);
            AddChild(_back);

            _backButton = new SpriteObject(textures["Art/Menu/back"]);
            _backButton.Position = new Vector3(570, -560, -10);
            _back.AddChild(_backButton);

            #endregion
        }

        #endregion

        #region Instance Overrides

        protected override void OnTick(TimeSpan dt)
        {
            // The background and back button copy the dialog's visibility every tick, so setting
            // Visible on the dialog is enough.
            _back.Visible = Visible;
            _backButton.Visible = Visible;
            base.OnTick(dt);
        }

        #endregion

        #region High Scores Animations

        /// <summary>
        /// Animate this dialog and add it to the given GameObject.
        /// </summary>
        public void PopIn(GameObject ob)
        {
            // Make sure the dialog doesn't have a parent before we add a new one
            RemoveFromParent();      
            // Removing the dialog from its parent first keeps a repeated PopIn from attaching it
            // twice.
            ob.AddChild(this);                       
            
            Enabled = false;                                                                                              
            // The dialog starts almost invisible and stays that way through the waits below.
            Scale = new Vector3(.001f, .001f, 1);

            Visible = true;                                                  
                                                                                                    
            // Shoot high scores in place                                               
            RunAction(IntervalAction.Create(TimeSpan.FromSeconds(.4f))); // Wait for animation        
            RunAction(IntervalAction.Create(TimeSpan.FromSeconds(.3))); // Wait for animation
            RunAction(ScaleTo.Create(new Vector3(1.06f, 1.06f, 1), TimeSpan.FromSeconds(.1)));
            RunAction(ScaleTo.Create(new Vector3(1, 1f, 1), TimeSpan.FromSeconds(.05)));
            // The names are shown only once the dialog has reached full size.
            RunAction(CallBackAction.Create(TurnOnNames));
        }

        public void TurnOnNames()
        {
            ShatterGame game = (ShatterGame)XnaGame.XnaGame.GameContext;
            game.TurnOnNames();
        }

        /// <summary>
        /// This function sets Enabled to false so that it cannot be used anylonger, and then 
        /// calls a pop out animation.
        /// </summary>
        public void PopOut()
        {
            // This also cancels a TurnOnNames that has not run yet when the dialog is closed
            // early.
            KillAllActions();                                           // Make sure the dialog doesn't pop out weirdly
            Enabled = false;                                            // Make dialog disabled
                                                                        // Shoot high scores out of place  
            RunAction(ScaleTo.Create(new Vector3(1.06f, 1.06f, 1), TimeSpan.FromSeconds(.05)));
            RunAction(ScaleTo.Create(new Vector3(.001f, .001f, 1), TimeSpan.FromSeconds(.1)));
            RunAction(KillAction.Create());   
            ShatterGame game = (ShatterGame)XnaGame.XnaGame.GameContext;
            // The names are turned off at once, before the 0.15 s shrink finishes.
            game.TurnOffNames();
        }

        #endregion

        #region Button controller

        /// <summary>
        /// This is the function that is called every time a button is pressed while in the dialog.
        /// A selection is returned to tell what was pressed.
        /// </summary>
        /// <param name="b">This is the button that was pressed</param>
        /// <returns>Close is returned when the back button is pushed, otherwise None</returns>
        public Selection ButtonPushed(Buttons b)
        {
            // Only B closes the dialog; every other button returns None.
            if (b == Buttons.B)
                return Selection.Close;

            return Selection.None;
        }

        /// <summary>
        /// This selection tells what was done in the high scores menu.
        /// </summary>
        public enum Selection
        {
            None,
            Close
        }

        #endregion
    }
}
