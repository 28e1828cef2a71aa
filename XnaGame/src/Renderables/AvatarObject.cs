using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using XnaGame.Engine;

namespace XnaGame.Renderables
{
    /// <summary>
    /// A gamer's avatar in the scene. Animations pose it through TransformAvatar, and it is drawn
    /// by its AvatarRenderer at this object's world transform.
    /// </summary>
    public class AvatarObject : GameObject
    {
        private AvatarRenderer _renderer;

        /// <summary>
        /// One transform per avatar bone, relative to the bind pose. All start as Identity, the
        /// bind pose itself.
        /// </summary>
        private Matrix[] _boneTransforms = new Matrix[AvatarRenderer.NumBones];

        public AvatarObject(AvatarDescription description)
        {
            _renderer = new AvatarRenderer(description);
            for (int i = 0; i < _boneTransforms.Length; i++)
            {
                _boneTransforms[i] = Matrix.Identity;
            }
        }

        public AvatarRenderer Renderer
        {
            get { return _renderer; }
        }

        public Matrix[] BoneTransforms
        {
            get { return _boneTransforms; }
        }

        /// <summary>
        /// Clears the list, then fills it with the filter bone and every bone below it, in bone
        /// order.
        /// </summary>
        /// <param name="list">List to fill; it is also returned.</param>
        /// <param name="filter">Top bone of the branch wanted; Root gives every bone.</param>
        /// <param name="parentBones">Parent index of each bone, -1 for the root.</param>
        public static List<int> FindInfluencedBones(List<int> list, AvatarBone filter, IList<int> parentBones)
        {
            list.Clear();
            for (int i = 0; i < parentBones.Count; i++)
            {
                // Walks up from the bone until it meets the filter bone or runs past the root.
                int bone = i;
                while (bone != -1 && bone != (int)filter)
                {
                    bone = parentBones[bone];
                }

                if (bone != -1)
                {
                    list.Add(i);
                }
            }
            return list;
        }

        /// <summary>
        /// Copies the listed bones' transforms into BoneTransforms, leaving the other bones as
        /// they are. An empty list copies every bone.
        /// </summary>
        public void TransformAvatar(IList<Matrix> transforms, List<int> bones)
        {
            if (bones.Count == 0)
            {
                for (int i = 0; i < _boneTransforms.Length; i++)
                {
                    _boneTransforms[i] = transforms[i];
                }
                return;
            }

            for (int i = 0; i < bones.Count; i++)
            {
                _boneTransforms[bones[i]] = transforms[bones[i]];
            }
        }

        protected override void OnDraw(RenderManager renderer)
        {
            _renderer.World = LocalToWorld;
            _renderer.View = renderer.ViewMatrix;
            _renderer.Projection = renderer.ProjectionMatrix;
            _renderer.Draw(_boneTransforms, new AvatarExpression());

            base.OnDraw(renderer);
        }
    }
}
