/*
 * Shows an instructions panel with a back prompt and maps the B button to going back. PopIn
 * reparents it under the given object and queues a delay, a bounce past full size, and then
 * enables input. PopOut queues the reverse bounce and removal. OnTick keeps the three sprites'
 * visibility matched to the panel's.
 */
using System;
using System.Collections.Generic;
using XnaGame;
using XnaGame.Renderables;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XnaGame.Actions;
using Microsoft.Xna.Framework.Input;

namespace ShatterGame.Dialogs
{
    public class InstructionsDialog : GameObject
    {
        public enum Selection { None, Back }

        private SpriteObject _back;
        private SpriteObject _text;
        private SpriteObject _backButton;
        public Boolean Enabled;

        public InstructionsDialog()
            : base()
        {
            Dictionary<string, Texture2D> textures = XnaGame.XnaGame.GameContext.Textures;

            _back = new SpriteObject(textures["Art/Menu/menu_background"]);
            _back.Position = new Vector3(0, 0, -50);
            AddChild(_back);

            _text = new SpriteObject(textures["Art/Menu/instructions_back"]);
            _text.Position = new Vector3(80, -80, 5);
            AddChild(_text);

            _backButton = new SpriteObject(textures["Art/Menu/back"]);
            _backButton.Position = new Vector3(570, -560, -10);
            _back.AddChild(_backButton);
        }

        protected override void OnTick(TimeSpan dt)
        {
            // Because Visible is copied every tick, hiding the panel hides its parts from the next
            // tick on.
            _back.Visible = Visible;
            _text.Visible = Visible;
            _backButton.Visible = Visible;

            base.OnTick(dt);
        }

        public void PopIn(GameObject ob)
        {
            // Detaching first lets PopIn move the panel under a new parent, whatever it was
            // attached to before.
            RemoveFromParent();
            ob.AddChild(this);

            // Clearing queued actions stops a pending KillAction from an earlier PopOut from
            // removing the panel once it has been shown again.
            KillAllActions();
            Enabled = false;
            // The queued actions run one after another. From 0.001 scale the panel waits 0.3 s,
            // grows to 1.06 in 0.2 s and settles at 1 in 0.1 s, so input opens 0.6 s after the
            // call.
            Scale = new Vector3(.001f, .001f, 1);
            Visible = true;
            RunAction(IntervalAction.Create(TimeSpan.FromSeconds(.3)));
            RunAction(ScaleTo.Create(new Vector3(1.06f, 1.06f, 1f), TimeSpan.FromSeconds(.2)));
            RunAction(ScaleTo.Create(new Vector3(1, 1, 1), TimeSpan.FromSeconds(.1)));
            // Input is enabled once the panel has grown to full size.
            RunAction(CallBackAction.Create(delegate { Enabled = true; }));
        }

        public void PopOut()
        {
            KillAllActions();
            Enabled = false;
            RunAction(ScaleTo.Create(new Vector3(1.06f, 1.06f, 1f), TimeSpan.FromSeconds(.1)));
            RunAction(ScaleTo.Create(new Vector3(.001f, .001f, 1f), TimeSpan.FromSeconds(.2)));
            RunAction(KillAction.Create());
        }

        public Selection ButtonPushed(Buttons b)
        {
            // B is the only mapped button, and the result does not depend on Enabled.
            if (b == Buttons.B)
                return Selection.Back;
            return Selection.None;
        }
    }
}
