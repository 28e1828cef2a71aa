/*
 * Draws a health bar: a frame sprite with a fill sprite inset by one pixel and scaled horizontally
 * to the health fraction. Drops in health drain the fill smoothly over several ticks, while rises
 * show up at once. BarEdge reports the X coordinate where the fill currently ends, based on the
 * target health rather than the animated value.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XnaGame.Actions;
using XnaGame.Renderables;

namespace ShatterGame
{
    public class PlayerHud : SpriteObject
    {
        private readonly SpriteObject _progressBar;
        private float _currentPercent;
        private float _destinationPercent;
        private int _currentHealth;

        public PlayerHud(Texture2D frame, Texture2D fill) : base(frame)
        {
            _progressBar = new SpriteObject(fill);
            _progressBar.Position = new Vector3(1, -1, -5);
            AddChild(_progressBar);
        }

        public int TotalHealth { get; set; }
        public int CurrentHealth { get { return _currentHealth; } set { _currentHealth = value;} }

        public float BarEdge
        {
            get
            {
                // The fraction is capped at 1, and 0 becomes 0.0001. With 30 of 120 health and a
                // 200-pixel fill, the result is Position.X + 50.
                float percent = (float)_currentHealth / TotalHealth;
                if (percent == 0f) { percent = 0.0001f; }
                if (percent > 1f) { percent = 1f; }
                return Position.X + _progressBar.Width * percent;
            }
        }

        protected override void OnTick(TimeSpan dt)
        {
            _progressBar.Visible = Visible;
            _destinationPercent = (float)_currentHealth / TotalHealth;

            // The fill drains at 0.4 per second, so a drop from full to half takes 1.25 s. The
            // value is clamped so it never goes below the target.
            if (_destinationPercent < _currentPercent)
            {
                _currentPercent -= 0.4f * (float)dt.TotalSeconds;
                if (_currentPercent < _destinationPercent)
                {
                    _currentPercent = _destinationPercent;
                }
            }
            else
            {
                // Increases, and equal values, snap straight to the target.
                _currentPercent = _destinationPercent;
            }

            // At zero or below the fill is hidden instead of being scaled to nothing.
            if (_currentPercent <= 0)
            {
                _progressBar.Visible = false;
            }
            else
            {
                _progressBar.Visible = Visible;
                _progressBar.Scale = new Vector3(_currentPercent, 1, 1);
            }

            base.OnTick(dt);
        }
    }
}
