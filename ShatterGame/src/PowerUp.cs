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
    /// This class holds the power up game object.  It extends from the sprite object class,
    /// and when it is in place on the game, it becomes visible.  It also holds a type to 
    /// determine what happens when the powerup is picked up.
    /// </summary>
    public class PowerUp : SpriteObject
    {
        #region Public Instance Fields

        public TimeSpan LifeTime;
        public Vector3 Velocity = new Vector3();
        /// <summary>
        /// Power-ups bounce on this Y value. It can be changed per instance.
        /// </summary>
        public float FloorLine = -920;

        #endregion

        /// <summary>
        /// This enum holds the types that powerups are available to be.
        /// </summary>
        public enum PowerUpType
        {
            Lightning,
            Magnet,
            Fire,
            Sandal
        }

        #region Private Instance Fields

        private PowerUpType _type;

        #endregion

        #region Properties

        public PowerUpType Type
        {
            get { return _type; }
        }

        #endregion

        #region Constructor

        public PowerUp(Texture2D tx, PowerUpType type)
            : base(tx)
        {
            _type = type;
        }

        #endregion

        #region Instance Overrides

        /// <summary>
        /// 1. Make sure it exists
        /// 2. Apply velocity
        /// 3. Tick the life down
        /// 4. Make sure to fade out
        /// 5. Make sure it doesn't go past the walls
        /// 6. Make sure it doesn't go past the floor
        /// </summary>
        protected override void OnTick(TimeSpan dt)
        {
            // 1. Make sure it exists
            if (!Visible)
                return;

            // 2. Apply velocity
            Position += Velocity * (float)dt.TotalSeconds;
            // Gravity is 900 units/s². At 60 frames per second, Velocity.Y drops by 15 each frame.
            // The position moves with the velocity from before this change.
            Velocity += new Vector3(0, -900, 0) * (float)dt.TotalSeconds;        // Gravity
 
            // 3. Tick life down
            LifeTime -= dt;

            // 4. Make sure to fade out
            if (LifeTime.TotalSeconds <= 0 && HasNoActions)
            {
                // HasNoActions keeps the 2 s fade from being restarted every frame. Once alpha
                // reaches 5 or less, the power-up is hidden, and the early return above freezes
                // it.
                if (Color.A <= 5)
                    Visible = false;
                else
                    RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(2)));
            }

            // 5. Make sure it doesn't go past the walls
            if (Position.X <= 0)
                Velocity.X *= -1;

            // 6. Make sure it doesn't go past the floor
            if (Position.Y <= FloorLine)
            {
                Position = new Vector3(Position.X, FloorLine, Position.Z);
                // Each bounce keeps 80% of the vertical speed, so 100 becomes 80, then 64. Any
                // floor contact stops sideways motion. A speed of 10 or less comes to rest.
                Velocity.Y *= -0.8f;
                Velocity.X = 0;
                if (Math.Abs(Velocity.Y) <= 10)
                    Velocity.Y = 0;
            }


            // Past X 3680 the power-up is pinned to the edge and does not bounce.
            if (Position.X > 3680)
                Position = new Vector3(3680, Position.Y, Position.Z);

            base.OnTick(dt);
        }

        #endregion
    }
}
