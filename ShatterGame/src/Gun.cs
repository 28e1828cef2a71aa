#region Using statements

using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XnaGame;
using XnaGame.Renderables;
using XnaGame.Engine;
using XnaGame.Utillities;
#endregion

namespace ShatterGame
{
    public class Gun : ModelObject
    {
        #region Fields

        // This is a poisition vector for the gun
        private Vector3 _gunPosition = new Vector3();

        #endregion

        // This gets the gun position, as a property
        public Vector3 GunPosition
        {
            get { return _gunPosition; }
        }

        // This is the constructor for the gun
        public Gun(Model model)
            : base(model)
        {
 
        }

        // This function draws the gun in each frame.  It has about the same functionality as 
        // normal ModelObjects, but we are changing the renderstate so that we don't get the 
        // outside's rendered on the edges of the bubble.  We always draw it first, so that the 
        // alpha blending doesn't have to go through the screen, getting textures in the back.
        public override void Draw(RenderManager renderer)
        {
            // Make sure that the gun is visible
            if (!Visible)
                return;

            // Special render parameters
            renderer.GraphicsDevice.RenderState.DepthBufferEnable = true;
            // All render states are set on every draw, so whatever state the previously drawn
            // object left behind has no effect on the gun.
            renderer.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            renderer.GraphicsDevice.RenderState.FillMode = FillMode.Solid;
            renderer.GraphicsDevice.RenderState.StencilEnable = false;
            renderer.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            renderer.GraphicsDevice.RenderState.BlendFunction = BlendFunction.Add;
            renderer.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            renderer.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            renderer.GraphicsDevice.RenderState.AlphaTestEnable = true;
            renderer.GraphicsDevice.RenderState.AlphaFunction = CompareFunction.Greater;

            // Draw each mesh
            for (int meshNum = 0; meshNum < _model.Meshes.Count; meshNum++)
            {
                // Get the mesh and each of it's effects
                ModelMesh mesh = _model.Meshes[meshNum];
                for (int e = 0; e < mesh.Effects.Count; e++)
                {
                    // Get the basic effect
                    BasicEffect f = (BasicEffect)mesh.Effects[e];

                    // If we are using the parent (bubble), then we need to transform and position it differently
                    if (_useParent)
                    {
                        // With _useParent, the world matrix comes from _parentMatrix instead of
                        // this object's own LocalToWorld.
                        f.World = _boneTransforms[mesh.ParentBone.Index] * _parentMatrix;
                        if (mesh.Name.Equals("pCylinder1"))
                        {
                            // Transforming the origin gives the world position of the mesh named
                            // pCylinder1. That position is made relative to the grandparent's
                            // world translation and then offset by (15, 15). GunPosition is
                            // updated only on this path; otherwise it keeps its last value, which
                            // starts as zero. Parent.Parent must not be null here.
                            _gunPosition = Vector3.Transform(Vector3.Zero, f.World) - Parent.Parent.LocalToWorld.Translation
                                                            - new Vector3(-15, -15, 0);
                        }
                    }
                    else
                    {
                        f.World = _boneTransforms[mesh.ParentBone.Index] * LocalToWorld;
                    }

                    // Lighting and projection
                    f.View = renderer.ViewMatrix;
                    f.Projection = renderer.ProjectionMatrix;
                    // View, projection and lighting are set again on every effect each frame,
                    // because the effects are shared with the model.
                    f.EnableDefaultLighting();
                    
                }

                // Draw it
                mesh.Draw();
            }
            base.Draw(renderer);
        }
    }
}
