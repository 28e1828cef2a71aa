/*
 * Draws one award icon with a glow sprite behind it that spins continuously. The medal starts
 * hidden. Each tick its Color and Visible values are copied to both child sprites, so callers only
 * need to set them on the medal itself.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XnaGame.Engine;
using XnaGame.Renderables;

namespace ShatterGame
{
    public class Medal : GameObject
    {
        public enum MedalType
        {
            FiftyShatters,
            HundredShatters,
            OneFiftyShatters,
            BlindShot,
            BossDestroyed,
            AllShattered,
            MultiShatter,
            SpeedRunner,
            StealthShatter,
            WaveComplete,
            WaveMastered,
            WaveMastered2,
            MassPickUp,
            TenPoints,
            TwentyFivePoints,
            Zapped,
            HealthRefilled,
            BeatenUp,
            MagneticPole,
            RapidFire,
            Regeneration
        }

        private readonly MedalType _type;
        private SpriteObject _medal, _glow;

        public Medal(Texture2D texture, MedalType type)
        {
            _type = type;
            base.Visible = false;
            var textures = XnaGame.XnaGame.GameContext.Textures;
            _glow = new SpriteObject(textures["Art/Medals/medal_background"]);
            _medal = new SpriteObject(texture);
            AddChild(_glow);
            AddChild(_medal);
            // Putting the glow's pivot at its own centre and its position at the medal's centre
            // makes it spin in place behind the icon. Depth -10 keeps it behind, and the 1.2 scale
            // lets it show around the edges.
            _glow.Pivot = new Vector3(_glow.Width / 2, -_glow.Height / 2, 0);
            _glow.Position = new Vector3(_medal.Width / 2, -_medal.Height / 2, -10);
            _glow.Scale = new Vector3(1.2f, 1.2f, 1f);
        }

        protected override void OnDraw(RenderManager renderer)
        {
            // The glow is drawn here, before the base draw.
            _glow.Draw(renderer);
            base.OnDraw(renderer);
        }

        protected override void OnTick(TimeSpan dt)
        {
            _glow.Color = Color;
            _medal.Color = Color;
            _glow.Visible = Visible;
            _medal.Visible = Visible;
            // Rotates by pi/2 radians per second, which is one full turn every 4 seconds,
            // independent of frame rate.
            _glow.Rotation *= Quaternion.CreateFromAxisAngle(Vector3.Forward, MathHelper.Pi / 2 * (float)dt.TotalSeconds);
            
            base.OnTick(dt);
        }
    }
}
