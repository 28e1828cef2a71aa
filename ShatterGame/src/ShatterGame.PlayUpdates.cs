/*
 * Runs the per-frame play-state updates for the game: each avatar's gun is attached to a bone and
 * aimed at its cursor, screen-fixed HUD pieces are placed relative to the scene root's horizontal
 * offset, and cursors are moved from gamepad thumbsticks and clamped. It also counts down shared
 * timers that trigger enemy, speedy, dust-puff and D9 spawns, and it collects ammo and power-ups
 * that come near a ready player. Arrays indexed 0 to 3 hold per-player state in multiplayer. Slot
 * 4 of the cursor, HUD and health arrays serves the single-player game, while that game's avatar
 * and input use the ChosenPlayer index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using XnaGame;
using XnaGame.Actions;
using XnaGame.Renderables;

namespace ShatterGame
{
    public partial class ShatterGame : XnaGame.XnaGame
    {
        #region UpdateGuns

        /// <summary>
        /// Builds each loaded avatar's world-space bone matrices, takes the matrix of bone 49, and
        /// prepends a local offset, scale and fixed rotations plus an aim rotation toward the
        /// player's cursor. The result is stored as the gun's TransformOverride, so the gun follows
        /// the animated hand every frame.
        /// </summary>
        public void UpdateGuns()
        {
            // Covers all five avatar slots, including slot 4, which the single-player game uses.
            for (int i = 0; i < 5; i++)
            {
                ShatterAvatar avatar = _shatterAvatars[i];
                Gun gun = _avatarGuns[i];

                // Bone data from the renderer is only valid once it has loaded, so a slot with no
                // gun, no avatar or an unloaded renderer is skipped entirely for this frame.
                if (gun != null && avatar != null && avatar.Renderer.IsLoaded)
                {
                    // update the bone positions in the world
                    for (int b = 0; b < AvatarRenderer.NumBones; b++)
                    {
                        // Copies the animated local bone transforms into the shared scratch array,
                        // which the next loop then overwrites in place with world matrices.
                        avatarBonesInWorld[b] = avatar.BoneTransforms[b];
                    }

                    // The in-place conversion relies on each parent index being lower than its
                    // child's, so the parent's entry already holds its world matrix when the child
                    // reads it. Root bones (parent -1) use the avatar's LocalToWorld instead.
                    IList<int> parents = avatar.Renderer.ParentBones;
                    IList<Matrix> bindPose = avatar.Renderer.BindPose;
                    for (int b = 0; b < AvatarRenderer.NumBones; b++)
                    {
                        // this bone's parent matrix
                        Matrix parent = (parents[b] != -1) ?
                            avatarBonesInWorld[parents[b]] :
                            avatar.LocalToWorld;

                        // transform stacking
                        // from bind pose to world:
                        // bind, world
                        avatarBonesInWorld[b] =
                            Matrix.Multiply(
                            Matrix.Multiply(avatarBonesInWorld[b], bindPose[b]),
                            parent);
                    }

                    // point to our desired bone, example 49
                    int boneIndex = 49;
                    // Bone 49's world matrix is the attach point the gun transform is built on
                    // below.
                    Matrix boneMatrix = avatarBonesInWorld[boneIndex];

                    // flip it by 180 degrees
                    float rotateAmount = MathHelper.Pi;

                    // Get the point the gun is aiming at
                    int playerInd = i;
                    // In single player the one shared cursor lives in slot 4, whatever avatar slot
                    // is being processed.
                    if (!IsMultiplayerGame)
                    {
                        playerInd = 4;
                    }

                    // The aim point is the cursor's centre: half its width to the right and half
                    // its height downward, because Y decreases down the screen in these
                    // coordinates.
                    float xCursor = _playerCusors[playerInd].Position.X + _playerCusors[playerInd].Width / 2;
                    float yCursor = _playerCusors[playerInd].Position.Y - _playerCusors[playerInd].Height / 2;

                    float xAvatar = _shatterAvatars[i].Position.X;
                    float yAvatar = _shatterAvatars[i].Position.Y;

                    // Stays Identity when the avatar and cursor share the same X, so the avatar
                    // then turns back to the identity orientation.
                    Quaternion avatarRotation = Quaternion.Identity;

                    // An idle, player-controlled avatar is turned to face the cursor side: 225
                    // degrees about Up when the cursor is to its right and 135 degrees when to its
                    // left. The turn takes 0.25 s and is issued only while the avatar has no
                    // actions running.
                    if (avatar.HasNoActions && avatar.CurrentAction == ShatterAvatar.AvatarState.PlayerControlled)
                    {
                        if (xAvatar < xCursor)
                        {
                            avatarRotation = Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.Pi + MathHelper.PiOver4);
                        }
                        else if (xAvatar > xCursor)
                        {
                            avatarRotation = Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.PiOver2 + MathHelper.PiOver4);
                        }

                        avatar.RunAction(RotateTo.Create(avatarRotation, TimeSpan.FromSeconds(0.25)));
                    }

                    Quaternion rotation = Quaternion.Identity;

                    // The aim rotation is applied only during PlayGame for player-controlled
                    // avatars. Otherwise the gun keeps its resting Identity aim.
                    if (GameState == PlayState.PlayGame && _shatterAvatars[i].CurrentAction == ShatterAvatar.AvatarState.PlayerControlled)
                    {
                        // get the angle from the guns position to the point on screen
                        float angle = (float)Math.Atan2(yCursor - yAvatar, xCursor - xAvatar);

                        // Mirrors leftward aims into the same range as rightward ones. For a
                        // cursor 100 right and 100 up, atan2 gives 0.785. For 100 left and 100 up
                        // it gives 2.356, and negating and adding Pi also gives 0.785, so both
                        // sides get the same elevation.
                        if (xAvatar > xCursor)
                        {
                            angle = -angle;
                            angle += MathHelper.Pi;
                        }

                        // Clamps the aim to between -0.1 and 0.98 radians. For example, 100 across
                        // and 200 up gives atan2 of 1.107, which is cut to 0.98 so the gun cannot
                        // point too steeply upward.
                        if (angle > 0.98f)
                        {
                            angle = 0.98f;
                        }

                        if (angle <= -0.1f)
                        {
                            angle = -0.1f;
                        }

                        rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, angle);
                    }

                    // rotate it on x and z (in that order)
                    float rotateAmount2 = MathHelper.PiOver2;

                    // XNA multiplies row vectors, so the leftmost matrix applies first. The offset
                    // is applied before the 0.04 scale, so (0.04, 0.03, -5) ends up as (0.0016,
                    // 0.0012, -0.2) in bone space. After that come the X flip, the quarter turn
                    // about Z, the aim rotation and finally the bone's world matrix.
                    boneMatrix = Matrix.CreateTranslation(
                        new Vector3(0.04f, 0.03f, -5)) *
                        Matrix.CreateScale(0.04f, 0.04f, 0.04f) *
                        Matrix.CreateRotationX(rotateAmount) *
                        Matrix.CreateRotationZ(rotateAmount2) *
                        Matrix.CreateFromQuaternion(rotation) *
                        boneMatrix;

                    // set the gun's transform override
                    gun.TransformOverride = boneMatrix;
                }
            }
        }
        #endregion

        #region UpdateHud

        /// <summary>
        /// Places HUD elements each frame. Every X is a screen constant minus SceneRoot.Position.X
        /// minus 1000, so the elements keep a fixed offset as the scene root moves sideways. For
        /// example, with SceneRoot at X = -500, the dialogs sit at 960 + 500 - 1000 = 460.
        /// </summary>
        public void UpdateHud()
        {
            // position the pause dialog in the center of the screen

            GameObject pausedDialog = GameObjects["PausedDialog"];
            // All the dialogs share the DepthBuy Z so they draw at the same depth.
            pausedDialog.Position = new Vector3(960f - SceneRoot.Position.X - 1000, -535f, DepthBuy);

            // position the wave complete screen in the center of the screen

            GameObject waveComplete = GameObjects["WaveComplete"];
            waveComplete.Position = new Vector3(960f - SceneRoot.Position.X - 1000, -535f, DepthBuy);

            // position the game over screen in the center of the screen

            GameObject gameOver = GameObjects["GameOver"];
            gameOver.Position = new Vector3(960f - SceneRoot.Position.X - 1000, -535f, DepthBuy);

            // position the high score screen in the center of the screen

            GameObject highScores = GameObjects["HighScores"];
            // The high score and upsell screens sit 100 units lower (-635) than the pause, wave
            // complete and game over screens (-535).
            highScores.Position = new Vector3(960f - SceneRoot.Position.X - 1000, -635f, DepthBuy);

            GameObject upsell = GameObjects["Upsell"];
            upsell.Position = new Vector3(960f - SceneRoot.Position.X - 1000, -635f, DepthBuy);

            // The medal and its label are placed only while a medal is being shown.
            if (CurrentMedal != null)
            {
                // position the medal label
                CurrentMedal.Position = new Vector3(1820f - SceneRoot.Position.X - 1000, -60f, -80);
                // The label's X subtracts its own width, so its right edge stays at 1737 whatever
                // the text length. Half its height is added to Y to line it up vertically with the
                // medal.
                CurrentMedalLabel.Position = new Vector3(1737 - CurrentMedalLabel.Width - SceneRoot.Position.X - 1000, -89 + (CurrentMedalLabel.Height / 2), -80);
            }

            // Update the score and wave text
            TextScore.Text = "SCORE: " + Score.ToString();
            TextWave.Text = "WAVE: " + WaveNumber.ToString();
            // Health is copied into all five HUDs every frame, so a HUD always shows the current
            // values from the TotalHealth and CurrentHealth arrays.
            for (int i = 0; i < 5; i++)
            {
                _playerHUDs[i].TotalHealth = TotalHealth[i];
                _playerHUDs[i].CurrentHealth = CurrentHealth[i];
            }

            // Slots 0 to 3 are the four multiplayer HUDs, spread left to right along Y = -1005.
            _playerHUDs[0].Position = new Vector3(459 - SceneRoot.Position.X - 1000, -1005, DepthBuy);
            _playerHUDs[1].Position = new Vector3(731 - SceneRoot.Position.X - 1000, -1005, DepthBuy);
            _playerHUDs[2].Position = new Vector3(1007 - SceneRoot.Position.X - 1000, -1005, DepthBuy);
            _playerHUDs[3].Position = new Vector3(1284 - SceneRoot.Position.X - 1000, -1005, DepthBuy);
            // The single-player HUD (slot 4) uses its own X of 612.
            _playerHUDs[4].Position = new Vector3(612 - SceneRoot.Position.X - 1000, -1005, DepthBuy);

            BuyLabel.Position = new Vector3(-SceneRoot.Position.X - 1000, -25, DepthBuy);
            // Only the four multiplayer slots have reverse-control flags and markers to update.
            for (int p = 0; p < 4; p++)
            {
                if (_shatterAvatars[p] != null)
                {
                    _shatterAvatars[p].Reversed = ReverseControls[p];
                }

                // A visible marker is hidden once its avatar has been detached from any parent.
                // Otherwise it follows the avatar at an offset of (-63, 15).
                if (_multiMarkers[p].Visible)
                {
                    if (_shatterAvatars[p] != null && _shatterAvatars[p].Parent == null)
                    {
                        _multiMarkers[p].Visible = false;
                    }
                    else
                    {
                        _multiMarkers[p].Position = _shatterAvatars[p].Position + new Vector3(-63, 15, 0);
                    }
                    
                }
            }
        }

        #endregion

        #region UpdateCursors

        /// <summary>
        /// Moves each cursor by its thumbstick deflection scaled by the frame time, then clamps it.
        /// The cursor is held horizontally within about 900 units either side of the negated scene
        /// root X, vertically between -900 and -30, and at least 150 units above its avatar.
        /// </summary>
        public void UpdateCursors(TimeSpan dt)
        {
            /* Multiplayer
             * each player controls their own cursor */
            if (IsMultiplayerGame)
            {
                // Only slots that have both a cursor and an avatar are moved, each from its own
                // gamepad.
                for (int i = 0; i < 4; i++)
                {
                    if (_playerCusors[i] != null && _shatterAvatars[i] != null)
                    {
                        PlayerIndex playerNum = ((PlayerIndex)i);
                        GamePadState gamePadState = InputManager.GetGamePadState(playerNum);

                        // Get the movement of the right thumbstick
                        float xMove = gamePadState.ThumbSticks.Right.X;
                        float yMove = gamePadState.ThumbSticks.Right.Y;

                        // With reversed controls the cursor reads the left stick instead of the
                        // right.
                        if(ReverseControls[i])
                        {
                            xMove = gamePadState.ThumbSticks.Left.X;
                            yMove = gamePadState.ThumbSticks.Left.Y;
                        }

                        // Figure out how much movement should be added to
                        // the reticule
                        int xPositionMoveAmount = (int)(xMove * 1200 * (float)dt.TotalSeconds);
                        int yPositionMoveAmount = (int)(yMove * 1200 * (float)dt.TotalSeconds);

                        _playerCusors[i].Position += new Vector3(xPositionMoveAmount, yPositionMoveAmount, 0);

                        // Have to correctly check for left and right
                        // bounds, both in the positive and negative
                        // directions.
                        float minX = -SceneRoot.Position.X - 900;
                        // The horizontal window follows the negated scene root X, so the cursor
                        // stays within the visible range as the scene scrolls.
                        float maxX = -SceneRoot.Position.X + 920;

                        if (_playerCusors[i].Position.X <= minX)
                        {
                            _playerCusors[i].Position = new Vector3(minX, _playerCusors[i].Position.Y, _playerCusors[i].Position.Z);
                        }
                        if (_playerCusors[i].Position.X >= maxX)
                        {
                            _playerCusors[i].Position = new Vector3(maxX, _playerCusors[i].Position.Y, _playerCusors[i].Position.Z);
                        }

                        // Have to correctly check for bottom bounds
                        if (_playerCusors[i].Position.Y >= -30)
                        {
                            // Y is capped at -30 at the top and at -900 at the bottom.
                            _playerCusors[i].Position = new Vector3(_playerCusors[i].Position.X, -30, _playerCusors[i].Position.Z);
                        }
                        if (_playerCusors[i].Position.Y <= -900)
                        {
                            _playerCusors[i].Position = new Vector3(_playerCusors[i].Position.X, -900, _playerCusors[i].Position.Z);
                        }

                        // can't go into the player
                        if (_playerCusors[i].Position.Y <= _shatterAvatars[i].Position.Y + 150)
                        {
                            // This check runs after the -30 cap, so the floor above the avatar
                            // takes priority. It also resets Z to DepthCursor.
                            _playerCusors[i].Position = new Vector3(_playerCusors[i].Position.X, _shatterAvatars[i].Position.Y +150, DepthCursor);
                        }
                    }
                }
            }
            else
            {
                // Single player moves the shared cursor in slot 4 from the chosen player's
                // gamepad. The chosen index picks the reverse flag and the avatar used for the
                // floor check.
                int playerInd = 4;
                int index = (int)ChosenPlayer;


                GamePadState gamePadState = InputManager.GetGamePadState(ChosenPlayer);

                // Get the movement of the right thumbstick
                float xMove = gamePadState.ThumbSticks.Right.X;
                float yMove = gamePadState.ThumbSticks.Right.Y;

                if (ReverseControls[index])
                {
                    xMove = gamePadState.ThumbSticks.Left.X;
                    yMove = gamePadState.ThumbSticks.Left.Y;
                }

                // Figure out how much movement should be added to
                // the reticule
                int xPositionMoveAmount = (int)(xMove * 1000 * (float)dt.TotalSeconds);
                int yPositionMoveAmount = (int)(yMove * 1000 * (float)dt.TotalSeconds);

                _playerCusors[playerInd].Position += new Vector3(xPositionMoveAmount, yPositionMoveAmount, 0);

                // Have to correctly check for left and right
                // bounds, both in the positive and negative
                // directions.
                float minX = -SceneRoot.Position.X - 900;
                float maxX = -SceneRoot.Position.X + 920;

                if (_playerCusors[playerInd].Position.X <= minX)
                {
                    _playerCusors[playerInd].Position = new Vector3(minX, _playerCusors[playerInd].Position.Y, _playerCusors[playerInd].Position.Z);
                }
                if (_playerCusors[playerInd].Position.X >= maxX)
                {
                    _playerCusors[playerInd].Position = new Vector3(maxX, _playerCusors[playerInd].Position.Y, _playerCusors[playerInd].Position.Z);
                }

                // Have to correctly check for bottom bounds
                if (_playerCusors[playerInd].Position.Y >= -30)
                {
                    _playerCusors[playerInd].Position = new Vector3(_playerCusors[playerInd].Position.X, -30, _playerCusors[playerInd].Position.Z);
                }
                if (_playerCusors[playerInd].Position.Y <= -900)
                {
                    _playerCusors[playerInd].Position = new Vector3(_playerCusors[playerInd].Position.X, -900, _playerCusors[playerInd].Position.Z);
                }

                // can't go into the player
                if (_playerCusors[playerInd].Position.Y <= _shatterAvatars[index].Position.Y + 150)
                {
                    // As in multiplayer, the floor above the avatar is applied last and takes
                    // priority over the -30 top cap.
                    _playerCusors[playerInd].Position = new Vector3(_playerCusors[playerInd].Position.X, _shatterAvatars[index].Position.Y + 150, DepthCursor);
                }
            }
        }

        #endregion

        #region SpawnSpeedy

        /// <summary>
        /// Spawns one fast enemy only while the wave still has enemies left to spawn, using up one
        /// of them. Nothing happens once EnemiesInWave reaches zero.
        /// </summary>
        public void SpawnSpeedy()
        {
            if (EnemiesInWave > 0)
            {
                EnemiesInWave--;
                // get a speedy from the pool
                Enemy enemy = GetEnemy(Enemy.EnemyType.Speedy);
                // Setup runs first so that the speedy values set next override whatever it sets: 2
                // ammo to drop, 1 health, 2.9 times the velocity, unit scale and a collision
                // radius of 30.
                enemy.Setup();
                enemy.AmmoToSpawn = 2;
                enemy.Health = 1;

                enemy.Velocity *= 2.9f;
                enemy.Scale = new Vector3(1, 1, 1);
                enemy.Radius = 30;

                // give him his action and add him to the scene
                enemy.RemoveFromParent();
                SceneRoot.AddChild(enemy);

                SpeedySpawn = TimeSpan.FromSeconds(TilNextEnemy / 2);
            }
        }
        #endregion

        #region UpdateTimers

        // handle the various countdown timers
        public void UpdateTimers(TimeSpan time)
        {
            // Every countdown is decremented each frame without a floor, so timers that are not
            // reset keep going further below zero.
            MagnetTimeRemaining -= time;
            RapidFireRemaining -= time;
            ReloadTimer[0] -= time;
            ReloadTimer[1] -= time;
            ReloadTimer[2] -= time;
            ReloadTimer[3] -= time;
            _glassSound -= time;
            CollectSoundTimer -= time;
            FastKillCounter -= time;
            SpeedySpawn -= time;

            NextEnemyTime -= time;

            // should we spawn a new enemy?

            if (NextEnemyTime <= TimeSpan.Zero)
            {
                // SpawnEnemy runs whenever the enemy countdown has run out.
                SpawnEnemy();
            }

            // Resets the fast-kill counts every 2 seconds, so the MassPickUp medal (15 pickups)
            // must be earned within a single 2-second window.
            if (FastKillCounter <= TimeSpan.Zero)
            {
                FastShatterCount = 0;
                FastAmmoCount = 0;
                FastKillCounter = TimeSpan.FromSeconds(2);
            }

            // NextEnemyTime is checked again after SpawnEnemy has run, so a speedy spawns in the
            // same frame only if the countdown is still at or below zero afterwards.
            if (NextEnemyTime <= TimeSpan.Zero)
            {
                SpawnSpeedy();
            }

            // While the sandal effect runs, a dust puff is emitted every 0.3 s under each visible
            // avatar attached directly to the scene root.
            if (SandalTimer > TimeSpan.Zero)
            {
                SandalTimer -= time;
                PuffTimer -= time;

                if (PuffTimer <= TimeSpan.Zero)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (_shatterAvatars[i] != null && _shatterAvatars[i].Visible && _shatterAvatars[i].Parent == SceneRoot)
                        {
                            // A puff is used only if GetPuff returns one. Otherwise this avatar
                            // gets no puff this time.
                            Glow dust = GetPuff();
                            if (dust != null)
                            {
                                // The position is shifted by half the puff's size at 0.3 scale,
                                // and the pivot is set to the same offset, so the puff grows and
                                // shrinks around its centre.
                                dust.Position = _shatterAvatars[i].Position + new Vector3(0, 0, DepthCursor) - new Vector3(dust.Width * 0.3f / 2, -dust.Height * 0.3f / 2, 0);
                                dust.Scale = new Vector3(0.3f, 0.3f, 1);
                                dust.Color = Color.White;
                                dust.Pivot = new Vector3(dust.Width * 0.3f / 2, -dust.Height * 0.3f / 2, 0);

                                dust.Visible = true;

                                // Each puff lives for 0.6 to 0.9 s, ends at a scale of 0.1 to 0.3,
                                // and rises 10 to 60 units while fading to transparent.
                                float lifetime = .6f + 0.3f * (float)Random.NextDouble();
                                float scale = 0.1f + 0.2f * (float)Random.NextDouble();

                                GameAction fadeOut = ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(lifetime));
                                GameAction scaleUp = ScaleTo.Create(new Vector3(scale, scale, 1), TimeSpan.FromSeconds(lifetime));
                                GameAction moveUp = MoveTo.Create(dust.Position + new Vector3(0, Random.Next(10, 60), 0), TimeSpan.FromSeconds(lifetime));

                                GameAction[] actions = { fadeOut, scaleUp, moveUp };
                                MultiAction multi = MultiAction.Create(actions);
                                SceneRoot.AddChild(dust);

                                dust.RunAction(multi);
                                dust.RunAction(VisibleAction.Create(false));
                            }
                        }
                    }
                    PuffTimer = TimeSpan.FromSeconds(0.3);
                }

                // This runs only in the frame the sandal timer crosses zero, because the outer
                // check needs it above zero. It restores every avatar's normal speed.
                if (SandalTimer <= TimeSpan.Zero)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        if (_shatterAvatars[i] != null)
                        {
                            _shatterAvatars[i].VelocityMultiplier = 1;
                        }
                    }
                }
            }


            // d9
            if (D9Timer > TimeSpan.Zero)
            {
                // D9Timer works as a one-shot delay: SpawnD9 runs once in the frame it crosses
                // zero, and later frames skip the block.
                D9Timer -= time;
                if (D9Timer <= TimeSpan.Zero)
                {
                    SpawnD9();
                }
            }
        }

        #endregion

        #region UpdateAmmo

        /// <summary>
        /// Pulls visible, moving ammo toward ready players while the magnet runs, collects any that
        /// come within 50 units in X and Y, and otherwise lets an active D9 draw it in.
        /// </summary>
        public void UpdateAmmo(TimeSpan dt)
        {
            // if there is a D9 on the screen, then that object will grab all of the ammo on the screen
            Enemy d9 = GetActiveD9();

            // Each ammo item is tested against every ready player in turn. Collecting it clears
            // Physics, so later players skip an item that has already been taken.
            for (int i = 0; i < _ammo.Count; i++)
            {
                for (int player = 0; player < 4; player++)
                {
                    Ammo ammo = _ammo[i];

                    // make sure the player exists in multi player
                    if (_shatterAvatars[player] != null)
                    {
                        if (_multiStates[player] == MultiPlayerState.Ready)
                        {
                            Vector3 playerPosition = _shatterAvatars[player].Position;

                            // is the ammo spawned, and moving?
                            if (ammo.Visible && ammo.Physics)
                            {
                                // is it close to the player?
                                Vector3 ammoPosition = ammo.Position;

                                // The magnet moves the ammo a dt-sized fraction of the remaining
                                // gap each frame. At 1/60 s, ammo 600 units away moves 10 units.
                                if (MagnetTimeRemaining > TimeSpan.Zero)
                                {
                                    ammo.Position += (playerPosition - ammo.Position) * (float)dt.TotalSeconds;
                                }
                                ammoPosition = ammo.Position;

                                // Only X and Y are used in the distance, so depth differences do
                                // not stop a pickup.
                                double distCollect = Math.Sqrt(Math.Pow(playerPosition.Y - ammoPosition.Y, 2)
                                    + Math.Pow(playerPosition.X - ammoPosition.X, 2));

                                if (distCollect <= 50)
                                {
                                    // collect it
                                    if(CollectSoundTimer <= TimeSpan.Zero)
                                    {
                                        CollectSoundTimer = TimeSpan.FromSeconds(0.1);

                                        Cue pickupSound = XnaGame.XnaGame.GameSoundBank.GetCue("pickup_1");
                                        pickupSound.Play();
                                    }

                                    PlayerHud hud = _playerHUDs[player];
                                    // The item flies to the HUD bar edge and fades over 0.25 s,
                                    // then the visibility and kill actions are issued.
                                    ammo.LifeTime = TimeSpan.FromSeconds(0.35);
                                    ammo.KillAllActions();
                                    ammo.Color = Color.White;

                                    GameAction move = MoveTo.Create(
                                        new Vector3(hud.BarEdge, hud.Position.Y - 50, ammo.Position.Z),
                                        TimeSpan.FromSeconds(0.25f));
                                    GameAction colorTo = ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.25));

                                    GameAction[] actions = { move, colorTo };
                                    MultiAction multi = MultiAction.Create(actions);

                                    ammo.RunAction(multi);
                                    ammo.RunAction(VisibleAction.Create(false));
                                    ammo.RunAction(KillAction.Create());
                                    ammo.Physics = false;

                                    IncreaseScore(75);
                                    AmmoCollected++;
                                    FastAmmoCount++;

                                    if (AmmoCollected == 20)
                                    {
                                        EarnMedal(Medal.MedalType.Regeneration);
                                    }

                                    // restore some health
                                    if (!IsMultiplayerGame)
                                    {
                                        // Single player always refills health slot 4, whichever
                                        // avatar slot collected the ammo. Health goes up by 5 and
                                        // is capped at the total. For example, 48/50 goes to 53,
                                        // is capped to 50 and earns HealthRefilled, while 50/50 is
                                        // capped without a medal.
                                        bool wasBelow = CurrentHealth[4] < TotalHealth[4];
                                        CurrentHealth[4] += 5;
                                        if (CurrentHealth[4] > TotalHealth[4])
                                        {
                                            CurrentHealth[4] = TotalHealth[4];
                                            if (wasBelow)
                                            {
                                                EarnMedal(Medal.MedalType.HealthRefilled);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        bool wasBelow = CurrentHealth[player] < TotalHealth[player];
                                        CurrentHealth[player] += 5;
                                        if (CurrentHealth[player] > TotalHealth[player])
                                        {
                                            CurrentHealth[player] = TotalHealth[player];
                                            if (wasBelow)
                                            {
                                                EarnMedal(Medal.MedalType.HealthRefilled);
                                            }
                                        }
                                    }

                                    // These checks use equality, so each medal is earned only in
                                    // the pickup that hits the count exactly.
                                    if (FastAmmoCount == 15)
                                    {
                                        EarnMedal(Medal.MedalType.MassPickUp);
                                    }

                                    // The first multiple of AmmoToCollect reached wins, so at most
                                    // one of these three medals is earned per pickup.
                                    if (AmmoCollected == AmmoToCollect)
                                    {
                                        EarnMedal(Medal.MedalType.WaveComplete);
                                    }
                                    else if (AmmoCollected == 2 * AmmoToCollect)
                                    {
                                        EarnMedal(Medal.MedalType.WaveMastered);
                                    }
                                    else if (AmmoCollected == 3 * AmmoToCollect)
                                    {
                                        EarnMedal(Medal.MedalType.WaveMastered2);
                                    }
                                }
                                else if (d9 != null)
                                {
                                    double distD9 = Math.Sqrt(Math.Pow(d9.Position.Y - ammoPosition.Y, 2)
                                        + Math.Pow(d9.Position.X - ammoPosition.X, 2));

                                    // Within 1500 units the ammo moves 70% of the dt-sized
                                    // fraction of the gap toward the D9. Within 180 units it is
                                    // hidden, so later passes skip it.
                                    if (distD9 <= 1500)
                                    {
                                        ammo.Position += (d9.Position - ammo.Position) * (float)dt.TotalSeconds * 0.70f;

                                        if (distD9 <= 180)
                                        {
                                            ammo.Visible = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region UpdatePowerUps

        /// <summary>
        /// For each ready player, checks the four power-up lists in the same way. A visible
        /// power-up within 50 units in X and Y is hidden, the pickup sound plays without
        /// throttling, its effect is applied and 500 points are added.
        /// </summary>
        public void UpdatePowerUps(TimeSpan dt)
        {
            for (int player = 0; player < 4; player++)
            {
                // make sure the player exists and is ready
                if (_shatterAvatars[player] != null && _multiStates[player] == MultiPlayerState.Ready)
                {
                    Vector3 playerPosition = _shatterAvatars[player].Position;

                    for (int i = 0; i < _firePower.Count; i++)
                    {
                        PowerUp power = _firePower[i];
                        if (power.Visible)
                        {
                            // if its close
                            Vector3 powerPosition = power.Position;
                            double distCollect = Math.Sqrt(Math.Pow(playerPosition.Y - powerPosition.Y, 2)
                                + Math.Pow(playerPosition.X - powerPosition.X, 2));

                            if (distCollect <= 50)
                            {
                                // collect it
                                Cue pickupSound = XnaGame.XnaGame.GameSoundBank.GetCue("pickup_1");
                                pickupSound.Play();

                                // Hiding the power-up is what stops a later player or frame from
                                // collecting it again.
                                power.Visible = false;
                                FirePower();
                                IncreaseScore(500);
                            }
                        }
                    }

                    for (int i = 0; i < _lightningPower.Count; i++)
                    {
                        PowerUp power = _lightningPower[i];
                        if (power.Visible)
                        {
                            // if its close
                            Vector3 powerPosition = power.Position;
                            double distCollect = Math.Sqrt(Math.Pow(playerPosition.Y - powerPosition.Y, 2)
                                + Math.Pow(playerPosition.X - powerPosition.X, 2));

                            if (distCollect <= 50)
                            {
                                // collect it
                                Cue pickupSound = XnaGame.XnaGame.GameSoundBank.GetCue("pickup_1");
                                pickupSound.Play();

                                // Hidden before LightningPower runs, so this power-up cannot be
                                // collected a second time.
                                power.Visible = false;
                                LightningPower();
                                IncreaseScore(500);
                            }
                        }
                    }

                    for (int i = 0; i < _sandalPower.Count; i++)
                    {
                        PowerUp power = _sandalPower[i];
                        if (power.Visible)
                        {
                            // if its close
                            Vector3 powerPosition = power.Position;
                            double distCollect = Math.Sqrt(Math.Pow(playerPosition.Y - powerPosition.Y, 2)
                                + Math.Pow(playerPosition.X - powerPosition.X, 2));

                            if (distCollect <= 50)
                            {
                                // collect it
                                Cue pickupSound = XnaGame.XnaGame.GameSoundBank.GetCue("pickup_1");
                                pickupSound.Play();

                                // Hidden before SandalPower runs, so this power-up cannot be
                                // collected a second time.
                                power.Visible = false;
                                SandalPower();
                                IncreaseScore(500);
                            }
                        }
                    }

                    for (int i = 0; i < _magnetPower.Count; i++)
                    {
                        PowerUp power = _magnetPower[i];
                        if (power.Visible)
                        {
                            // if its close
                            Vector3 powerPosition = power.Position;
                            double distCollect = Math.Sqrt(Math.Pow(playerPosition.Y - powerPosition.Y, 2)
                                + Math.Pow(playerPosition.X - powerPosition.X, 2));

                            if (distCollect <= 50)
                            {
                                // collect it
                                Cue pickupSound = XnaGame.XnaGame.GameSoundBank.GetCue("pickup_1");
                                pickupSound.Play();

                                // Hidden before MagnetPower runs, so this power-up cannot be
                                // collected a second time.
                                power.Visible = false;
                                MagnetPower();
                                IncreaseScore(500);
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
