/*
 * Changes a GameObject's Scale linearly from its value at Start to a target over a fixed duration.
 * Create revives a dead pooled ScaleTo or adds a new one to SystemActions. Start stores the
 * starting scale and the difference to the target, Update adds that difference times the elapsed
 * fraction, and Stop sets the exact target.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    public class ScaleTo : IntervalAction
    {
        private Vector3 _endScale;
        private Vector3 _startScale;
        private Vector3 _diff;

        protected static Type _scaleType = null;
        public static ScaleTo Create(Vector3 endscale, TimeSpan timetoTake)
        {
            if (_scaleType == null)
            {
                _scaleType = typeof(ScaleTo);
            }
            if (!GameAction.SystemActions.ContainsKey(_scaleType))
            {
                GameAction.SystemActions[_scaleType] = new List<GameAction>();
            }

            for (int i = 0; i < SystemActions[_scaleType].Count; i++)
            {
                ScaleTo act = (ScaleTo)SystemActions[_scaleType][i];
                if (act.Dead)
                {
                    act._endScale = endscale;
                    act._timeToTake = timetoTake;
                    act._dead = false;
                    act._completed = false;
                    act._started = false;
                    return act;
                }
            }

            ScaleTo act_ = new ScaleTo(endscale, timetoTake);
            SystemActions[_scaleType].Add(act_);
            return act_;
        }

        protected ScaleTo( Vector3 endscale, TimeSpan timetoTake)
            : base (timetoTake )
        {
            _endScale = endscale;
        }

        public override void Start( GameObject obj )
        {
            _startScale = obj.Scale;
            // Worked case: start (1,1,1) and target (3,3,3) give a difference of (2,2,2); at 250
            // ms of 1000 ms Update sets (1.5,1.5,1.5).
            _diff = _endScale - _startScale;
            base.Start(obj);
        }

        public override void Stop( GameObject obj )
        {
            // Snapping to the target at Stop covers the last frame, whose Update used a fraction
            // below 1.
            obj.Scale = _endScale;
            base.Stop(obj);
        }

        public override void Update( TimeSpan dt, GameObject spr )
        {
            float percent = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);
            spr.Scale = _startScale + _diff * percent;

            base.Update(dt, spr);
        }
    }

}
