using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using XnaGame.Utillities;
using XnaGame.Geometry;
using XnaGame.Engine;
using Microsoft.Xna.Framework.Content;

namespace XnaGame.Renderables
{
    /// <summary>
    /// Text sprite without a texture: the base quad is never filled and OnDraw draws nothing, so
    /// drawing must come from elsewhere.
    /// </summary>
    public class TextSprite : SpriteObject
    {
        private SpriteFont _font;
        private string _text = "";

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public SpriteFont SpriteFont
        {
            get { return _font; }
        }

        /// <summary>
        /// Returns how height your string would need to be if rendered
        /// </summary>
        public override int Height
        {
            get
            {
                // Measured with the font on every read. The base setters ignore the value, so
                // assigning Height or Width changes nothing.
                return (int)_font.MeasureString(_text).Y;
            }
            set
            {
                base.Height = value;
            }
        }
        /// <summary>
        /// Returns how wide your string will need to be if rendered
        /// </summary>
        public override int Width
        {
            get
            {
                return (int)_font.MeasureString(_text).X;
            }
            set
            {
                base.Width = value;
            }
        }

        public TextSprite(SpriteFont font)
            : base(null)
        {
            _font = font;
        }

        protected override void OnDraw( RenderManager renderer )
        {
             //don't use default draw code, write your own implementation!
        }
    }
}
