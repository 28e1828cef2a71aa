/*
 * Shows or hides a GameObject as one step of its action queue, applying the stored flag in Stop.
 * Like SoundAction it has no duration: the completed flag starts and stays true, so it finishes on
 * the tick after Start. Create revives a dead pooled instance with the new flag or adds a new one.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    public class VisibleAction : GameAction
    {
        private bool _visible;

        protected static Type _visibleType = null;
        public static VisibleAction Create( bool visible )
        {
            if (_visibleType == null)
            {
                _visibleType = typeof(VisibleAction);
            }
            if (!GameAction.SystemActions.ContainsKey(_visibleType))
            {
                GameAction.SystemActions[_visibleType] = new List<GameAction>();
            }

            for (int i = 0; i < SystemActions[_visibleType].Count; i++)
            {
                VisibleAction act = (VisibleAction)SystemActions[_visibleType][i];
                if (act.Dead)
                {
                    act._visible = visible;
                    act._dead = false;
                    act._completed = true;
                    act._started = false;
                    return act;
                }
            }

            VisibleAction act_ = new VisibleAction( visible );
            SystemActions[_visibleType].Add(act_);
            return act_;
        }

        protected VisibleAction( bool visible )
        {
            this._visible = visible;
        }

        public override void Stop( GameObject obj )
        {
            // The flag is set when the step ends, so it takes effect two ticks after the action
            // reaches the head of the queue.
            obj.Visible = this._visible;
            base.Stop(obj);
        }
    }
}
