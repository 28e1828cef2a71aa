/*
 * Shows the end-of-wave dialog: a background and a title sprite, plus a grid of up to 27 medals
 * that appear one after another with a sound. PopIn takes free medals from the game's shared pool,
 * reparents them under this dialog and queues their timed reveal. It then attaches the dialog to
 * the given object and scales it up from nearly zero. PopOut shrinks it again but leaves it
 * attached, because PopIn detaches it first on the next call. OnTick keeps both sprites'
 * visibility in step with the dialog.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XnaGame.Actions;
using XnaGame.Engine;
using XnaGame.Renderables;
using XnaGame.Sounds;

namespace ShatterGame.Dialogs
{
    public class WaveComplete : GameObject
    {
        // Objects
        private SpriteObject _text;
        private SpriteObject _back;
        public bool Enabled;

        /// <summary>
        /// Created on the first PopIn and shared by every instance afterwards.
        /// </summary>
        private static Sound _TrophySound;

        public WaveComplete()
        {
            var textures = XnaGame.XnaGame.GameContext.Textures;
            _back = new SpriteObject(textures["Art/Menu/menu_background"]);
            _back.Position = new Vector3(0, 0, -50);
            AddChild(_back);

            _text = new SpriteObject(textures["Art/Menu/wave_complete"]);
            _text.Position = new Vector3(131, -80, 5);
            _text.Scale = new Vector3(0.5f, 0.5f, 1);
            AddChild(_text);
        }

        /// <summary>
        /// Returns the first of the 27 pooled medals of this type that has no parent, or null when
        /// all of them are attached somewhere.
        /// </summary>
        private Medal GetMedal(Medal.MedalType t)
        {
            var game = (ShatterGame)XnaGame.XnaGame.GameContext;
            for (int i = 0; i < 3 * 9; ++i)
                if (game.Medals[t][i].Parent == null)
                    return game.Medals[t][i];
            return null;
        }

        protected override void OnTick(TimeSpan dt)
        {
            // The child sprites have their own Visible flags, so the dialog's flag is copied to
            // them every tick.
            _back.Visible = Visible;
            _text.Visible = Visible;
            base.OnTick(dt);
        }

        public void PopIn(GameObject ob, List<Medal.MedalType> toDisplay)
        {
            // Detaching and killing queued actions first lets PopIn run again while a previous
            // pop-in or pop-out is still animating.
            RemoveFromParent();
            KillAllActions();
            if (_TrophySound == null)
                _TrophySound = new Sound("medals");

            ShatterGame g = (ShatterGame)XnaGame.XnaGame.GameContext;
            g.RemoveMedals();

            // Add all the medals
            for (int i = 0; i < toDisplay.Count && i < 3 * 9; ++i)
            {
                Medal m = GetMedal(toDisplay[i]);

                m.RemoveFromParent();
                AddChild(m);

                // Nine columns by three rows. For example, i = 10 gives slot (1, 1), so the
                // position is (133, -403, -10).
                int xSlot = i % 9;
                int ySlot = i / 9;
                
                m.KillAllActions();

                m.Visible = false;
                m.Color = Color.White;
                m.Position = new Vector3(58 + 75 * xSlot, -328 - 75 * ySlot, -i);
                m.Pivot = new Vector3(35, -35, 0);
                m.Scale = new Vector3(0.6f, 0.6f, 1);

                // The delay grows by 0.2 s per medal, so medal 0 waits 0.45 s and medal 3 waits
                // 1.05 s. Each medal then plays the sound, shows itself and shrinks from 0.6 to
                // 0.2.
                m.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(0.45f + 0.2f * i)));
                m.RunAction(SoundAction.Create(_TrophySound));
                m.RunAction(VisibleAction.Create(true));
                m.RunAction(ScaleTo.Create(new Vector3(0.2f, 0.2f , 1), TimeSpan.FromSeconds(0.15)));
            }

            ob.AddChild(this);
            Enabled = true;
            // Starts almost invisible, waits 0.3 s, overshoots to 1.06 over 0.2 s, then settles to
            // full size over 0.1 s.
            Scale = new Vector3(0.001f, 0.001f, 1);
            Visible = true;
            RunAction(IntervalAction.Create(TimeSpan.FromSeconds(0.3)));
            RunAction(ScaleTo.Create(new Vector3(1.06f, 1.06f, 1), TimeSpan.FromSeconds(0.2)));
            RunAction(ScaleTo.Create(new Vector3(1, 1, 1), TimeSpan.FromSeconds(0.1)));
        }

        public void PopOut()
        {
            // Enabled is cleared at once, before the shrink animation finishes.
            KillAllActions();
            Enabled = false;
            RunAction(ScaleTo.Create(new Vector3(1.06f, 1.06f, 1), TimeSpan.FromSeconds(0.1)));
            RunAction(ScaleTo.Create(new Vector3(0.001f, 0.001f, 1), TimeSpan.FromSeconds(0.2)));
        }

        public enum Selection
        {
            None,
            Continue,
        }

        /// <summary>
        /// Only the A button maps to Continue. Every other button returns None.
        /// </summary>
        public Selection ButtonPushed(Buttons b)
        {
            if (b == Buttons.A)
            {
                return Selection.Continue;
            }
            return Selection.None;
        }
    }
}
