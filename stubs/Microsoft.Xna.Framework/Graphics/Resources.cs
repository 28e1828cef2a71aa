// Stand-in for XNA Framework 3.1's textures, render target, depth buffer and vertex types: the members this game calls.
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Texture2D
    {
        internal Texture2D(string name, int width, int height)
        {
            Name = name;
            Width = width;
            Height = height;
        }

        // The asset name the texture was loaded by (null for a render target's texture).
        public string Name { get; }
        public int Width { get; }
        public int Height { get; }
    }

    public class RenderTarget2D
    {
        readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format,
            MultiSampleType multiSampleType, int multiSampleQuality)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
            Format = format;
            MultiSampleType = multiSampleType;
            MultiSampleQuality = multiSampleQuality;
            texture = new Texture2D(null, width, height);
        }

        public GraphicsDevice GraphicsDevice { get; }
        public int Width { get; }
        public int Height { get; }
        public SurfaceFormat Format { get; }
        public MultiSampleType MultiSampleType { get; }
        public int MultiSampleQuality { get; }

        public Texture2D GetTexture() { return texture; }
    }

    public class DepthStencilBuffer
    {
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format,
            MultiSampleType multiSampleType, int multiSampleQuality)
        {
            Format = format;
        }

        public DepthFormat Format { get; }
    }

    public class VertexBuffer
    {
        readonly byte[] bytes;
        internal VertexBuffer(byte[] bytes) { this.bytes = bytes; }

        public int SizeInBytes { get { return bytes.Length; } }

        // Fills data with the buffer's contents read as T, from the start.
        public void GetData<T>(T[] data) where T : struct
        {
            MemoryMarshal.Cast<byte, T>(bytes).Slice(0, data.Length).CopyTo(data);
        }
    }

    // The stand-in reads vertex fields directly, so an element describes nothing.
    public struct VertexElement { }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) { }
    }

    public struct VertexPositionColorTexture
    {
        public Vector3 Position;
        public Color Color;
        public Vector2 TextureCoordinate;
        public static readonly VertexElement[] VertexElements = new VertexElement[3];
    }
}
