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
    /// Represents a glow sprite for an enemy type.
    /// </summary>
    public class Glow : SpriteObject
    {
        public Enemy.EnemyType Type = Enemy.EnemyType.Pink;
        /// <summary>
        /// Create a new instance of Glow.
        /// </summary>
        /// <param name="texture">Texture2D for our sprite.</param>
        /// <param name="type">The enemy type this glow belongs to.</param>
        public Glow(Texture2D texture, Enemy.EnemyType type)
            : base(texture)
        {
            Type = type;
            // Because it starts hidden, Visible must be set true before its first tick under a
            // parent, or it detaches itself at once.
            Visible = false;
        }

        protected override void OnTick(TimeSpan dt)
        {
            // Once hidden, it detaches on the next tick and has to be re-added to show again.
            if (!Visible)
            {
                if (Parent != null)
                {
                    RemoveFromParent();
                }

                return;
            }

            

            base.OnTick(dt);
        }


    }
}
