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
    /// <summary>
    /// Rotates an object smoothly from its rotation at Start to a destination quaternion over a
    /// fixed duration.
    /// </summary>
    public class RotateTo : IntervalAction
    {
        private Quaternion _dest;
        private Quaternion _startRotation;

        /// <summary>
        /// Pooled factory with the same reuse rule as the other actions; a reused instance gets its
        /// new destination and duration.
        /// </summary>
        public static RotateTo Create(Quaternion destination, TimeSpan timetoTake)
        {
            if (_rotateType == null)
                _rotateType = typeof(RotateTo);

            if (!SystemActions.ContainsKey(_rotateType))
                SystemActions[_rotateType] = new List<GameAction>();

            for (int i = 0; i < SystemActions[_rotateType].Count; i++)
            {
                RotateTo action = (RotateTo)SystemActions[_rotateType][i];
                if (action.Dead)
                {
                    action._dest = destination;
                    action._timeToTake = timetoTake;
                    action._dead = false;
                    action._completed = false;
                    action._started = false;

                    return action;
                }
            }

            RotateTo newAction = new RotateTo(destination, timetoTake);
            SystemActions[_rotateType].Add(newAction);

            return newAction;
        }

        /// <summary>
        /// Fired when a sprite starts performing an action.
        /// </summary>
        /// <param name="obj"></param>
        public override void Start(GameObject obj)
        {
            // The start rotation is taken when the action starts, not when it is created, so the
            // rotation follows wherever the object is facing at that time.
            _startRotation = obj.Rotation;

            base.Start(obj);
        }

        /// <summary>
        /// Occurs when a sprite has finished performing an action.
        /// </summary>
        /// <param name="obj"></param>
        public override void Stop(GameObject obj)
        {
            // The exact destination is set on stop, because the last Update can end with an
            // interpolation amount just below 1.
            obj.Rotation = _dest;
            base.Stop(obj);
        }

        /// <summary>
        /// This function is called by the game world. Dt is the amount of time passed
        /// since the last update.
        /// </summary>
        /// <param name="dt">Delta time.</param>
        /// <param name="spr">Gameobject this action is affecting.</param>
        public override void Update(TimeSpan dt, GameObject spr)
        {
            // The fraction is computed from the elapsed time before base.Update adds dt, so it
            // lags by one frame. For example, 500 ms into 2000 ms gives 0.25. A zero duration
            // divides by zero.
            float amount = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);
            

            spr.Rotation = Quaternion.Slerp(_startRotation, _dest, amount);

            base.Update(dt, spr);
        }

        protected static Type _rotateType;

        protected RotateTo(Quaternion destination, TimeSpan timetoTake) : base(timetoTake)
        {
            _dest = destination;
        }
    }
}
