/*
 * Draws an XNA Model as a game object and measures its bounding box from the vertex data. The
 * constructor caches each bone's absolute transform, and both Draw and GetBoundingBox place every
 * mesh by its parent bone's entry in that array. Draw sets depth-tested, alpha-blended render
 * state. It then gives each mesh's BasicEffects their world, view and projection matrices, using
 * TransformOverride instead of LocalToWorld once that has been set. The box is computed on the
 * first request and cached.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using XnaGame.Engine;

namespace XnaGame.Renderables
{
    /// <summary>
    /// an XNA 3D model
    /// </summary>
    public class ModelObject : GameObject
    {
        protected Model _model;
        /// <summary>
        /// One absolute transform per bone, indexed by bone index. An array given through
        /// BoneTransforms must cover every mesh's ParentBone.Index.
        /// </summary>
        protected Matrix[] _boneTransforms;
        protected Matrix _parentMatrix;
        /// <summary>
        /// Set by the TransformOverride setter and never cleared, so once set, Draw ignores
        /// LocalToWorld.
        /// </summary>
        protected bool _useParent;

        private BoundingBox _bounds = new BoundingBox();

        public ModelObject(Model model)
        {
            _model = model;

            _boneTransforms = new Matrix[_model.Bones.Count];
            _parentMatrix = Matrix.Identity;

            _model.CopyAbsoluteBoneTransformsTo(_boneTransforms);
        }

        public Model Model { get { return _model; } }

        public Matrix TransformOverride
        {
            get { return _parentMatrix; }
            set { _parentMatrix = value; _useParent = true; }
        }

        /// <summary>
        /// An all-zero box means not yet computed. A model whose vertices all sit at the origin
        /// would therefore be measured again on every call.
        /// </summary>
        private bool IsEmpty(BoundingBox box)
        {
            if (box.Max.X == 0 && box.Max.Y == 0 && box.Max.Z == 0 &&
                box.Min.X == 0 && box.Min.Y == 0 && box.Min.Z == 0)
                return true;

            return false;
        }

        protected override BoundingBox GetBoundingBox()
        {
            if (!IsEmpty(_bounds))
                return _bounds;

            /**
             * returns a bounding box for my model object.
             */

            Vector3 min = new Vector3(Single.MaxValue, Single.MaxValue, Single.MaxValue);
            // Starting min at the largest float and max at the most negative lets the first vertex
            // set both. A model with no vertices keeps these extremes.
            Vector3 max = new Vector3(Single.MinValue, Single.MinValue, Single.MinValue);

            for (int m = 0; m < _model.Meshes.Count; ++m)
            {
                ModelMesh mesh = _model.Meshes[m];

                // Reads the whole shared buffer as floats and takes the first three floats of each
                // vertex as its position.
                float[] vertices = new float[mesh.VertexBuffer.SizeInBytes / sizeof(float)];
                mesh.VertexBuffer.GetData(vertices);

                for (int i = 0; i < mesh.MeshParts.Count; ++i)
                {
                    ModelMeshPart part = mesh.MeshParts[i];
                    int stride = part.VertexStride / sizeof(float);
                    // The start is given in floats. For example, StreamOffset 0, BaseVertex 10 and
                    // an 8-float stride give first = 80.
                    int first = part.StreamOffset / sizeof(float) + part.BaseVertex * stride;

                    // Walks only this part's vertices in the shared buffer, using that part's
                    // stride. For example, a 32-byte stride moves 8 floats per vertex.
                    for (int v = first; v < first + part.NumVertices * stride; v += stride)
                    {
                        // Placed by the mesh's bone, as Draw places it.
                        Vector3 pos = Vector3.Transform(new Vector3(vertices[v + 0], vertices[v + 1], vertices[v + 2]), _boneTransforms[mesh.ParentBone.Index]);

                        if (pos.X < min.X)
                            min.X = pos.X;
                        if (pos.Y < min.Y)
                            min.Y = pos.Y;
                        if (pos.Z < min.Z)
                            min.Z = pos.Z;
                        if (pos.X > max.X)
                            max.X = pos.X;
                        if (pos.Y > max.Y)
                            max.Y = pos.Y;
                        if (pos.Z > max.Z)
                            max.Z = pos.Z;

                    }
                }
            }
            // The box is in model space after bone transforms and does not include LocalToWorld or
            // TransformOverride.
            _bounds = new BoundingBox(min, max);
            return _bounds;
        }

        public Matrix[] BoneTransforms
        {
            get { return _boneTransforms; }
            set { _boneTransforms = value; }
        }

        public override void Draw(RenderManager renderer)
        {
            if (!Visible)
                return;

            renderer.GraphicsDevice.RenderState.DepthBufferEnable = true;
            renderer.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            renderer.GraphicsDevice.RenderState.FillMode = FillMode.Solid;
            renderer.GraphicsDevice.RenderState.StencilEnable = false;
            // Blending weights source by its alpha and destination by one minus it, so translucent
            // texels mix with what lies behind. The alpha test stays on as well.
            renderer.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            renderer.GraphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
            renderer.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            renderer.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            renderer.GraphicsDevice.RenderState.AlphaTestEnable = true;
            renderer.GraphicsDevice.RenderState.AlphaFunction = CompareFunction.Greater;

            for (int m = 0; m < _model.Meshes.Count; ++m)
            {
                ModelMesh mesh = _model.Meshes[m];
                for (int e = 0; e < mesh.Effects.Count; ++e)
                {
                    // Each effect is cast to BasicEffect, so any other effect type throws
                    // InvalidCastException here.
                    BasicEffect bfx = (BasicEffect)mesh.Effects[e];
                    if (_useParent)
                        bfx.World = _boneTransforms[mesh.ParentBone.Index] * _parentMatrix;
                    else
                        bfx.World = _boneTransforms[mesh.ParentBone.Index] * LocalToWorld;

                    // View and projection come from the renderer on every draw, so camera changes
                    // show up without touching the model.
                    bfx.View = renderer.ViewMatrix;
                    bfx.Projection = renderer.ProjectionMatrix;
                    bfx.EnableDefaultLighting();
                }

                mesh.Draw();
            }

            base.Draw(renderer);
        }


    }
}
