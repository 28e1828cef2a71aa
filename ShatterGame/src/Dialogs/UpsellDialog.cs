/*
 * A pop-up dialog built from sprites: a background at depth -50 carries the select highlight and
 * the buy and back buttons as its children, and the text sprite sits beside it. PopIn moves the
 * dialog under a given parent and queues a grow animation. PopOut queues a shrink followed by
 * removal. Both methods clear Enabled, which no code here sets back to true. Input is reduced to a
 * Selection, where only B has a meaning.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using XnaGame;
using XnaGame.Actions;
using XnaGame.Renderables;
using XnaGame.Utillities;

namespace ShatterGame.Dialogs
{
    public class UpsellDialog : GameObject
    {
        public enum Selection
        {
            None,
            Back
        }

        private SpriteObject _back;
        private SpriteObject _text;
        private SpriteObject _backButton;

        private SpriteObject _buyButton;

        private SpriteObject _select;

        public bool Enabled;

        public UpsellDialog()
        {
            Dictionary<string, Texture2D> textures = XnaGame.XnaGame.GameContext.Textures;

            _back = new SpriteObject(textures["Art/Menu/menu_background"]);
            _back.Position = new Vector3(0, 0, -50);
            AddChild(_back);
            
            _text = new SpriteObject(textures["Art/Menu/upsell"]);
            _text.Position = new Vector3(70, 0, 5);
            AddChild(_text);

            _select = new SpriteObject(textures["Art/Menu/select"]);
            // Sprites added to _back take positions relative to it, so these offsets move with the
            // background.
            _select.Position = new Vector3(9, -560, 50);
            _select.Color = new Color(255, 255, 255, 100);
            _back.AddChild(_select);
            _buyButton = new SpriteObject(textures["Art/Menu/buy"]);
            _buyButton.Position = new Vector3(269, -580, 50);
            _back.AddChild(_buyButton);

            _backButton = new SpriteObject(textures["Art/Menu/back"]);
            _backButton.Position = new Vector3(570, -560, -10);
            _back.AddChild(_backButton);
        }


        protected override void OnTick(TimeSpan dt)
        {
            // Copies the dialog's own Visible flag onto its sprites on every tick, before the base
            // tick runs.
            _back.Visible = base.Visible;
            _text.Visible = base.Visible;
            _backButton.Visible = base.Visible;
            base.OnTick(dt);
        }

        public void PopIn(GameObject ob)
        {
            // Detaching first lets PopIn be called again while the dialog is already shown
            // elsewhere.
            this.RemoveFromParent(); ob.AddChild(this);
            // Clears a pending removal from an earlier PopOut, so it cannot detach the dialog.
            KillAllActions();
            Enabled = false;
            // Starts from a near-zero scale so the dialog grows from a point.
            Scale = new Vector3(0.001f, 0.001f, 1);
            Visible = true;

            // The queued actions are a 0.3 s pause, then 0.2 s up to 1.06, then 0.1 s back to 1,
            // giving an overshoot-and-settle effect.
            this.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(.3)));
            this.RunAction(ScaleTo.Create(new Vector3(1.06f, 1.06f, 1), TimeSpan.FromSeconds(.2)));
            this.RunAction(ScaleTo.Create(new Vector3(1, 1, 1), TimeSpan.FromSeconds(.1)));
        }

        public void PopOut()
        {
            KillAllActions();
            Enabled = false;
            this.RunAction(ScaleTo.Create(new Vector3(1.06f, 1.06f, 1), TimeSpan.FromSeconds(.1)));
            this.RunAction(ScaleTo.Create(new Vector3(0.001f, 0.001f, 1), TimeSpan.FromSeconds(.2)));
            // Removes the dialog once the shrink actions queued before it have run.
            this.RunAction(KillAction.Create());
        }
        public Selection ButtonPushed(Buttons b)
        {
            // Every button other than B, including A, yields None.
            switch (b)
            {
                case Buttons.B:
                    return Selection.Back;
                default: return Selection.None;
            }
        }
    }
}
