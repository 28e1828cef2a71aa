#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XnaGame;
using XnaGame.Actions;
using XnaGame.Engine;
using XnaGame.Renderables;
#endregion

namespace ShatterGame
{
    // This class extends GameObject and makes a portal whose outer glow and
    // inner portal rotate in opposite directions.
    public class Portal : GameObject
    {
        #region Fields

        // Both sprites that make up the portal
        private SpriteObject _portal, _glow;

        #endregion

        #region Properties

        // These both get the width of the glow
        public float Width
        {
            // Both size properties use the glow, since it is the outer sprite of the two.
            get { return _glow.Width; }
        }

        public float Height
        {
            get { return _glow.Height; }
        }

        #endregion

        // This is the constructor for the portal.  
        // Get the portal image, portal glow image
        public Portal(Texture2D portal, Texture2D glow)
        {
            // Make sure to not draw the portal, since we only want to  
            // draw it when it makes sense to
            Visible = false;

            // Create the glow, and then the portal on top of that
            _glow = new SpriteObject(glow);
            _portal = new SpriteObject(portal);
            AddChild(_glow);
            AddChild(_portal);

            // Set the pivot of both of them to the very center, so that they can spin around
            // smoothly without messing up positional stuff
            _portal.Pivot = new Vector3(_portal.Width / 2, -_portal.Height / 2, 0);
            // Setting the position equal to the pivot keeps the top-left corner at the origin
            // while the sprite spins about its centre. A 200 x 100 sprite gets pivot and position
            // (100, -50).
            _portal.Position = new Vector3(_portal.Width / 2, -_portal.Height / 2, -10);

            _glow.Pivot = new Vector3(_glow.Width / 2, -_glow.Height / 2, 0);
            _glow.Position = new Vector3(_glow.Width / 2, -_glow.Height / 2, -10);

        }

        // This draws the glow
        protected override void OnDraw(RenderManager renderer)
        {
            // The glow is drawn before the base draw, so the portal appears on top of it.
            _glow.Draw(renderer);
            base.OnDraw(renderer);
        }

        // This updates the portals status
        protected override void OnTick(TimeSpan dt)
        {
            // The children copy the portal's color and visibility every tick, so only the Portal
            // itself needs to be changed.
            _glow.Color = Color;
            _portal.Color = Color;

            _glow.Visible = Visible;
            _portal.Visible = Visible;
            
            // This makes it so the outer glow spins clockwise, and the inner portal spins
            // counter clockwise at a little bit of a slower rate
            _glow.Rotation *= Quaternion.CreateFromAxisAngle(Vector3.Forward, -(MathHelper.PiOver2) * (float)dt.TotalSeconds);
            _portal.Rotation *= Quaternion.CreateFromAxisAngle(Vector3.Forward, (MathHelper.PiOver2/4) * (float)dt.TotalSeconds);
            base.OnTick(dt);
        }
    }
}
