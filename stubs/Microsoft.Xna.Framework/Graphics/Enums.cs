// Stand-in for XNA Framework 3.1's graphics enumerations: the members this game names.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Each enum here holds only the members listed, far fewer than XNA's own enums define.
    /// </summary>
    public enum SurfaceFormat { Color, Rgba32 }
    public enum MultiSampleType { None }
    public enum DepthFormat { Depth24Stencil8 }
    public enum DeviceType { Hardware }
    public enum TextureUsage { None }
    public enum QueryUsages { None }
    public enum ResourceType { RenderTarget }
    public enum FillMode { Solid }
    public enum CompareFunction { Greater }
    public enum BlendFunction { Add }
    public enum Blend { SourceAlpha, InverseSourceAlpha }
    public enum TextureFilter { Point }
    public enum PrimitiveType { TriangleList }
    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Deferred }
    public enum SaveStateMode { None }
    public enum SpriteEffects { None }
    public enum ShaderProfile { PS_2_0, VS_1_1 }
}
