/*
 * Simulates a falling, bouncing Ammo sprite one frame at a time. On each OnTick, a hidden sprite
 * detaches from its parent and stops. A visible sprite counts down LifeTime. Once LifeTime runs
 * out with no action running, the sprite starts a two-second ColorTo toward
 * Color.TransparentWhite, and a later tick hides it once alpha is 5 or below. While Physics is
 * set, position and velocity are integrated with gravity that depends on the game mode, then
 * clamped to the floor and the right edge.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework.Graphics;
using XnaGame.Renderables;
using Microsoft.Xna.Framework;
using XnaGame.Actions;
#endregion

namespace ShatterGame
{
    /// <summary>
    /// Represents a piece of ammo that falls and bounces on the floor.
    /// </summary>
    public class Ammo : SpriteObject
    {
        public TimeSpan LifeTime;
        public Vector3 Velocity = Vector3.Zero;
        public float FloorLine = -920.0f;
        public Boolean Physics = true;

        /// <summary>
        /// Create a new instance of Ammo.
        /// </summary>
        /// <param name="tx">Texture2D for our sprite.</param>
        public Ammo(Texture2D tx)
            : base(tx)
        {
            
        }

        protected override void OnTick(TimeSpan dt)
        {
            if (!Visible)
            {
                if (Parent != null)
                {
                    RemoveFromParent();
                }

                return;
            }

            // LifeTime keeps falling past zero; the checks below only need it to be zero or
            // negative.
            LifeTime -= dt;

            if (LifeTime.TotalSeconds <= 0 && HasNoActions)
            {
                if (Color.A <= 5)
                {
                    Visible = false;
                }
                else
                {
                    RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(2)));
                }
            }

            if (Physics)
            {
                ShatterGame shatterGame = (ShatterGame)XnaGame.XnaGame.GameContext;
                // Position moves with the old velocity before gravity is added, so this tick's
                // gravity first shows in position on the next tick.
                Position += Velocity * (float)dt.TotalSeconds;
                if (shatterGame.IsMultiplayerGame)
                {
                    Velocity += new Vector3(0, -800, 0) * (float)dt.TotalSeconds;
                }
                else
                {
                    Velocity += new Vector3(0, -500, 0) * (float)dt.TotalSeconds;
                }

                if (Position.X <= 0)
                {
                    Velocity.X *= -1;
                }
                if (Position.Y <= FloorLine)
                {
                    Position = new Vector3(Position.X, FloorLine, Position.Z);
                    // Each floor hit keeps a tenth of the vertical speed, reversed. Landing at
                    // -300 rebounds at 30, a later landing near -30 gives 3, and that is zeroed. A
                    // resting sprite gains one tick of gravity, is clamped back to FloorLine and
                    // zeroed again, so it stays put. Clearing X stops any sliding after the first
                    // contact.
                    Velocity.Y *= -.1f;
                    Velocity.X = 0;
                    if (Math.Abs(Velocity.Y) <= 10)
                    {
                        Velocity.Y = 0;
                    }
                }
                // Right edge is 3680 (4000 - 320); velocity is left unchanged here, so the sprite
                // stays pinned while it keeps pushing right.
                if (Position.X > 4000 - 320)
                {
                    Position = new Vector3(4000 - 320, Position.Y, Position.Z);
                }
            }
            


            base.OnTick(dt);
        }


    }
}
