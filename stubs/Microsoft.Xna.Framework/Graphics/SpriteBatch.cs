// Stand-in for XNA Framework 3.1's SpriteBatch and SpriteFont: the members this game calls; sprites and text are recorded.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteBatch
    {
        Matrix transform = Matrix.Identity;

        public SpriteBatch(GraphicsDevice graphicsDevice) { }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            transform = transformMatrix;
        }

        // Records "sprite <texture> x,y": the position transformed by the Begin matrix.
        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            FrameRecord.Add("sprite " + (texture.Name ?? "-") + " " + FrameRecord.At(Vector2.Transform(position, transform)));
        }

        // Records "text "<text>" x,y": the position transformed by the Begin matrix.
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation,
            Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            FrameRecord.Add("text \"" + text + "\" " + FrameRecord.At(Vector2.Transform(position, transform)));
        }

        // Sprites are recorded as they are drawn, which is the order a Deferred batch draws them in at End.
        public void End() { }
    }

    public class SpriteFont
    {
        readonly float cell;
        readonly int lineHeight;

        // One fixed cell per character, Size + Spacing wide; a line is Size * 1.25 high, rounded (a usual line height
        // for a font of that size).
        internal SpriteFont(float size, float spacing)
        {
            cell = size + spacing;
            lineHeight = (int)Math.Round(size * 1.25f);
        }

        public Vector2 MeasureString(string text) { return new Vector2(text.Length * cell, lineHeight); }
    }
}
