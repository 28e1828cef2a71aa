/*
 * Draws a scrolling backdrop built from pairs of sprites, each left half at X 0 and its right half
 * near X 1920. Each pair forms one depth layer. The constructor creates and attaches every layer
 * and then places them with SetPositions. Each tick the backdrop's own Color is copied to every
 * layer, and layers are shifted horizontally in proportion to how far the parent moved since the
 * last tick. Nearer layers move further, which gives a parallax effect. FlickerFire starts an
 * endless fade loop on the fire pair.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XnaGame.Actions;
using XnaGame.Renderables;
using XnaGame;

namespace ShatterGame
{
    public class DoomBack : SpriteObject
    {
        private SpriteObject backLeft;
        private SpriteObject backRight;
        private SpriteObject floorLeft;
        private SpriteObject floorRight;
        private SpriteObject fogLeft;
        private SpriteObject fogRight;
        private SpriteObject smokeLeft;
        private SpriteObject smokeRight;

        private SpriteObject city1Left;
        private SpriteObject city1Right;
        private SpriteObject city2Left;
        private SpriteObject city2Right;
        private SpriteObject city3Left;
        private SpriteObject city3Right;

        private SpriteObject fireLeft;
        private SpriteObject fireRight;

        /// <summary>
        /// Sentinel meaning "no parent position recorded yet". OnTick replaces it with the parent's
        /// position so the first shift is zero.
        /// </summary>
        private Vector3 _lastPosition = new Vector3(-1, -1, -1);
        
        public DoomBack(Texture2D tx) : base(tx)
        {
            var textures = XnaGame.XnaGame.GameContext.Textures;
            backLeft = new SpriteObject(textures["Art/doomsday_scape/background_green"]);
            backRight = new SpriteObject(textures["Art/doomsday_scape/background_green"]);
            floorLeft = new SpriteObject(textures["Art/doomsday_scape/ground_left"]);
            floorRight = new SpriteObject(textures["Art/doomsday_scape/ground_right"]);

            city1Left = new SpriteObject(textures["Art/doomsday_scape/buildings_front_left"]);
            city1Right = new SpriteObject(textures["Art/doomsday_scape/buildings_front_right"]);
            city2Left = new SpriteObject(textures["Art/doomsday_scape/buildings_back_left"]);
            city2Right = new SpriteObject(textures["Art/doomsday_scape/buildings_back_right"]);
            city3Left = new SpriteObject(textures["Art/doomsday_scape/background_city_left"]);
            city3Right = new SpriteObject(textures["Art/doomsday_scape/background_city_right"]);

            fogLeft = new SpriteObject(textures["Art/doomsday_scape/fog_left"]);
            fogRight = new SpriteObject(textures["Art/doomsday_scape/fog_right"]);
            fireLeft = new SpriteObject(textures["Art/doomsday_scape/fire_left"]);
            fireRight = new SpriteObject(textures["Art/doomsday_scape/fire_right"]);
            smokeLeft = new SpriteObject(textures["Art/doomsday_scape/smoke_left"]);
            smokeRight = new SpriteObject(textures["Art/doomsday_scape/smoke_right"]);
            

            // The front buildings (city1) are added last, after fog, fire and smoke, although
            // their depth is set separately in SetPositions.
            AddChild(backLeft);
            AddChild(backRight);
            AddChild(floorLeft);
            AddChild(floorRight);
            AddChild(city2Left);
            AddChild(city2Right);
            AddChild(city3Left);
            AddChild(city3Right);
            AddChild(fogLeft);
            AddChild(fogRight);
            AddChild(fireLeft);
            AddChild(fireRight);
            AddChild(smokeLeft);
            AddChild(smokeRight);
            AddChild(city1Left);
            AddChild(city1Right);

            SetPositions();
        }

        /// <summary>
        /// Restores every layer to its base position and discards any parallax drift built up by
        /// OnTick. Y values are written as offsets from the ground line at -821. Depths run from
        /// back (-20) through floor, far city, fire, smoke, middle city and front city to fog (-1).
        /// </summary>
        public void SetPositions()
        {
            backLeft.Position = new Vector3(0, 0, -20f);
            backRight.Position = new Vector3(1920, 0, -20f);
            floorLeft.Position = new Vector3(0, -821, -18f);
            floorRight.Position = new Vector3(1920, -821, -18f);
            fogLeft.Position = new Vector3(0, -821 + 175, -1f);
            fogRight.Position = new Vector3(1920, -821 + 142, -1f);
            fireLeft.Position = new Vector3(27, 262 - 821, -15f);
            fireRight.Position = new Vector3(1920, 482 - 821, -15f);
            smokeLeft.Position = new Vector3(0, 0,-13f);
            smokeRight.Position = new Vector3(1920, 0, -13f);

            city1Left.Position = new Vector3(0, 433 - 821,-5f);
            city1Right.Position = new Vector3(1920, 433 - 821, -5f);
            city2Left.Position = new Vector3(18, 681 - 821, -10f);
            city2Right.Position = new Vector3(1920 - 84, 572 - 821, -10f);
            city3Left.Position = new Vector3(0, 546 - 821, -16f);
            city3Right.Position = new Vector3(1920, 646 - 821, -16f);

           // Re-arming the sentinel stops the next tick from applying a shift measured from a
           // position recorded before the reset.
           _lastPosition = new Vector3(-1, -1, -1);
        }

        /// <summary>
        /// Queues a fade out and back in over 6 seconds, then calls itself again from the left
        /// sprite only, so it loops until the fire sprites' actions are killed. Each call queues on
        /// both sprites, so calling it twice doubles the chain.
        /// </summary>
        public void FlickerFire()
        {
            fireLeft.RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(3)));
            fireRight.RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(3)));
            fireLeft.RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(3)));
            fireRight.RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(3)));

            fireLeft.RunAction(CallBackAction.Create(FlickerFire));
        }

        protected override void OnTick(TimeSpan dt)
        {
            backLeft.Color = Color;
            backRight.Color = Color;
            floorLeft.Color = Color;
            floorRight.Color = Color;
            fogLeft.Color = Color;
            fogRight.Color = Color;
            smokeLeft.Color = Color;
            smokeRight.Color = Color;

            city1Left.Color = Color;
            city1Right.Color = Color;
            city2Left.Color = Color;
            city2Right.Color = Color;
            city3Left.Color = Color;
            city3Right.Color = Color;
            fireLeft.Color = Color;
            fireRight.Color = Color;

            // Only X and Y are checked against the sentinel. Parent must be set before the first
            // tick.
            if (_lastPosition.X == -1 && _lastPosition.Y == -1)
            {
                _lastPosition = Parent.Position;
            }
            // The per-tick parent movement is divided by 100 and multiplied by a factor for each
            // layer. If the parent moves from X 0 to X -200, dx is 2, so fog moves -30, city3 and
            // fire -20, city2 -14, smoke -10 and city1 -6. The back and floor layers get no extra
            // shift.
            var dx = (_lastPosition.X - Parent.Position.X) / 100f;
            fogLeft.Position += new Vector3(-15 * dx, 0,0);
            fogRight.Position += new Vector3(-15 * dx, 0, 0);

            city1Left.Position += new Vector3(-3 * dx, 0, 0);
            city1Right.Position += new Vector3(-3 * dx, 0, 0);

            smokeLeft.Position += new Vector3(-5 * dx, 0, 0);
            smokeRight.Position += new Vector3(-5 * dx, 0, 0);

            city2Left.Position += new Vector3(-7 * dx, 0, 0);
            city2Right.Position += new Vector3(-7 * dx, 0, 0);

            city3Left.Position += new Vector3(-10 * dx, 0, 0);
            city3Right.Position += new Vector3(-10 * dx, 0, 0);

            fireLeft.Position += new Vector3(-10 * dx, 0, 0);
            fireRight.Position += new Vector3(-10 * dx, 0, 0);

            _lastPosition = Parent.Position;

            base.OnTick(dt);
        }
    }
}
