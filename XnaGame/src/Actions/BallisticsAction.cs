/*
 * Moves a game object along a path under constant acceleration for a fixed duration, as a pooled
 * interval action. Create reuses a dead pooled instance or adds a new one. Each Update steps
 * position and velocity by the frame's elapsed seconds before the base interval logic runs.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    public class BallisticsAction : IntervalAction
    {
        private Vector3 _vel;
        private Vector3 _acc;

        public static BallisticsAction Create(Vector3 velocity, Vector3 acceleration, TimeSpan timetotake)
        {
            if (_ballisticsType == null)
                _ballisticsType = typeof(BallisticsAction);

            if (!SystemActions.ContainsKey(_ballisticsType))
                SystemActions[_ballisticsType] = new List<GameAction>();

            for (int i = 0; i < SystemActions[_ballisticsType].Count; i++)
            {
                BallisticsAction action = (BallisticsAction)SystemActions[_ballisticsType][i];
                if (action.Dead)
                {
                    // Velocity must be reset on reuse because Update changes it every frame.
                    action._vel = velocity;
                    action._acc = acceleration;
                    action._timeToTake = timetotake;
                    action._dead = false;
                    action._completed = false;
                    action._started = false;

                    return action;
                }
            }

            BallisticsAction newAction = new BallisticsAction(velocity, acceleration, timetotake);
            SystemActions[_ballisticsType].Add(newAction);

            return newAction;
        }

        /// <summary>
        /// This function is called by the game world. Dt is the amount of time passed
        /// since the last update.
        /// </summary>
        /// <param name="dt">Delta time.</param>
        /// <param name="spr">Gameobject this action is affecting.</param>
        public override void Update(TimeSpan dt, GameObject spr)
        {
            // Position moves by the velocity from before this step, and only then does velocity
            // gain acceleration. With velocity (0,10,0), acceleration (0,-10,0) and a 0.5 s frame,
            // the object rises 5 units and velocity drops to (0,5,0), so the next 0.5 s frame
            // rises 2.5.
            spr.Position += _vel * (float)dt.TotalSeconds;
            _vel += _acc * (float)dt.TotalSeconds;

            base.Update(dt, spr);
        }

        protected static Type _ballisticsType;

        protected BallisticsAction(Vector3 velocity, Vector3 acceleration, TimeSpan timetotake) : base(timetotake)
        {
            _vel = velocity;
            _acc = acceleration;
        }
    }
}
