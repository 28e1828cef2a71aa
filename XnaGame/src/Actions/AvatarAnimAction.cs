/*
 * Plays one avatar animation on an avatar game object as a pooled game action; the animation is
 * either a built-in one or a custom one built from data. Create hands out a dead pooled instance
 * or a new one. Start resolves which bones the animation drives and rewinds the clock. Each Update
 * advances the action's own clock and the animation, then pushes the animation's bone transforms
 * through the filtered bone list onto the avatar. Exactly one of the two animation fields is set
 * at a time, and every branch checks the built-in one first.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using CustomAnimations;
using XnaGame.Renderables;

namespace XnaGame.Actions
{
    public class AvatarAnimAction : GameAction
    {
        private CustomAvatarAnimation _customAnimation;
        private AvatarAnimation _builtInAnimation;
        private AvatarBone _boneFilter;
        private bool _loopable;
        private TimeSpan _animationTime;

        /// <summary>
        /// Bone indices from FindInfluencedBones, recomputed in Start and handed to TransformAvatar
        /// on every Update along with the full transform array.
        /// </summary>
        private List<int> _filteredBones = new List<int>();

        public override bool Completed
        {
            get
            {
                // A looping action never finishes on its own clock and defers to the base flag. A
                // one-shot action is complete once its clock reaches the animation's length: 2 s
                // of updates on a 1.5 s animation reads as completed.
                if(_loopable)
                {
                    return base.Completed;
                }

                if(_builtInAnimation != null)
                {
                    return _animationTime >= _builtInAnimation.Length;
                }

                return _animationTime >= _customAnimation.Length;
            }
            set
            {
                
                // The clock jumps to the end of whichever animation is held before the flag is
                // stored, whatever value is assigned.
                if (_builtInAnimation != null)
                {
                    _animationTime = _builtInAnimation.Length;
                }
                else
                {
                    _animationTime = _customAnimation.Length;
                }
                base.Completed = value;
            }
        }

        /// <summary>
        /// This function is called by the game world. Dt is the amount of time passed
        /// since the last update.
        /// </summary>
        /// <param name="dt">Delta time.</param>
        /// <param name="obj">Gameobject this action is affecting.</param>
        public override void Update(TimeSpan dt, GameObject obj)
        {
            // This direct cast throws if the action runs on anything other than an AvatarObject,
            // unlike Start, which checks the type first.
            AvatarObject avatar = (AvatarObject)obj;

            // This clock drives Completed. The animation keeps its own time through its Update,
            // which also receives the loop flag.
            _animationTime += dt;

            if(_builtInAnimation != null)
            {
                _builtInAnimation.Update(dt, _loopable);
                avatar.TransformAvatar(_builtInAnimation.BoneTransforms, _filteredBones);
            }
            else
            {
                _customAnimation.Update(dt, _loopable);
                avatar.TransformAvatar(_customAnimation.BoneTransforms, _filteredBones);
            }

            base.Update(dt, obj);
        }

        public override void Start(GameObject spr)
        {
            // find our bone filters now.
            if(spr is AvatarObject)
            {
                AvatarObject avatar = (AvatarObject)spr;
                // The bone filter is resolved against this avatar's renderer bone hierarchy here,
                // and Update reuses the resulting list every frame.
                _filteredBones = AvatarObject.FindInfluencedBones(_filteredBones, _boneFilter, avatar.Renderer.ParentBones);
                
                // The clock is rewound only for avatar objects; for any other object it keeps its
                // previous value.
                _animationTime = TimeSpan.Zero;
            }
            base.Start(spr);
        }

        #region Object Pooling and Instantiation Rules

        protected AvatarAnimAction(AvatarAnimation anim, AvatarBone boneFilter, bool loop) : base()
        {
            _completed = false;
            _loopable = loop;
            _boneFilter = boneFilter;
            _builtInAnimation = anim;
            _customAnimation = null;
        }

        protected AvatarAnimAction(CustomAvatarAnimationData data, AvatarBone boneFilter, bool loop) : base()
        {
            _completed = false;
            _loopable = loop;
            _boneFilter = boneFilter;
            _customAnimation = new CustomAvatarAnimation(data);
            _builtInAnimation = null;
        }

        /// <summary>
        /// Reuses the first pooled instance marked Dead and overwrites its settings. It clears the
        /// dead, completed and started flags so the instance runs again as if new. Only when no
        /// instance is dead is a new one built and added to the pool.
        /// </summary>
        public static AvatarAnimAction Create(CustomAvatarAnimationData data, AvatarBone boneFilter, bool loop)
        {
            if (_animType == null)
                _animType = typeof(AvatarAnimAction);

            if (!GameAction.SystemActions.ContainsKey(_animType))
                GameAction.SystemActions[_animType] = new List<GameAction>();

            for (int i = 0; i < GameAction.SystemActions[_animType].Count; i++)
            {
                AvatarAnimAction action = (AvatarAnimAction)GameAction.SystemActions[_animType][i];
                if (action.Dead)
                {
                    action._loopable = loop;
                    action._boneFilter = boneFilter;
                    // A new CustomAvatarAnimation is made from the data on every reuse, so
                    // playback does not carry over the previous animation's state.
                    action._customAnimation = new CustomAvatarAnimation(data);
                    action._builtInAnimation = null;

                    action._dead = false;
                    action._completed = false;
                    action._started = false;
                    
                    return action;
                }
            }

            AvatarAnimAction newAction = new AvatarAnimAction(data, boneFilter, loop);
            GameAction.SystemActions[_animType].Add(newAction);

            return newAction;
        }

        /// <summary>
        /// Uses the same pooling as the data overload, but stores the given AvatarAnimation
        /// instance itself rather than building one.
        /// </summary>
        public static AvatarAnimAction Create(AvatarAnimation anim, AvatarBone boneFilter, bool loop)
        {
            if (_animType == null)
                _animType = typeof(AvatarAnimAction);

            if (!GameAction.SystemActions.ContainsKey(_animType))
                GameAction.SystemActions[_animType] = new List<GameAction>();

            for (int i = 0; i < GameAction.SystemActions[_animType].Count; i++)
            {
                AvatarAnimAction action = (AvatarAnimAction)GameAction.SystemActions[_animType][i];
                if (action.Dead)
                {
                    action._loopable = loop;
                    action._boneFilter = boneFilter;
                    action._builtInAnimation = anim;
                    action._customAnimation = null;

                    action._dead = false;
                    action._completed = false;
                    action._started = false;
                    
                    return action;
                }
            }

            AvatarAnimAction newAction = new AvatarAnimAction(anim, boneFilter, loop);
            GameAction.SystemActions[_animType].Add(newAction);

            return newAction;
        }

        /// <summary>
        /// Pool key into GameAction.SystemActions, set lazily by whichever Create overload runs
        /// first.
        /// </summary>
        protected static Type _animType;

        #endregion
    }
}
