/*
 * Builds two scrolling backdrops, a forest and a city, each a sprite whose child layers come in
 * left and right copies 1920 units apart. SetPositions puts every layer at its start and clears
 * the remembered parent position. Each OnTick copies this sprite's colour onto the layers, so
 * fading the backdrop fades them all. It then shifts selected layers sideways by a multiple of how
 * far the parent moved in X since the previous tick. Background and floor layers stay fixed to the
 * backdrop, and OnTick reads Parent, so a backdrop must be attached before it ticks.
 */
using System;
using XnaGame;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using XnaGame.Actions;
using XnaGame.Renderables;
using XnaGame.Engine;
using XnaGame.Utillities;


namespace ShatterGame
{
    /// <summary>
    /// Forest backdrop made of left and right tile pairs 1920 units apart, with layers drifting at
    /// different speeds as the parent moves.
    /// </summary>
    public class TreeBack : SpriteObject
    {
        SpriteObject backLeft, backRight;
        SpriteObject floorLeft, floorRight;
        SpriteObject mistLeft, mistRight, mistBackLeft, mistBackRight;
        GameObject frontTreesLeft, frontTreesRight;
        SpriteObject backTreesLeft, backTreesRight;
        /// <summary>
        /// (-1,-1,-1) marks that no parent position has been seen yet, so the first tick stores the
        /// parent's position and counts zero movement.
        /// </summary>
        Vector3 _lastPosition = new Vector3(-1, -1, -1);

        public TreeBack(Texture2D tx) : base(tx)
        {
            Dictionary<string, Texture2D> textures = XnaGame.XnaGame.GameContext.Textures;

            backLeft = new SpriteObject(textures["Art/tree_scape/background"]);
            backRight = new SpriteObject(textures["Art/tree_scape/background"]);
            floorLeft = new SpriteObject(textures["Art/tree_scape/floor_right"]);
            floorRight = new SpriteObject(textures["Art/tree_scape/floor_right"]);
            mistBackLeft = new SpriteObject(textures["Art/tree_scape/backmist_left"]);
            mistBackRight = new SpriteObject(textures["Art/tree_scape/backmist_right"]);
            mistLeft = new SpriteObject(textures["Art/tree_scape/frontmist_left"]);
            mistRight = new SpriteObject(textures["Art/tree_scape/frontmist_right"]);
            frontTreesLeft = new SpriteObject(textures["Art/tree_scape/fronttrees_left"]);
            frontTreesRight = new SpriteObject(textures["Art/tree_scape/fronttrees_right"]);
            backTreesLeft = new SpriteObject(textures["Art/tree_scape/backtrees_left"]);
            backTreesRight = new SpriteObject(textures["Art/tree_scape/backtrees_right"]);

            //BACKGROUND
            AddChild(backLeft);
            AddChild(backRight);

            //FLOOR
            AddChild(floorLeft);
            AddChild(floorRight);

            //MIST
            AddChild(mistLeft);
            AddChild(mistRight);

            AddChild(mistBackLeft);
            AddChild(mistBackRight);

            //TREES
            AddChild(frontTreesLeft);
            AddChild(frontTreesRight);

            AddChild(backTreesLeft);
            AddChild(backTreesRight);

            // SetPositions runs once at the end of construction. Calling it again puts every layer
            // back at its start and drops any accumulated drift.
            SetPositions();

        }
        public void SetPositions()
        {
            //BACKGROUND
            backLeft.Position = new Vector3(0, 0, -20);
            backRight.Position = new Vector3(1920, 0, -20);

            //floor
            floorLeft.Position = new Vector3(0, -838, -18);
            floorRight.Position = new Vector3(1920, -838, -18);
            
            //MIST
            mistLeft.Position = new Vector3(0, -687, -1);
            mistRight.Position = new Vector3(1920, -666, -1);

            mistBackLeft.Position = new Vector3(0, -425, -4);
            mistBackRight.Position = new Vector3(1920, -350, -4);

            // These faded alphas hold for the back mist: OnTick keeps it at 100/255 of this
            // object's alpha.
            mistBackLeft.Color = new Color(255, 255, 255, 100);
            mistBackRight.Color = new Color(255, 255, 255, 100);

            //FRONT TREES
            frontTreesLeft.Position = new Vector3(0, -109, -3);
            frontTreesRight.Position = new Vector3(1920, -129, -3);

            //BACK TREES
            backTreesLeft.Position = new Vector3(0, -29, -5);
            backTreesRight.Position = new Vector3(1920, 0, -5);
            
            // Resetting the marker makes the next OnTick measure drift from wherever the parent is
            // then, so movement before the reset is not added to the fresh offsets.
            _lastPosition = new Vector3(-1, -1, -1);
        }
        /// <summary>
        /// Each tick copies this object's colour to all layers (the back mist keeps its fade), then
        /// shifts the moving layers by how far the parent moved since the last tick.
        /// </summary>
        protected override void OnTick(TimeSpan dt)
        {

            //BACKGROUND
            backLeft.Color = this.Color;
            backRight.Color = this.Color;
            
            //floor
            floorLeft.Color = this.Color;
            floorRight.Color = this.Color;

            //MIST
            mistLeft.Color = this.Color;
            mistRight.Color = this.Color;
            
            // The back mist's alpha is scaled, not copied: alpha 255 gives 255*100/255 = 100, and
            // alpha 128 gives 12800/255 = 50 after integer division. The byte is widened to int
            // before multiplying, so the product cannot overflow.
            mistBackLeft.Color = new Color(this.Color.R, this.Color.G, this.Color.B, (byte)(this.Color.A * 100 / 255));
            mistBackRight.Color = mistBackLeft.Color;

            //FRONT TREES
            frontTreesLeft.Color = this.Color;
            frontTreesRight.Color = this.Color;
            
            //BACK TREES
            backTreesLeft.Color = this.Color;
            backTreesRight.Color = this.Color;

            // Only X and Y are compared against the marker, not Z.
            if (_lastPosition.X == -1 && _lastPosition.Y == -1)
            {
                _lastPosition = Parent.Position;
            }

            //ok, now since we last called this, we've moved forward
            float diff = (_lastPosition.X - Parent.Position.X) / 100;

            mistLeft.Position += new Vector3(-15 * diff, 0, 0);
            mistRight.Position += new Vector3(-15 * diff, 0, 0);
            mistBackLeft.Position += new Vector3(-15 * diff, 0, 0);
            mistBackRight.Position += new Vector3(-15 * diff, 0, 0);
            
            frontTreesLeft.Position += new Vector3(-3 * diff, 0, 0);
            frontTreesRight.Position += new Vector3(-3 * diff, 0, 0);
            
            backTreesLeft.Position += new Vector3(-10 * diff, 0, 0);
            backTreesRight.Position += new Vector3(-10 * diff, 0, 0);

            // Storing the parent position after shifting makes each tick add only the new
            // movement, while the total offset builds up in the layers' positions.
            _lastPosition = Parent.Position;

            base.OnTick(dt);
        }

    }

