/*
 * Adds a duration to GameAction: the action counts elapsed time from zero at Start and reports
 * Completed once that time reaches the duration. Create pools instances the same way as the other
 * action types, keyed by IntervalAction only, so derived types keep separate pools under their own
 * keys.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    public class IntervalAction : GameAction
    {
        protected static Type _intervalType = null;
        public static IntervalAction Create( TimeSpan timetoTake )
        {
            if (_intervalType == null)
            {
                _intervalType = typeof(IntervalAction);
            }
            if (!GameAction.SystemActions.ContainsKey(_intervalType))
            {
                GameAction.SystemActions[_intervalType] = new List<GameAction>();
            }

            for (int i = 0; i < SystemActions[_intervalType].Count; i++)
            {
                IntervalAction act = (IntervalAction)SystemActions[_intervalType][i];
                if (act.Dead)
                {
                    act._timeToTake = timetoTake;
                    act._dead = false;
                    act._completed = false;
                    act._started = false;
                    return act;
                }
            }

            IntervalAction act_ = new IntervalAction( timetoTake ); 
            SystemActions[_intervalType].Add(act_);
            return act_;
        }

        protected TimeSpan _timeToTake;
        protected TimeSpan _currentTime;
        public override bool Completed
        {
            get
            {
                // Replaces the stored completed flag, so setting Completed does not change what it
                // reports here; for a 200 ms duration and 16 ms ticks, it turns true on the
                // thirteenth Update (208 ms).
                return _currentTime >= _timeToTake;
            }
        }

        protected IntervalAction(TimeSpan timetoTake)
        {
            _timeToTake = timetoTake;
        }

        public override void Start( GameObject obj )
        {
            // Restarting from zero lets a revived pooled action run its full duration again.
            _currentTime = TimeSpan.Zero;
            base.Start(obj);
        }

        public override void Update(TimeSpan dt, GameObject obj)
        {
            _currentTime += dt;
            base.Update(dt, obj);
        }
    }
}
