/*
 * Drives a player's avatar through its owning gamer. The constructor loads a looping run clip, a
 * held-gun clip and the Stand0 idle preset, and finds the bones each one moves. Every OnTick first
 * poses the body for the current AvatarState, then reads input. Only a local SignedInGamer's
 * gamepad changes state or position; other avatars still animate but keep their state. Running,
 * started by RunTo, becomes Idle after 1000 ms. Idle becomes PlayerControlled on stick input, and
 * PlayerControlled returns to Idle when the stick is released.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using XnaGame;
using XnaGame.Renderables;
using Microsoft.Xna.Framework.Storage;
using CustomAnimations;
using System.Xml.Serialization;
using XnaGame.Actions;
using System.IO;
#endregion

namespace ShatterGame
{
    public class ShatterAvatar : AvatarObject
    {
        #region Avatar State
        /// <summary>
        /// Avatars can only orient in three directions. Right, Left and Foward.
        /// This describes the avatars current direction.
        /// </summary>
        public enum FacingDirection
        {
            Right, Left, Foward
        }

        public enum AvatarState
        {
            Idle, Running, Walking, PlayerControlled
        }

        /// <summary>
        /// Describes whether or not the avatar is tracking something.
        /// </summary>
        public enum AvatarHeadState
        {
            Normal, Tracking, Looking
        }

        #endregion
        #region Avatar Animation Data Members

        CustomAnimations.CustomAvatarAnimation _runAnimation;
        CustomAnimations.CustomAvatarAnimation _gunAnimation;
        Microsoft.Xna.Framework.GamerServices.AvatarAnimation _idleAnimation;

        List<int> _boneList;
        List<int> _gunBoneList;

        private static float _runDuration = 1000;
        #endregion

        public Boolean Controllable;

        ShatterGame _gameContext;
        Vector3 _destination;
        Vector3 _startPosition;
        Vector3 _positionDiff;
        TimeSpan _runTime;

        public bool VanishOnArrival;
        bool _ducking;

        /// <summary>
        /// Gets whether or not this sprite is ducking. This will be useful for projectile collision.
        /// </summary>
        public bool Ducking { get { return _ducking; } }

        public FacingDirection FaceDirection;
        private Gamer _owner;

        public Gamer Owner
        {
            get { return _owner; }
        }

        public bool IsLocalGamer
        {
            get { return _owner is SignedInGamer; }
        }


        private AvatarState _currentAction;
        public AvatarState CurrentAction { get { return _currentAction; } set { _currentAction = value; } }

        public Boolean Reversed = false;

        private string _playerProfile = "";
        public string ProfileName
        {
            get { return _playerProfile; }
            set { _playerProfile = value; }
        }

        public float VelocityMultiplier = 1.0f;

        public ShatterAvatar(AvatarDescription description, Gamer controllingPlayer)
            : base(description)
        {
            _owner = controllingPlayer;
            // GameContext must be a ShatterGame or this cast throws. The game's
            // CustomAvatarAnimations needs entries for Animations/Run and Animations/HoldGun.
            _gameContext = (ShatterGame)XnaGame.XnaGame.GameContext;
            

            // Initialize our animations. Creating instances of CustomAvatarAnimation, and AvatarAnimation
            // will allow us much more control over when / how our animations are played.
            _runAnimation = new CustomAvatarAnimation(_gameContext.CustomAvatarAnimations["Animations/Run"]);
            _gunAnimation = new CustomAvatarAnimation(_gameContext.CustomAvatarAnimations["Animations/HoldGun"]);
            _idleAnimation = new AvatarAnimation(AvatarAnimationPreset.Stand0);

            _boneList = new List<int>();
            _gunBoneList = new List<int>();

            // Body clips are applied to bones found from Root; the gun clip is applied only to
            // bones found from bone index 22.
            _boneList = FindInfluencedBones(_boneList, AvatarBone.Root, Renderer.ParentBones);
            _gunBoneList = FindInfluencedBones(_gunBoneList, (AvatarBone)22, Renderer.ParentBones);

            // Avatars start PlayerControlled rather than Idle, and they take the gamer's gamertag
            // as their profile name.
            _currentAction = AvatarState.PlayerControlled;
            _playerProfile = controllingPlayer.Gamertag;
        }

        /// <summary>
        /// Tells the avatar to run to a destination.
        /// </summary>
        public void RunTo(Vector3 dest)
        {
            _destination = dest;
            _startPosition = Position;
            _positionDiff = _destination - _startPosition;
            _runTime = TimeSpan.Zero;
            _currentAction = AvatarState.Running;
            // Facing right is π + π/4 about Up and facing left is 3π/4. Either turn takes 0.25 s
            // alongside the 1000 ms MoveTo. A destination with equal X counts as left.
            var faceRight = RotateTo.Create(Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.Pi + MathHelper.PiOver4), TimeSpan.FromSeconds(.25));
            var faceLeft = RotateTo.Create(Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.PiOver2 + MathHelper.PiOver4), TimeSpan.FromSeconds(.25));
            var move = MoveTo.Create(dest, TimeSpan.FromMilliseconds(_runDuration));
            if (dest.X > Position.X)
            {
                RunAction(MultiAction.Create(move, faceRight));
            }
            else
            {
                RunAction(MultiAction.Create(move, faceLeft));
            }


            // A 100 ms RotateTo to π about Up is also started; OnTick restores this same facing
            // when the stick is released.
            RunAction(RotateTo.Create(Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.Pi), TimeSpan.FromMilliseconds(100)));
        }

        protected void UpdateAnimations(TimeSpan dt)
        {
            // Our RunAnimation will contain used bone transforms for animating the avatar when 
            // running towards the destination.
            // If we're running...
            if (_currentAction == AvatarState.Running)
            {
                _runAnimation.Update(dt, true);
                TransformAvatar(_runAnimation.BoneTransforms, _boneList);
            }
            // If we're still, but under player control...
            else if (_currentAction == AvatarState.PlayerControlled)
            {

                // PlayerControlled loops the run clip even when the stick is near zero. Walking
                // matches no branch, so the body bones are not updated in that state.
                _runAnimation.Update(dt, true);
                TransformAvatar(_runAnimation.BoneTransforms, _boneList);
            }
            // Otherwise..
            else if (_currentAction == AvatarState.Idle)
            {
                _idleAnimation.Update(dt, true);
                TransformAvatar(_idleAnimation.BoneTransforms, _boneList);
            }

            // Rewinding the gun clip to its midpoint every tick and updating it without looping
            // holds one fixed pose from the middle of the clip. That pose is applied after the
            // body clip, only to _gunBoneList.
            _gunAnimation.CurrentPosition = TimeSpan.FromMilliseconds(_gunAnimation.Length.TotalMilliseconds / 2f);
            _gunAnimation.Update(dt, false);
            TransformAvatar(_gunAnimation.BoneTransforms, _gunBoneList);
        }

        protected override void OnTick(TimeSpan dt)
        {
            UpdateAnimations(dt);

            if (IsLocalGamer)
            {
                GamePadState gamestate = XnaGame.XnaGame.InputManager.GetGamePadState(((SignedInGamer)_owner).PlayerIndex);
                
                // Reversed switches movement to the right stick's X. Ducking stays false for
                // non-local avatars, because only this branch writes it.
                float xMove = gamestate.ThumbSticks.Left.X * VelocityMultiplier;
                if (Reversed)
                {
                    xMove = gamestate.ThumbSticks.Right.X * VelocityMultiplier;
                }

                if (gamestate.IsButtonDown(Buttons.LeftTrigger))
                {
                    _ducking = true;
                }
                else
                {
                    _ducking = false;
                }

                if (_currentAction == AvatarState.Running)
                {
                    _runTime += dt;
                    // Running ends after _runDuration (1000 ms), the same length as the MoveTo in
                    // RunTo. Stick input is ignored until then.
                    if (_runTime.TotalMilliseconds > _runDuration)
                    {
                        _currentAction = AvatarState.Idle;
                    }
                }
                else if (_currentAction == AvatarState.Idle)
                {
                    // Starting needs a deflection of at least 0.1, while stopping needs 0.01 or
                    // less, so stick values between the two keep the current state.
                    if (Math.Abs(xMove) >= 0.1f && Controllable)
                    {
                        _currentAction = AvatarState.PlayerControlled;
                    }
                }
                else if (_currentAction == AvatarState.PlayerControlled)
                {
                    if (Controllable)
                        Position += new Vector3((xMove * (float)dt.TotalMilliseconds) * .45f, 0, 0);

                    // The game caps the position even when Controllable is false.
                    _gameContext.CapAvatarPosition(this);
                    _runTime += dt;

                    if (Math.Abs(xMove) <= 0.01f)
                    {
                        // Releasing the stick cancels every running action, including any left
                        // from RunTo, before turning back to π.
                        KillAllActions();
                        RunAction(RotateTo.Create(Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.Pi), TimeSpan.FromMilliseconds(100)));
                        _currentAction = AvatarState.Idle;
                    }
                }
            }
           


            // The base tick runs for every avatar, local or not, after animation and input.
            base.OnTick(dt);
        }
    }
}
