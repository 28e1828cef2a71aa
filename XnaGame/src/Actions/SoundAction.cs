/*
 * Plays a sound as a queued step on a GameObject, after the actions ahead of it in the queue
 * finish. It has no duration: its completed flag stays true, so the tick after Start runs the
 * empty Update, sees Completed, and calls Stop, which plays the sound and marks the action dead
 * for reuse by Create.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XnaGame.Renderables;
using XnaGame.Sounds;

namespace XnaGame.Actions
{
    public class SoundAction : GameAction
    {
        private Sound _sound;

        protected static Type _soundType = null;
        public static SoundAction Create(Sound sound)
        {
            if (_soundType == null)
            {
                _soundType = typeof(SoundAction);
            }
            if (!GameAction.SystemActions.ContainsKey(_soundType))
            {
                GameAction.SystemActions[_soundType] = new List<GameAction>();
            }

            for (int i = 0; i < SystemActions[_soundType].Count; i++)
            {
                SoundAction act = (SoundAction)SystemActions[_soundType][i];
                if (act.Dead)
                {
                    act._sound = sound;
                    act._dead = false;
                    // Reset to true rather than false, so a revived action finishes on its first
                    // Update like a new one.
                    act._completed = true;
                    act._started = false;
                    return act;
                }
            }

            SoundAction act_ = new SoundAction(sound);
            SystemActions[_soundType].Add(act_);
            return act_;
        }

        protected SoundAction(Sound sound)
        {
            this._sound = sound;
        }

        private SoundAction()
            : base()
        {
        }

        public override void Stop(GameObject obj)
        {
            _sound.Play();
            base.Stop(obj);
        }
    }
}
