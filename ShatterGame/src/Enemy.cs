/*
 * Drives each Enemy sprite. Setup places it at the left or right edge with a bullet count and
 * first fire delay chosen by type. OnTick then moves the enemy according to its type and calls
 * ShatterGame.EnemyFire when its fire timer runs out. It also hides the enemy once it leaves the
 * play area. A hidden enemy is detached from its parent on its next tick, and its stored Speedy
 * height is cleared; Setup sets Visible again. The shared static Random picks spawn sides, heights
 * and Stealth jumps.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework.Graphics;
using XnaGame.Renderables;
using Microsoft.Xna.Framework;
using XnaGame;
using XnaGame.Actions;
#endregion

namespace ShatterGame
{
    /// <summary>
    /// Represents an enemy.
    /// </summary>
    public class Enemy : SpriteObject
    {
        public enum EnemyType
        {
            /// <summary>
            /// Pod, GreenClassic and Yellow have the same values as Pink, Green and Speedy, so
            /// every check for Pink, Green or Speedy also matches them.
            /// </summary>
            Orange, Green, Blue, Red, Pink, Stealth, Speedy, Puff, D9, Pod = Pink, GreenClassic = Green, Yellow = Speedy
        }

        private EnemyType _type;

        #region Static Stuff

        private static Random Random = new Random();
        #endregion
        private int _bulletsSpawn;
        public int BulletsToSpawn { get { return _bulletsSpawn; } set { _bulletsSpawn = value; } }
        public EnemyType Type { get { return _type; } }
        /// <summary>
        /// Gets/sets the velocity of this enemy.
        /// </summary>
        public Vector3 Velocity = Vector3.Zero;
        /// <summary>
        /// Gets/sets the lifetime of this enemy.
        /// </summary>
        protected TimeSpan LifeTime = TimeSpan.FromSeconds(15);
        /// <summary>
        /// Gets/sets the health of this enemy.
        /// </summary>
        public int Health = 1;
        public int AmmoToSpawn = 3;
        public float Radius;

        /// <summary>
        /// Create a new instance of Enemy.
        /// </summary>
        /// <param name="tx">Texture2D for our sprite.</param>
        /// <param name="type">The kind of enemy.</param>
        public Enemy(Texture2D tx, EnemyType type)
            : base(tx)
        {
            _type = type;
        }

        private TimeSpan _elapsed;
        private TimeSpan _fireTimer;

        /// <summary>
        /// Places this enemy at one side of the screen, heading to the other.
        /// </summary>
        public virtual void Setup()
        {
            Visible = true;
            Scale = new Vector3(.5f, .5f, 1f);
            Pivot = new Vector3(Width / 2, -Height / 2, 0f);

            // Random.Next(0, 100) returns 0 to 99, so values 0 to 50 choose the left edge. That
            // means 51 in 100 spawns start at x -100 moving right at 200 units per second, and the
            // rest start at x 3900 moving left. Height is drawn from -400 to -101.
            if (Random.Next(0, 100) <= 50)
            {
                Position = new Vector3(-100, Random.Next(-400, -100), -400f);
                Velocity = new Vector3(200, 0f, 0f);
               
            }
            else
            {
                Position = new Vector3(3900, Random.Next(-400, -100), -400f);
                Velocity = new Vector3(-200, 0f, 0f);
            }
            // The first shot comes 4 seconds after Setup for every type except Orange, which waits
            // 10 seconds and also starts 100 units higher.
            _fireTimer = TimeSpan.FromSeconds(4);


            BulletsToSpawn = 1;
            if (Type == EnemyType.Red)
            {
                BulletsToSpawn = 3;
            }
            else if (Type == EnemyType.Pink)
            {
                BulletsToSpawn = 2;
            }
            if (Type == EnemyType.Orange)
            {
                BulletsToSpawn = 5;
                Position += new Vector3(0f, 100, 0f);
                _fireTimer = TimeSpan.FromSeconds(10);
            }
        }

        float _alphaVelocity = 100;
        TimeSpan alphaStall;

        float originalheight = -1;
        protected override void OnTick(TimeSpan dt)
        {
            if (!Visible)
            {
                if (Parent != null)
                {
                    RemoveFromParent();
                }
                originalheight = -1;
                return;
            }

            _elapsed += dt;
            _fireTimer -= dt;
            if (_fireTimer <= TimeSpan.Zero)
            {
                ((ShatterGame)XnaGame.XnaGame.GameContext).EnemyFire(this);

                // After each shot the delay is drawn from 2 to 6 seconds, then overridden by type.
                // Red fires every 2 seconds and Orange every 10. D9, Blue, Speedy and Green get
                // 20000 seconds, so in practice they fire only the first shot, at 4 seconds.
                float delay = 2 + (4 * (float)XnaGame.XnaGame.Random.NextDouble());

                _fireTimer = TimeSpan.FromSeconds(delay);

                if (Type == EnemyType.Red)
                {
                    _fireTimer = TimeSpan.FromSeconds(2);
                }
                if (Type == EnemyType.Orange)
                {
                    _fireTimer = TimeSpan.FromSeconds(10);
                }
                if (Type == EnemyType.D9 || Type == EnemyType.Blue || Type == EnemyType.Speedy || Type == EnemyType.Green)
                {
                    _fireTimer = TimeSpan.FromSeconds(20000);
                }
            }

            if (Type == EnemyType.D9)
            {
                Position += Velocity * (float)dt.TotalSeconds;
                // Spin speed scales with Health. At Health 100 the sprite turns 3π radians per
                // second; at the default Health of 1 it turns only 0.03π.
                float speed = Health / 100f;
                Rotation *= Quaternion.CreateFromAxisAngle(Vector3.Forward, speed * 3 * MathHelper.Pi * (float)dt.TotalSeconds);
            }
            else if (Type == EnemyType.Red)
            {
                Position += Velocity * (float)dt.TotalSeconds;
                if (Position.Y < -500)
                {
                    // Negating the whole vector flips the horizontal direction too, not only the
                    // vertical.
                    Velocity *= -1;
                }
                Rotation *= Quaternion.CreateFromAxisAngle(Vector3.Forward, 2.243995f * (float)dt.TotalSeconds);
            }
            else if (Type == EnemyType.Speedy)
            {
                // -1 marks an unset height. The first visible tick records the current Y, and the
                // hidden branch above resets it.
                if (originalheight == -1)
                {
                    originalheight = Position.Y;
                }
                Position += Velocity * (float)dt.TotalSeconds;
                Velocity.Y = 0;

                // Y is overwritten each tick with a sine wave of amplitude 400 around the recorded
                // height, with a period of about 6.28 seconds of _elapsed. Velocity therefore only
                // moves X. Z is forced to 0, and the wave is cut off below -500.
                Position = new Vector3(Position.X, originalheight + ((float)Math.Sin(_elapsed.TotalSeconds) * 400), 0);
                if (Position.Y < -500)
                {
                    Position = new Vector3(Position.X, -500, Position.Z);
                }
            }
            else if (Type == EnemyType.Stealth)
            {
                Position += Velocity * (float)dt.TotalSeconds;
                Rotation *= Quaternion.CreateFromAxisAngle(Vector3.Forward, MathHelper.PiOver2 * (float)dt.TotalSeconds);

                if (alphaStall > TimeSpan.Zero)
                {
                    alphaStall -= dt;
                }
                else
                {


                    // At 100 alpha per second, a fade between 0 and 255 takes 2.55 seconds. At
                    // full opacity the sprite holds for 2 seconds. At zero it holds for 0.8
                    // seconds and jumps while invisible by a random -400 to 399 on X and on Y.
                    float newAlpha = Color.A + _alphaVelocity * (float)dt.TotalSeconds;
                    if (newAlpha > 255)
                    {
                        newAlpha = 255;
                        alphaStall = TimeSpan.FromSeconds(2);
                        _alphaVelocity = -_alphaVelocity;
                    }
                    if (newAlpha < 0)
                    {
                        newAlpha = 0;
                        _alphaVelocity = -_alphaVelocity;
                        alphaStall = TimeSpan.FromSeconds(0.8);
                        Position += new Vector3(Random.Next(-400, 400), Random.Next(-400, 400), 0);
                    }

                    Color = new Color(255, 255, 255, (byte)newAlpha);
                }

            }
            else
            {
                Position += Velocity * (float)dt.TotalSeconds;
                Rotation *= Quaternion.CreateFromAxisAngle(Vector3.Forward, MathHelper.PiOver2 * (float)dt.TotalSeconds);
            }

            // Leaving the area only hides the enemy: Y at or above 150, X at or below -150, X
            // above 4000, or Y at or below -2050. Removal from the parent happens on the next
            // tick.
            if (Position.Y >= 150)
            {
                Visible = false;

            }

            if (Position.X <= -150)
            {
                Visible = false;
            }
            if (Position.X > 4000)
            {
                Visible = false;
            }
            if (Position.Y <= -2050)
            {
                Visible = false;
            }
            base.OnTick(dt);
        }


    }
}