    /// <summary>
    /// City form of the scrolling backdrop; its middle row is two groups of four building sprites
    /// placed one after another along X.
    /// </summary>
    public class CityBack : SpriteObject
    {
        SpriteObject backLeft, backRight;
        SpriteObject floorLeft, floorRight;
        SpriteObject mistLeft, mistRight, starsLeft, starsRight;
        GameObject city1Left, city1Right;
        GameObject city2Left, city2Right;
        SpriteObject city3Left, city3Right;
        /// <summary>
        /// building6 to building8 reuse the textures of building2 to building4 to fill the right-hand
        /// group.
        /// </summary>
        SpriteObject building1, building2, building3, building4, building5, building6, building7, building8;
        /// <summary>
        /// Same not-yet-seen marker as in the forest backdrop, reset by SetPositions.
        /// </summary>
        Vector3 _lastPosition = new Vector3(-1, -1, -1);

        /// <summary>
        /// The constructor adds the layers but does not call SetPositions, so the layers keep their
        /// default positions until a caller runs it.
        /// </summary>
        public CityBack(Texture2D tx) : base(tx) 
        {
            Dictionary<string, Texture2D> textures = XnaGame.XnaGame.GameContext.Textures;

            backLeft = new SpriteObject(textures["Art/city_scape/background_2"]);
            backRight = new SpriteObject(textures["Art/city_scape/background_2"]);
            floorLeft = new SpriteObject(textures["Art/city_scape/floor_left"]);
            floorRight = new SpriteObject(textures["Art/city_scape/floor_right"]);
            mistLeft = new SpriteObject(textures["Art/city_scape/mist_left"]);
            mistRight = new SpriteObject(textures["Art/city_scape/mist_right"]);
            starsLeft = new SpriteObject(textures["Art/city_scape/stars_left"]);
            starsRight = new SpriteObject(textures["Art/city_scape/stars_right"]);
            city2Left = new SpriteObject(textures["Art/city_scape/city1_left"]);
            city2Right = new SpriteObject(textures["Art/city_scape/city1_right"]);
            // city1Left and city1Right are plain containers for the buildings rather than textured
            // sprites.
            city1Left = new GameObject();
            city1Right = new GameObject();
            city3Left = new SpriteObject(textures["Art/city_scape/city3_left"]);
            city3Right = new SpriteObject(textures["Art/city_scape/city3_right"]);

            building1 = new SpriteObject(textures["Art/city_scape/building_1"]);
            building2 = new SpriteObject(textures["Art/city_scape/building_2"]);
            building3 = new SpriteObject(textures["Art/city_scape/building_3"]);
            building4 = new SpriteObject(textures["Art/city_scape/building_4"]);
            building5 = new SpriteObject(textures["Art/city_scape/building_5"]);
            building6 = new SpriteObject(textures["Art/city_scape/building_2"]);
            building7 = new SpriteObject(textures["Art/city_scape/building_3"]);
            building8 = new SpriteObject(textures["Art/city_scape/building_4"]);

            city1Left.AddChild(building1);
            city1Left.AddChild(building2);
            city1Left.AddChild(building3);
            city1Left.AddChild(building4);

            city1Right.AddChild(building5);
            city1Right.AddChild(building6);
            city1Right.AddChild(building7);
            city1Right.AddChild(building8);

            //BACKGROUND
            AddChild(backLeft);
            AddChild(backRight);

            //FLOOR
            AddChild(floorLeft);
            AddChild(floorRight);

            //MIST
            AddChild(mistLeft);
            AddChild(mistRight);

            AddChild(starsLeft);
            AddChild(starsRight);
            
            //MID-BACKGROUND BUILDINGS
            AddChild(city1Left);
            AddChild(city1Right);

            AddChild(city2Left);
            AddChild(city2Right);

            AddChild(city3Left);
            AddChild(city3Right);

        }

