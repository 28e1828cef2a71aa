// Stand-in for XNA Framework 3.1's Model and its meshes, parts and bones: the members this game calls; meshes are recorded.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class Model
    {
        internal Model(List<ModelMesh> meshes)
        {
            Meshes = new ModelMeshCollection(meshes);
            Bones = new ModelBoneCollection(meshes.ConvertAll(m => m.ParentBone));
        }

        public ModelMeshCollection Meshes { get; }
        public ModelBoneCollection Bones { get; }

        // Each mesh's bone is a root with an identity transform (an .obj file holds none), so each absolute one is identity.
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < Bones.Count; i++)
                destinationBoneTransforms[i] = Matrix.Identity;
        }
    }

    public sealed class ModelMesh
    {
        // One mesh: its own BasicEffect, its own bone, and one part over positions (x, y, z per vertex).
        internal ModelMesh(string name, int boneIndex, float[] positions)
        {
            Name = name;
            ParentBone = new ModelBone(boneIndex);
            Effects = new ModelEffectCollection(new Effect[] { new BasicEffect(null, null) });
            MeshParts = new ModelMeshPartCollection(new[] { new ModelMeshPart(positions.Length / 3) });
            VertexBuffer = new VertexBuffer(MemoryMarshal.AsBytes<float>(positions).ToArray());
        }

        public string Name { get; }
        public ModelBone ParentBone { get; }
        public ModelEffectCollection Effects { get; }
        public ModelMeshPartCollection MeshParts { get; }
        public VertexBuffer VertexBuffer { get; }

        // Records "mesh <name> x,y": the origin of the first effect's World, projected with its View and Projection.
        public void Draw()
        {
            BasicEffect fx = (BasicEffect)Effects[0];
            FrameRecord.Add("mesh " + Name + " " + FrameRecord.At(FrameRecord.ToScreen(fx.World.Translation, fx.View, fx.Projection)));
        }
    }

    public sealed class ModelMeshPart
    {
        internal ModelMeshPart(int numVertices) { NumVertices = numVertices; }

        // A vertex is its position only: three floats. The part is the whole buffer.
        public int VertexStride { get { return 3 * sizeof(float); } }
        public int StreamOffset { get { return 0; } }
        public int BaseVertex { get { return 0; } }
        public int NumVertices { get; }
    }

    public sealed class ModelBone
    {
        internal ModelBone(int index) { Index = index; }

        public int Index { get; }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> list) : base(list) { }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> list) : base(list) { }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> list) : base(list) { }
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> list) : base(list) { }
    }
}
