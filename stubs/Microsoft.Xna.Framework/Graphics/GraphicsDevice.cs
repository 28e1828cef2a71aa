// Stand-in for XNA Framework 3.1's GraphicsDevice, its states, the adapter and its capabilities: the members this game calls.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice
    {
        // The BasicEffect whose pass is begun, if any (see EffectPass).
        internal static BasicEffect passEffect;

        internal GraphicsDevice(int width, int height)
        {
            PresentationParameters = new PresentationParameters { BackBufferWidth = width, BackBufferHeight = height };
            Viewport = new Viewport { width = width, height = height };
            DepthStencilBuffer = new DepthStencilBuffer(this, width, height, DepthFormat.Depth24Stencil8, MultiSampleType.None, 0);
        }

        public RenderState RenderState { get; } = new RenderState();
        public SamplerStateCollection SamplerStates { get; } = new SamplerStateCollection();
        public VertexDeclaration VertexDeclaration { get; set; }
        public DepthStencilBuffer DepthStencilBuffer { get; set; }
        public PresentationParameters PresentationParameters { get; private set; }
        public Viewport Viewport { get; private set; }
        public DisplayMode DisplayMode { get { return GraphicsAdapter.DefaultAdapter.CurrentDisplayMode; } }

        // Nothing is drawn, so there are no pixels to clear and no target to switch to.
        public void Clear(Color color) { }

        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget) { }

        // Records "quad <texture> x,y" while a BasicEffect pass is begun: the top left of the vertices projected with the
        // effect's World, View and Projection.
        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices,
            int[] indexData, int indexOffset, int primitiveCount) where T : struct
        {
            BasicEffect fx = passEffect;
            VertexPositionColorTexture[] vertices = vertexData as VertexPositionColorTexture[];
            if (fx == null || vertices == null)
                return;
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            bool seen = !fx.VertexColorEnabled;
            for (int i = vertexOffset; i < vertexOffset + numVertices; i++)
            {
                seen |= vertices[i].Color.A > 0;
                Vector2 p = FrameRecord.ToScreen(Vector3.Transform(vertices[i].Position, fx.World), fx.View, fx.Projection);
                min = new Vector2(Math.Min(min.X, p.X), Math.Min(min.Y, p.Y));
            }
            // A quad whose vertex colours are all fully transparent shows nothing.
            if (seen)
                FrameRecord.Add("quad " + (fx.Texture?.Name ?? "-") + " " + FrameRecord.At(min));
        }
    }

    public class RenderState
    {
        internal RenderState() { }
        public bool DepthBufferEnable { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
        public FillMode FillMode { get; set; }
        public bool StencilEnable { get; set; }
        public bool AlphaBlendEnable { get; set; }
        public bool AlphaTestEnable { get; set; }
        public CompareFunction AlphaFunction { get; set; }
        public BlendFunction BlendFunction { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public int ReferenceAlpha { get; set; }
    }

    public sealed class SamplerStateCollection
    {
        readonly SamplerState[] states = new SamplerState[16];
        internal SamplerStateCollection() { }
        public SamplerState this[int index] { get { return states[index] ?? (states[index] = new SamplerState()); } }
    }

    public sealed class SamplerState
    {
        internal SamplerState() { }
        public TextureFilter MipFilter { get; set; }
        public TextureFilter MagFilter { get; set; }
        public TextureFilter MinFilter { get; set; }
    }

    public class PresentationParameters
    {
        internal PresentationParameters() { }
        public int BackBufferWidth { get; internal set; }
        public int BackBufferHeight { get; internal set; }
        public MultiSampleType MultiSampleType { get; internal set; }
        public bool IsFullScreen { get; internal set; }
    }

    public struct Viewport
    {
        internal int width, height;
        public float AspectRatio { get { return (float)width / height; } }
        // The stand-in screen shows all of the picture, so the title-safe area is the whole viewport.
        public Rectangle TitleSafeArea { get { return new Rectangle(0, 0, width, height); } }
    }

    public class DisplayMode
    {
        internal DisplayMode() { }
        public SurfaceFormat Format { get { return SurfaceFormat.Color; } }
    }

    // The stand-in console's adapter supports every format, multisample type and depth match the game asks about.
    public sealed class GraphicsAdapter
    {
        GraphicsAdapter() { }
        public static GraphicsAdapter DefaultAdapter { get; } = new GraphicsAdapter();
        public DisplayMode CurrentDisplayMode { get; } = new DisplayMode();

        public bool CheckDeviceFormat(DeviceType deviceType, SurfaceFormat adapterFormat, TextureUsage usage,
            QueryUsages queryUsages, ResourceType resourceType, SurfaceFormat checkFormat) { return true; }

        public bool CheckDeviceMultiSampleType(DeviceType deviceType, SurfaceFormat surfaceFormat, bool isFullScreen,
            MultiSampleType sampleType) { return true; }

        public bool CheckDepthStencilMatch(DeviceType deviceType, SurfaceFormat adapterFormat, SurfaceFormat renderTargetFormat,
            DepthFormat depthStencilFormat) { return true; }

        public GraphicsDeviceCapabilities GetCapabilities(DeviceType deviceType) { return new GraphicsDeviceCapabilities(); }
    }

    // Textures of any size up to 4096, neither power-of-two nor square required.
    public sealed class GraphicsDeviceCapabilities
    {
        internal GraphicsDeviceCapabilities() { }
        public TextureCaps TextureCapabilities { get { return new TextureCaps(); } }
        public int MaxTextureWidth { get { return 4096; } }
        public int MaxTextureHeight { get { return 4096; } }

        public struct TextureCaps
        {
            public bool RequiresPower2 { get { return false; } }
            public bool RequiresSquareOnly { get { return false; } }
        }
    }
}
