#region Using Statements

using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XnaGame;
using XnaGame.Renderables;
using XnaGame.Actions;

#endregion
namespace ShatterGame
{
    /// <summary>
    /// This class is a sprite object child, and it places the actual bullet that 
    /// is traveling through the air.  It has a velocity, so that it can move around
    /// at a consistent speed in the game.
    /// </summary>
    public class Bullet : SpriteObject
    {
        #region Public Instance Fields

        public Vector3 Velocity = new Vector3();

        #endregion

        /// <summary>
        /// The constructor.  It takes the bullet texture image to create it.
        /// </summary>
        public Bullet(Texture2D tx) : base(tx) {}

        /// <summary>
        /// This function overrides the normal On tick, and updates all of the bullets
        /// each time it is called.
        /// 1. The visible check to remove from parent
        /// 2. Moves it based on velocity
        /// 3. Checks to make sure it doesn't go off the field.
        /// </summary>
        protected override void OnTick(TimeSpan dt)
        {
            // 1. This makes sure to remove it from the game if needed
            if (!Visible)
            {
                // A hidden bullet detaches itself on its next tick, so setting Visible to false is
                // how a bullet is discarded.
                if (Parent != null)
                    RemoveFromParent();
                return;
            }

            // 2. Add move position value
            Position += Velocity * (float)dt.TotalSeconds;

            // 3. Make sure the bullets stay in bounds
            if (Position.Y >= 50)
                Visible = false;
            if (Position.X <= -50)
                Visible = false;
            if (Position.X > 4000)
                Visible = false;
            
            base.OnTick(dt);
        }


    }
}
