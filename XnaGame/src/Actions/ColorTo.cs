/*
 * Fades a GameObject's color from whatever it has when the action starts to a destination color
 * over a fixed duration. Create hands out a pooled instance: it revives the first ColorTo in the
 * shared SystemActions list that is marked dead, or adds a new one. Start records the starting
 * color, each Update blends by the fraction of time elapsed so far, and Stop sets the exact
 * destination.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    public class ColorTo : IntervalAction
    {
        private Color _dest;
        private Color _startColor;

        protected static Type _colorType = null;
        public static ColorTo Create(Color destination, TimeSpan timetoTake)
        {
            if (_colorType == null)
            {
                _colorType = typeof(ColorTo);
            }
            if (!GameAction.SystemActions.ContainsKey(_colorType))
            {
                GameAction.SystemActions[_colorType] = new List<GameAction>();
            }

            for (int i = 0; i < SystemActions[_colorType].Count; i++)
            {
                ColorTo act = (ColorTo)SystemActions[_colorType][i];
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

            ColorTo act_ = new ColorTo(destination, timetoTake);
            SystemActions[_colorType].Add(act_);
            return act_;
        }

        protected ColorTo(Color destination, TimeSpan timetoTake)
            : base (timetoTake )
        {
            _dest = destination;
        }

        public override void Start( GameObject obj )
        {
            _startColor = obj.Color;
            base.Start(obj);
        }

        public override void Stop( GameObject obj )
        {
            obj.Color = _dest;
            base.Stop(obj);
        }

        public override void Update( TimeSpan dt, GameObject spr )
        {
            // The fraction uses the time elapsed before this frame's dt is added, so the first
            // Update applies the start color; with a 1000 ms duration and 500 ms elapsed, percent
            // is 0.5 and the color is halfway between start and destination.
            float percent = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);
            spr.Color = Color.Lerp( _startColor, _dest, percent);

            base.Update(dt, spr);
        }
    }
}
