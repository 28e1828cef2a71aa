/*
 * Draws a textured quad sized from its texture, using the BasicEffect and graphics device of the
 * RenderManager passed to Draw. The quad's four vertices and six indexes are rebuilt by
 * FillVertices at construction and on every tick, taking the current Width, Height and Color, so
 * changes made by actions show up after the next Tick. GetBoundingBox derives the local bounds
 * from two opposite corners, and OnDraw sets effect matrices or flattens the quad's depth, sets
 * blending and sampling state, then draws two triangles. Only the orthographic render style draws;
 * the other throws.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using XnaGame.Geometry;
using XnaGame.Engine;

namespace XnaGame.Renderables
{
    /// <summary>
    /// Convenience class mostly used in Unit Testing for now
    /// Represents any 2D/3D object that has its own texture render (abstract GameObject)
    /// </summary>
    public class SpriteObject : GameObject
    {
        /// <summary>
        /// May be null, in which case FillVertices returns at once and the vertices keep their zero
        /// defaults.
        /// </summary>
        protected Microsoft.Xna.Framework.Graphics.Texture2D _texture;
        protected Rectangle _clipRect = Rectangle.Empty;
        protected Camera.CameraStyle _renderStyle;
        protected Color[] _vertColors = new Color[4]
        {
            Color.TransparentWhite,
            Color.TransparentWhite,
            Color.TransparentWhite,
            Color.TransparentWhite, 
        };
        protected string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        // Defines the vertex information contained within render
        private static VertexDeclaration _vertDeclaration;

        // Simple Graphics Card colors array
        public Color[] Colors
        {
            get { return this._vertColors; }
            set { this._vertColors = value; }
        }
        // Defines the 3D object, currently a quad.
        // Usually, their Y value is negative
        private VertexPositionColorTexture[] _vertices;
        public VertexPositionColorTexture[] Vertices
        {
            get { return this._vertices; }
            set { this._vertices = value; }
        }

        // Defines how we connet "_vertices" together to build a simple Quad render
        private int[] _indexes;
        public int[] Indexes
        {
            get { return this._indexes; }
            set { this._indexes = value; }
        }

        /// <summary>
        /// Read from the texture; the setter discards the value, so a size can only come from the
        /// texture or from an override such as the text measurement in TextSprite.
        /// </summary>
        public virtual int Width
        {
            get { return this._texture.Width; }
            set { }
        }
        public virtual int Height
        {
            get { return this._texture.Height; }
            set { }
        }
        public Camera.CameraStyle RenderStyle
        {
            get { return this._renderStyle; }
            set { this._renderStyle = value; }
        }

        // Constructs a new sprite object with given texture
        // Texture can be null
        public SpriteObject(Microsoft.Xna.Framework.Graphics.Texture2D txt2d)
        {
            this._texture = txt2d;
            this._indexes = new int[6];
            this.Vertices = new VertexPositionColorTexture[4];
            // Needs the graphics device to exist before the first sprite is created. The
            // declaration is static: made once, every sprite draws with it.
            if (_vertDeclaration == null)
                _vertDeclaration = new VertexDeclaration(XnaGame.RenderManager.GraphicsDevice, VertexPositionColorTexture.VertexElements);
            // Orthographic by default, the only style OnDraw can draw.
            this._renderStyle = Camera.CameraStyle.Orthographic;
            FillVertices();
        }

        // Fills the vertex information need for the DirectX/OpenGL render to run
        // Defines the width and heigth.
        private void FillVertices()
        {
            if (this._texture == null)
            {
                return;
            }
            Vector2 a = new Vector2(0, 0);
            Vector2 b = new Vector2(1, 0);
            Vector2 c = new Vector2(0, 1);
            Vector2 d = new Vector2(1, 1);

            // With a 64 by 32 texture the corners are (0,-32), (0,0), (64,-32) and (64,0): the
            // origin is the top-left corner and the quad extends along negative Y, with texture V
            // = 0 on the top edge.
            Vertices[0].Position = new Vector3(0, -Height, 0);
            Vertices[0].TextureCoordinate = c;
            Vertices[1].Position = new Vector3(0, 0, 0);
            Vertices[1].TextureCoordinate = a;
            Vertices[2].Position = new Vector3(Width, -Height, 0);
            Vertices[2].TextureCoordinate = d;
            Vertices[3].Position = new Vector3(Width, 0, 0);
            Vertices[3].TextureCoordinate = b;

            // updates the vertex colors
            Vertices[1].Color = this.Color;
            Vertices[3].Color = this.Color;
            Vertices[2].Color = this.Color;
            Vertices[0].Color = this.Color;

            // Two triangles share the edge between vertices 1 and 2: (0,1,2) and (2,1,3).
            Indexes[0] = 0;
            Indexes[1] = 1;
            Indexes[2] = 2;
            Indexes[3] = 2;
            Indexes[4] = 1;
            Indexes[5] = 3;
        }

        // Local space bounding box
        protected override BoundingBox GetBoundingBox()
        {
            // Vertices 1 and 2 are opposite corners, so their per-axis minimum and maximum enclose
            // the quad; for 64 by 32 this gives Min (0,-32,0) and Max (64,0,0). Z is taken from
            // vertex 1 alone, so the box is flat.
            float minX = Vertices[1].Position.X < Vertices[2].Position.X ? Vertices[1].Position.X : Vertices[2].Position.X;
            float minY = Vertices[1].Position.Y < Vertices[2].Position.Y ? Vertices[1].Position.Y : Vertices[2].Position.Y;
            float minZ = Vertices[1].Position.Z;

            float maxX = Vertices[1].Position.X > Vertices[2].Position.X ? Vertices[1].Position.X : Vertices[2].Position.X;
            float maxY = Vertices[1].Position.Y > Vertices[2].Position.Y ? Vertices[1].Position.Y : Vertices[2].Position.Y;
            float maxZ = Vertices[1].Position.Z;

            BoundingBox boundBox = new BoundingBox(new Vector3(minX, minY, minZ), new Vector3(maxX, maxY, maxZ));

            // ChildrenBoundingBox begins from a default box at the origin before merging visible
            // children, so the result also encloses the origin.
            return BoundingBox.CreateMerged(boundBox, ChildrenBoundingBox);
        }

        protected override void OnTick(TimeSpan dt)
        {
            // Rebuilding each tick picks up Color changes from ColorTo and texture size, and
            // resets the Z values OnDraw may have overwritten.
            this.FillVertices();
            base.OnTick(dt);
        }

        public override string ToString()
        {
            if (_name == null)
            {
                // An unnamed sprite is reported by its texture's name.
                return _texture == null ? "No Texture" : _texture.Name;
            }
            else
            {
                return _name;
            }
        }

        protected override void OnDraw( RenderManager renderer)
        {
            if (this._renderStyle == Camera.CameraStyle.Orthographic) // Orthographic view projection
            {
                // Under an orthographic renderer the quad is placed through the effect's world,
                // view and projection matrices.
                if (renderer.ProjectionStyle == Camera.CameraStyle.Orthographic  )
                {
                    renderer.BasicEffect.World = this.LocalToWorld;
                    renderer.BasicEffect.View = renderer.ViewMatrix;
                    renderer.BasicEffect.Projection = renderer.ProjectionMatrix;
                }
                else // orthographic in the middle of projection
                {
                    // Otherwise the effect matrices are left as they are and each vertex Z is
                    // replaced with the depth the object's world Z gets after shifting by the view
                    // matrix's Z translation, projecting, and dividing by W.
                    Matrix transMatrix = Matrix.CreateTranslation(new Vector3( 0, 0, renderer.ViewMatrix.M43 ));
                    var vector = Vector4.Transform(new Vector3(0.0f, 0.0f, this.LocalToWorld.M43), transMatrix * renderer.ProjectionMatrix);

                    var transformedZ = vector.Z / vector.W;
                    this.Vertices[0].Position.Z = transformedZ;
                    this.Vertices[1].Position.Z = transformedZ;
                    this.Vertices[2].Position.Z = transformedZ;
                    this.Vertices[3].Position.Z = transformedZ;
                }

                renderer.GraphicsDevice.VertexDeclaration = SpriteObject._vertDeclaration;
                // Depth testing and writing stay on; alpha test with Greater against
                // ReferenceAlpha 0 discards fully transparent texels, so they write no depth and
                // do not hide what is drawn behind them later.
                renderer.GraphicsDevice.RenderState.DepthBufferEnable = true;
                renderer.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
                renderer.GraphicsDevice.RenderState.FillMode = FillMode.Solid;
                renderer.GraphicsDevice.RenderState.AlphaBlendEnable = true;
                renderer.GraphicsDevice.RenderState.AlphaTestEnable = true;
                renderer.GraphicsDevice.RenderState.AlphaFunction = CompareFunction.Greater;
                renderer.GraphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
                renderer.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
                renderer.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                renderer.GraphicsDevice.RenderState.ReferenceAlpha = 0;

                // Point filtering samples the nearest texel, keeping texel edges sharp when
                // scaled.
                renderer.GraphicsDevice.SamplerStates[0].MipFilter = TextureFilter.Point;
                renderer.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.Point;
                renderer.GraphicsDevice.SamplerStates[0].MinFilter = TextureFilter.Point;

                renderer.BasicEffect.TextureEnabled = true;
                renderer.BasicEffect.Texture = this._texture;
                // With vertex colors on, the texture is multiplied by each vertex's Color from
                // FillVertices.
                renderer.BasicEffect.VertexColorEnabled = true;

                renderer.BasicEffect.Begin();
                for (int i = 0; i < renderer.BasicEffect.CurrentTechnique.Passes.Count; i++)
                {
                    EffectPass pass = renderer.BasicEffect.CurrentTechnique.Passes[i];
                    pass.Begin();
                    // Four vertices and two triangles from the six indexes, once per effect pass.
                    renderer.GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionColorTexture>(PrimitiveType.TriangleList, this.Vertices, 0, 4, this.Indexes, 0, 2);
                    pass.End();
                }
                renderer.BasicEffect.End();
            }
            else
            {
                // Reached when RenderStyle is Perspective.
                throw new Exception("Perspective Sprite Objects are not supported yet!");
            }

            base.OnDraw(renderer);
        }
    }
}
