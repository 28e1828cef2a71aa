// Stand-in for XNA Framework 3.1's Effect and BasicEffect with their technique and passes: the members this game calls.
namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect
    {
        internal Effect() { CurrentTechnique = new EffectTechnique(new EffectPass(this)); }

        public EffectTechnique CurrentTechnique { get; }

        public void Begin() { }

        public void End() { }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool) { }

        public Matrix World { get; set; } = Matrix.Identity;
        public Matrix View { get; set; } = Matrix.Identity;
        public Matrix Projection { get; set; } = Matrix.Identity;
        public Texture2D Texture { get; set; }
        public bool TextureEnabled { get; set; }
        public bool VertexColorEnabled { get; set; }

        // Nothing is drawn, so there is nothing to light.
        public void EnableDefaultLighting() { }
    }

    public sealed class EffectPool
    {
        EffectPool() { }
    }

    public sealed class EffectTechnique
    {
        internal EffectTechnique(EffectPass pass) { Passes = new EffectPassCollection(pass); }

        public EffectPassCollection Passes { get; }
    }

    public sealed class EffectPassCollection
    {
        readonly EffectPass[] passes;
        internal EffectPassCollection(params EffectPass[] passes) { this.passes = passes; }

        public int Count { get { return passes.Length; } }
        public EffectPass this[int index] { get { return passes[index]; } }
    }

    public sealed class EffectPass
    {
        readonly Effect effect;
        internal EffectPass(Effect effect) { this.effect = effect; }

        // While a BasicEffect's pass is begun, the device records the quads drawn with that effect.
        public void Begin() { GraphicsDevice.passEffect = effect as BasicEffect; }

        public void End() { GraphicsDevice.passEffect = null; }
    }
}
