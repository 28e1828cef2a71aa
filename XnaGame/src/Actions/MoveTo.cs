using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    /// <summary>
    /// Moves the object linearly from its position at Start to _dest over the interval; Stop sets
    /// the exact destination.
    /// </summary>
    public class MoveTo : IntervalAction
    {
        private Vector3 _dest;
        private Vector3 _startPosition;
        private Vector3 _diff;

        protected static Type _moveType = null;
        public static MoveTo Create(Vector3 destination, TimeSpan timetoTake)
        {
            if (_moveType == null)
            {
                _moveType = typeof(MoveTo);
            }
            if (!GameAction.SystemActions.ContainsKey(_moveType))
            {
                GameAction.SystemActions[_moveType] = new List<GameAction>();
            }

            for (int i = 0; i < SystemActions[_moveType].Count; i++)
            {
                MoveTo act = (MoveTo)SystemActions[_moveType][i];
                if (act.Dead)
                {
                    act._dest = destination;
                    act._timeToTake = timetoTake;
                    act._dead = false;
                    act._completed = false;
                    act._started = false;
                    return act;
                }
            }

            MoveTo act_ = new MoveTo(destination, timetoTake);
            SystemActions[_moveType].Add(act_);
            return act_;
        }

        protected MoveTo(Vector3 destination, TimeSpan timetoTake)
            : base(timetoTake)
        {
            _dest = destination;
        }

        public override void Start(GameObject obj)
        {
            // Captured at Start, so queued moves chain from where the action before left off.
            _startPosition = obj.Position;
            _diff = _dest - _startPosition;
            base.Start(obj);
        }

        public override void Stop(GameObject obj)
        {
            obj.Position = _dest;
            base.Stop(obj);
        }

        public override void Update(TimeSpan dt, GameObject spr)
        {
            // Uses time before this tick's dt, like ScaleTo; Stop supplies the final value.
            float percent = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);
            spr.Position = _startPosition + _diff * percent;

            base.Update(dt, spr);
        }
    }
}