        public void SetPositions()
        {


            //buildings
            building1.Position = new Vector3(100, -847 + building1.Height, 0);
            building2.Position = new Vector3(400, -847 + building2.Height, 0);
            building3.Position = new Vector3(800, -847 + building3.Height, 0);
            building4.Position = new Vector3(1200, -847 + building4.Height, 0);
            building5.Position = new Vector3(1600, -847 + building5.Height, 0);
            building6.Position = new Vector3(2000, -847 + building6.Height, 0);
            building7.Position = new Vector3(2500, -847 + building7.Height, 0);
            building8.Position = new Vector3(3200, -847 + building8.Height, 0);

            //BACKGROUND
            backLeft.Position = new Vector3(0, 0, -20);
            backRight.Position = new Vector3(1920, 0, -20);

            //floor
            floorLeft.Position = new Vector3(0, -855, -18);
            floorRight.Position = new Vector3(1920, -855, -18);

            starsLeft.Position = new Vector3(97, 0, -19);
            starsRight.Position = new Vector3(1920, 0, -19);
            //MIST
            mistLeft.Position = new Vector3(0, -714, -1);
            mistRight.Position = new Vector3(1920, -746, -1);

            //CITY2
            city2Left.Position = new Vector3(0, -370, -3);
            city2Right.Position = new Vector3(1920, -370, -3);

            // Both groups share one origin, and the right group's buildings carry X 1600 to 3200
            // themselves. The row therefore runs on in one line instead of repeating at 1920.
            city1Left.Position = new Vector3(60, 0, -2);
            city1Right.Position = new Vector3(60, 0, -2);

            //CITY3
            city3Left.Position = new Vector3(0, 0, -4);
            city3Right.Position = new Vector3(1920, -120, -4);

            _lastPosition = new Vector3(-1, -1, -1);

        }

        protected override void OnTick(TimeSpan dt)
        {
            // Each building gets this colour directly, as well as its container further down.
            for (int i = 0; i < city1Left.Children.Count; i++)
            {
                city1Left.Children[i].Color = this.Color;
            }

            for (int i = 0; i < city1Right.Children.Count; i++)
            {
                city1Right.Children[i].Color = this.Color;
            }


            //BACKGROUND
            backLeft.Color = this.Color;
            backRight.Color = this.Color;

            //floor
            floorLeft.Color = this.Color;
            floorRight.Color = this.Color;

            //MIST
            mistLeft.Color = this.Color;
            mistRight.Color = this.Color;

            starsLeft.Color = this.Color;
            starsRight.Color = this.Color;

            //CITY
            city2Left.Color = this.Color;
            city2Right.Color = this.Color;

            city1Left.Color = this.Color;
            city1Right.Color = this.Color;

            //CITY3
            city3Left.Color = this.Color;
            city3Right.Color = this.Color;

            if (_lastPosition.X == -1 && _lastPosition.Y == -1)
            {
                _lastPosition = Parent.Position;
            }

            //ok, now since we last called this, we've moved forward
            float diff = (_lastPosition.X - Parent.Position.X) / 100;


            //MIST
            mistLeft.Position += new Vector3(-15 * diff, 0, 0);
            mistRight.Position += new Vector3(-15 * diff, 0, 0);

            //CITY
            city2Left.Position += new Vector3(-3 * diff, 0, 0);
            city2Right.Position += new Vector3(-3 * diff, 0, 0);

            //CITY3
            city3Left.Position += new Vector3(-5 * diff, 0, 0);
            city3Right.Position += new Vector3(-5 * diff, 0, 0);

            // Updating after the shifts keeps each tick's diff limited to movement since the
            // previous tick.
            _lastPosition = Parent.Position;

            base.OnTick(dt);
        }

    }
}
