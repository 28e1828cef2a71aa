/*
 * Routes gamepad input through the current PlayState to the dialogs and game actions, and runs the
 * pooled spawning of enemies, power-ups and ammo plus horizontal scrolling of SceneRoot. Pooled
 * objects are never created here: a spawn method takes a free item from a list, resets its fields
 * and adds it under SceneRoot. Per-player arrays such as _shatterAvatars, _multiStates and
 * ReverseControls are indexed by PlayerIndex, while CurrentHealth, TotalHealth and TimesHit are
 * also touched at slot 4, which IsAllPlayersDead reads for the single-player game. SpawnEnemy
 * draws types from EnemyGrabBag and calls LevelComplete once the wave is used up and the field is
 * clear; NextWave resets the per-wave counters and refills the bag.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using XnaGame;
using XnaGame.Renderables;
using XnaGame.Actions;

using ShatterGame.Dialogs;


namespace ShatterGame
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class ShatterGame : XnaGame.XnaGame
    {
        #region Methods

        /// <summary>
        /// Adds nothing to the base handler; only button pushes are dispatched by state.
        /// </summary>
        public override void ButtonReleased(PlayerIndex player, Buttons b)
        {
            base.ButtonReleased(player, b);
        }

        protected override void PlayerSignedOut(object sender, SignedOutEventArgs args)
        {
            // The game returns to the menu before the base handler sees the sign-out.
            SetUpForMenu();
            base.PlayerSignedOut(sender, args);
        }

        /**
         * Event Handler for button pushes on the gamepad
         */
        public override void ButtonPushed(PlayerIndex player, Buttons b)
        {
            // Y opens the purchase screen in trial mode from every state except Tutorial. The
            // return skips base.ButtonPushed for this press.
            if (b == Buttons.Y && (GameState != PlayState.Tutorial) && IsTrialMode)
            {
                ShowPurchaseScreen(player);
                return;
            }
            else
            {
                // Pads other than ChosenPlayer are ignored except in MultiOptions, AttractMode and
                // PlayGame, where any pad may act. This early return also skips base.ButtonPushed.
                if (player != ChosenPlayer && GameState != PlayState.MultiOptions && GameState != PlayState.AttractMode && GameState != PlayState.PlayGame)
                {
                    return;
                }

                // Pause is checked before GameState, so while paused every button goes to the
                // PausedDialog only.
                if (GamePaused)
                {
                    // The dialog maps the button to a Selection; any selection other than Resume
                    // or QuitToMenu leaves the game paused.
                    PausedDialog.Selection sel = ((PausedDialog)GameObjects["PausedDialog"]).ButtonPushed(b);
                    if (sel == PausedDialog.Selection.Resume)
                    {
                        GameWasUnPaused();
                    }
                    else if (sel == PausedDialog.Selection.QuitToMenu)
                    {
                        // Quitting does not go through GameWasUnPaused, so sound is resumed here
                        // before the menu is built.
                        ResumeAllSound();
                        SetUpForMenu();
                    }
                }
                else if (GameState == PlayState.HighScores)
                {
                    Dialogs.HighScoresDialog.Selection sel = ((Dialogs.HighScoresDialog)GameObjects["HighScores"]).ButtonPushed(b);
                    if (sel == Dialogs.HighScoresDialog.Selection.Close)
                    {
                        SetUpForMenu();
                    }
                }
                else if (GameState == PlayState.GameOver)
                {
                    // Only QuitToMenu and SaveScore change anything; other selections keep the
                    // game-over dialog up.
                    GameOverDialog.Selection sel = ((GameOverDialog)GameObjects["GameOver"]).ButtonPushed(b);
                    if (sel == GameOverDialog.Selection.QuitToMenu)
                    {
                        SetUpForMenu();
                    }
                    else if (sel == GameOverDialog.Selection.SaveScore)
                    {
                        // A valid memory unit is needed before scores can be shown; without one
                        // the press only asks for a device, and the player must choose Save again.
                        if (!XnaGame.XnaGame.StorageManager.MemoryUnitValid)
                        {
                            XnaGame.XnaGame.StorageManager.RequestMemoryUnit();
                        }
                        else
                        {
                            DisplayHighScores();
                        }
                    }
                }

                else if (GameState == PlayState.AttractMode)
                {
                    // In attract mode only Start is handled, and the pad that presses it becomes
                    // ChosenPlayer.
                    if (b == Buttons.Start)
                    {
                        // The full version hides both buy prompts on the way to the menu.
                        if (!IsTrialMode)
                        {
                            BuyLabel.Visible = false;
                            MenuDialog Menu = (MenuDialog)GameObjects["MainMenu"];
                            Menu.BuyButton.Visible = false;
                        }

                        // SignedInGamers is indexed by pad and gives null when no profile is
                        // signed in on it.
                        SignedInGamer g = Gamer.SignedInGamers[player];
                        // ChosenPlayer is set before the sign-in check so the pad is remembered
                        // even when the sign-in guide has to be shown.
                        ChosenPlayer = player;
                        if (g != null)
                        {
                            ChosenPlayer = g.PlayerIndex;
                            SetUpForMenu();
                        }
                        else
                        {
                            try
                            {
                                // One sign-in pane, online profiles only. Any exception, such as
                                // the guide already being open, is ignored; the player can press
                                // Start again.
                                Guide.ShowSignIn(1, true);
                            }
                            catch { }
                        }
                    }
                }
                else if (GameState == PlayState.PlayGame)
                {
                    // DPadDown flips the reversed-controls flag of the pad that pressed it, so
                    // each player keeps a separate setting.
                    if (b == Buttons.DPadDown)
                    {
                        ReverseControls[(int)player] = !ReverseControls[(int)player];
                    }

                    if (b == Buttons.RightTrigger)
                    {
                        // The shot comes from the pad that pressed the trigger, which in
                        // multiplayer can be any pad.
                        FireShotGun(player);
                    }
                    else if (b == Buttons.Start)
                    {
                        // GamePaused was already handled above, so in this branch Start pauses the
                        // game.
                        if (!GamePaused)
                        {
                            GameWasPaused();
                        }
                        else
                        {
                            GameWasUnPaused();
                        }
                    }
                }
                else if (GameState == PlayState.UpSell)
                {
                    // Back tears down the main menu and stops the actions on both dialogs before
                    // SetUpForMenu rebuilds it, so no pop animation still in flight acts on them
                    // afterwards.
                    UpsellDialog.Selection sel = ((UpsellDialog)GameObjects["Upsell"]).ButtonPushed(b);
                    if (sel == UpsellDialog.Selection.Back)
                    {
                        GameObjects["MainMenu"].RemoveFromParent();
                        GameObjects["MainMenu"].KillAllActions();
                        GameObjects["Upsell"].KillAllActions();
                        SetUpForMenu();
                    }
                }
                else if (GameState == PlayState.Instructions)
                {
                    // Back from the instructions hides them and pops the existing menu back in,
                    // going to AttractModeMenu without a full SetUpForMenu.
                    InstructionsDialog.Selection sel = ((InstructionsDialog)GameObjects["Instructions"]).ButtonPushed(b);
                    if (sel == InstructionsDialog.Selection.Back)
                    {
                        GameObjects["Instructions"].Visible = false;
                        ((MenuDialog)GameObjects["MainMenu"]).PopIn(SceneRoot);
                        GameState = PlayState.AttractModeMenu;
                    }
                }
                else if (GameState == PlayState.MultiOptions)
                {
                    // Lobby rules per pad: Start in Default creates an avatar (or asks for
                    // sign-in); A in Joined arms the pad as Ready; B in Ready drops back to
                    // Joined; B in Joined leaves for the menu.
                    if (b == Buttons.Start)
                    {
                        if (_multiStates[(int)player] == MultiPlayerState.Default)
                        {
                            SignedInGamer g = Gamer.SignedInGamers[player];
                            if (g != null)
                            {
                                CreateAvatar(player);
                            }
                            else
                            {
                                try
                                {
                                    // Unlike the attract-mode sign-in, local (offline) profiles
                                    // are accepted here.
                                    Guide.ShowSignIn(1, false);
                                }
                                catch { }
                            }
                        }
                    }
                    else if (b == Buttons.B)
                    {
                        if (_shatterAvatars[(int)player] != null)
                        {
                            // Presses are ignored while the avatar is playing any action other
                            // than Idle.
                            if (_shatterAvatars[(int)player].CurrentAction == ShatterAvatar.AvatarState.Idle)
                            {
                                SignedInGamer g = Gamer.SignedInGamers[player];
                                // A pad that is Ready and signed in is cancelled back to Joined. A
                                // Ready pad whose profile has signed out falls to the Joined
                                // check, fails it, and nothing happens.
                                if (g != null && _multiStates[(int)player] == MultiPlayerState.Ready)
                                {
                                    _multiStates[(int)player] = MultiPlayerState.Joined;
                                    _multiReady[(int)player].Visible = true;
                                    _multiCancel[(int)player].Visible = false;
                                    // Killing the glow's actions also drops the StartMultiGame
                                    // callback queued when the pad readied, so cancelling within
                                    // the 0.25 s fade-in keeps that pad from starting the game.
                                    _multiGlow[(int)player].KillAllActions();
                                    _multiGlow[(int)player].Visible = true;
                                    _multiGlow[(int)player].Color = Color.White;
                                    // The glow fades from white to transparent over 0.25 s, and
                                    // then VisibleAction hides it, which lets the A branch arm it
                                    // again.
                                    _multiGlow[(int)player].RunAction(XnaGame.Actions.ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.25)));
                                    _multiGlow[(int)player].RunAction(XnaGame.Actions.VisibleAction.Create(false));
                                }
                                else if (_multiStates[(int)player] == MultiPlayerState.Joined)
                                {
                                    GameState = PlayState.AttractModeMenu;
                                    SetUpForMenu();
                                }
                            }
                        }
                    }
                    else if (b == Buttons.A)
                    {
                        if (_shatterAvatars[(int)player] != null)
                        {
                            // Readying needs an idle avatar, a Joined pad and a signed-in profile.
                            if (_shatterAvatars[(int)player].CurrentAction == ShatterAvatar.AvatarState.Idle && _multiStates[(int)player] == MultiPlayerState.Joined)
                            {
                                SignedInGamer g = Gamer.SignedInGamers[player];
                                if (g != null)
                                {
                                    // A glow that is still visible is mid-fade, so this test stops
                                    // a second A press from arming the pad twice.
                                    if (!_multiGlow[(int)player].Visible)
                                    {
                                        _multiGlow[(int)player].Visible = true;
                                        _multiGlow[(int)player].Color = Color.TransparentWhite;
                                        _multiGlow[(int)player].RunAction(XnaGame.Actions.ColorTo.Create(Color.White, TimeSpan.FromSeconds(0.25)));
                                        // StartMultiGame is run on this glow after its 0.25 s
                                        // fade-in. Every pad that readies queues its own call.
                                        _multiGlow[(int)player].RunAction(XnaGame.Actions.CallBackAction.Create(StartMultiGame));
                                        _multiStates[(int)player] = MultiPlayerState.Ready;
                                        _multiCancel[(int)player].Visible = true;
                                        _multiReady[(int)player].Visible = false;
                                        // The select cue is played once per pad that readies.
                                        Cue Select = XnaGame.XnaGame.GameSoundBank.GetCue("select");
                                        Select.Play();
                                    }
                                }
                            }
                        }
                    }
                }
                else if (GameState == PlayState.AttractModeMenu)
                {
                    if (b == Buttons.B)
                    {
                        // B goes back to the press-start screen only while the menu is Enabled.
                        if (((MenuDialog)GameObjects["MainMenu"]).Enabled)
                        {
                            SetUpForPressStart();
                            RemoveAvatars();
                        }
                    }
                    else if (b == Buttons.Y)
                    {
                        if (IsTrialMode)
                        {
                            // Y in the menu opens the purchase screen for ChosenPlayer, whichever
                            // pad pressed it, but only in trial mode.
                            ShowPurchaseScreen(ChosenPlayer);
                        }
                    }
                    else if (((MenuDialog)GameObjects["MainMenu"]).Enabled)
                    {
                        MenuDialog.Selection sel = ((MenuDialog)GameObjects["MainMenu"]).ButtonPushed(b);
                        if (sel == MenuDialog.Selection.Exit)
                        {
                            Exit();
                        }
                        else if (sel == MenuDialog.Selection.LocalGame)
                        {
                            // In trial mode the local multiplayer choice swaps the menu for the
                            // upsell dialog instead of opening the lobby.
                            if (IsTrialMode)
                            {
                                ((MenuDialog)GameObjects["MainMenu"]).PopOut();
                                ((UpsellDialog)GameObjects["Upsell"]).PopIn(SceneRoot);
                                GameObjects["Upsell"].Visible = true;
                                GameState = PlayState.UpSell;
                            }
                            else
                            {
                                SetupForMulti();
                            }
                        }
                        else if (sel == MenuDialog.Selection.HighScores)
                        {
                            // Like SaveScore on game over, high scores need a valid memory unit;
                            // without one this press only requests a device.
                            if (!XnaGame.XnaGame.StorageManager.MemoryUnitValid)
                            {
                                XnaGame.XnaGame.StorageManager.RequestMemoryUnit();
                            }
                            else
                            {
                                DisplayHighScores();
                            }
                        }
                        else if (sel == MenuDialog.Selection.Instructions)
                        {
                            ((MenuDialog)GameObjects["MainMenu"]).PopOut();
                            ((InstructionsDialog)GameObjects["Instructions"]).PopIn(SceneRoot);
                            GameObjects["Instructions"].Visible = true;
                            GameState = PlayState.Instructions;
                        }
                        else if (sel == MenuDialog.Selection.SinglePlayer)
                        {
                            StartSinglePlayer();
                        }
                    }
                }
            }

            // Reached by every press except the two early returns above, so the base class sees it
            // after the state handling.
            base.ButtonPushed(player, b);
        }

        /// <summary>
        /// Find the first free power up of a type
        /// </summary>
        /// <param name="powerUps">list of that type</param>
        /// <returns>the first free power up</returns>
        public PowerUp FindUsable(List<PowerUp> powerUps)
        {
            // Returns the first hidden item in list order, so lower indices are reused first; null
            // means every item of that type is in use.
            for (int i = 0; i < powerUps.Count; i++)
            {
                if (!powerUps[i].Visible)
                {
                    return powerUps[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Keeps an avatar inside the level and, in multiplayer, near the others, and then scrolls
        /// the scene. It does nothing outside PlayGame.
        /// </summary>
        public void CapAvatarPosition(ShatterAvatar av)
        {
            if (GameState != PlayState.PlayGame)
                return;

            if (!IsMultiplayerGame)
            {
                // The single-player level spans X from 20 to 3700, and the camera follows this
                // avatar.
                if (av.Position.X <= 20)
                {
                    av.Position = new Vector3(20, av.Position.Y, av.Position.Z);
                }

                if (av.Position.X > 3700)
                {
                    av.Position = new Vector3(3700, av.Position.Y, av.Position.Z);
                }

                SetWorldPosition(av.Position.X);
            }
            else
            {
                ShatterAvatar left = null;
                ShatterAvatar right = null;

                // Finds the leftmost and rightmost Ready avatars, av included if it is Ready. At
                // least one Ready avatar is needed, since left and right start null.
                for (int i = 0; i < 4; i++)
                {
                    if (_shatterAvatars[i] != null && _multiStates[i] == MultiPlayerState.Ready)
                    {
                        if (left == null)
                        {
                            left = _shatterAvatars[i];
                        }
                        else if (_shatterAvatars[i].Position.X < left.Position.X)
                        {
                            left = _shatterAvatars[i];
                        }

                        if (right == null)
                        {
                            right = _shatterAvatars[i];
                        }
                        else if (_shatterAvatars[i].Position.X > right.Position.X)
                        {
                            right = _shatterAvatars[i];
                        }
                    }
                }

                if (av.Position.X <= 20)
                {
                    av.Position = new Vector3(20, av.Position.Y, av.Position.Z);
                }

                if (av.Position.X > 3700)
                {
                    av.Position = new Vector3(3700, av.Position.Y, av.Position.Z);
                }

                // The 1800 limits are applied after the world bounds, so they decide the final X.
                // Example: left at 100 and av moved to 2000 puts av at 1900; right at 3700 and av
                // at 100 puts av at 1900.
                if (av.Position.X > left.Position.X + 1800)
                {
                    av.Position = new Vector3(left.Position.X + 1800, av.Position.Y, av.Position.Z);
                }
                if (av.Position.X < right.Position.X - 1800)
                {
                    av.Position = new Vector3(right.Position.X - 1800, av.Position.Y, av.Position.Z);
                }

                // In multiplayer SetWorldPosition ignores its argument and averages the Ready
                // avatars, so 0 is passed.
                SetWorldPosition(0);
            }
        }

        /// <summary>
        /// Scrolls SceneRoot left so the followed X stays on screen. Below X 1000 nothing is
        /// changed, so the scene keeps its last offset.
        /// </summary>
        public void SetWorldPosition(float x)
        {
            if (IsMultiplayerGame)
            {
                float average = 0;
                int count = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (_shatterAvatars[i] != null && _multiStates[i] == MultiPlayerState.Ready)
                    {
                        average += _shatterAvatars[i].Position.X;
                        count++;
                    }
                }

                // With no Ready avatars this is 0f/0, which gives NaN; NaN > 1000 is false, so the
                // scene is left untouched rather than an exception being thrown.
                average /= count;

                if (average > 1000)
                {
                    x = average;

                    // Offset is -x + 40. Example: an average of 2000 gives -1960.
                    SceneRoot.Position = new Vector3(-x + 1000 - 960, SceneRoot.Position.Y, SceneRoot.Position.Z);

                    // The offset stops at -2800, which is reached when the followed X is 2840 or
                    // more, so the scene never scrolls past its right end.
                    if (SceneRoot.Position.X < -2800)
                    {
                        SceneRoot.Position = new Vector3(-2800, SceneRoot.Position.Y, SceneRoot.Position.Z);
                    }
                }
            }
            else if (x > 1000)
            {
                // Same formula for one player. Example: x = 1500 gives -1460; x = 3700 would give
                // -3660 and is clamped to -2800.
                SceneRoot.Position = new Vector3(-x + 1000 - 960, SceneRoot.Position.Y, SceneRoot.Position.Z);

                if (SceneRoot.Position.X < -2800)
                {
                    SceneRoot.Position = new Vector3(-2800, SceneRoot.Position.Y, SceneRoot.Position.Z);
                }
            }
        }

        /// <summary>
        /// Seaches through the enemies to find one that isn't showing that is the correct type
        /// </summary>
        /// <param name="type">type to look for</param>
        /// <returns></returns>
        public Enemy GetEnemy(Enemy.EnemyType type)
        {
            // Free means hidden here; the parent is not checked. Returns null when every enemy of
            // that type is visible.
            for (int i = 0; i < _enemies.Count; i++)
            {
                if (!_enemies[i].Visible && _enemies[i].Type == type)
                {
                    return _enemies[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Randomly pick an enemy to spawn based on the spawn rate, position it off screen, set it's velocity and activate it's update cycle
        /// </summary>
        public void SpawnEnemy()
        {
            // The timer is reset on every call, even when the wave has no enemies left, so the
            // completion check below keeps running on that timer.
            NextEnemyTime = TimeSpan.FromSeconds(TilNextEnemy);

            // The player is read from ChosenPlayer's avatar, which must exist.
            Vector3 p = _shatterAvatars[(int)ChosenPlayer].Position;

            if (EnemiesInWave > 0)
            {
                // The wave count drops even if no free enemy of the drawn type is found below, so
                // that spawn is simply lost.
                EnemiesInWave--;

                int bagIndex = XnaGame.XnaGame.Random.Next(0, EnemyGrabBag.Count - 1);
                int enemynum = EnemyGrabBag[bagIndex];

                // The drawn entry is removed so the bag drains, and it is refilled as soon as it
                // is empty.
                EnemyGrabBag.RemoveAt(bagIndex);
                if (EnemyGrabBag.Count == 0)
                {
                    FillGrabBag();
                }

                Enemy e = null;

                // Bag values 0 to 6 map to the seven regular types; any other value leaves e null
                // and nothing spawns.
                if (enemynum == 0)
                {
                    e = GetEnemy(Enemy.EnemyType.Orange);
                }
                else if (enemynum == 1)
                {
                    e = GetEnemy(Enemy.EnemyType.Green);
                }
                else if (enemynum == 2)
                {
                    e = GetEnemy(Enemy.EnemyType.Blue);
                }
                else if (enemynum == 3)
                {
                    e = GetEnemy(Enemy.EnemyType.Red);
                }
                else if (enemynum == 4)
                {
                    e = GetEnemy(Enemy.EnemyType.Pink);
                }
                else if (enemynum == 5)
                {
                    e = GetEnemy(Enemy.EnemyType.Stealth);
                }
                else if (enemynum == 6)
                {
                    e = GetEnemy(Enemy.EnemyType.Speedy);
                }

                if (e != null)
                {
                    // Setup runs first, and the fields set after it override whatever it assigned.
                    // Defaults are EnemyHealth, 3 ammo and radius 50.
                    e.Setup();
                    e.Health = EnemyHealth;
                    e.AmmoToSpawn = 3;
                    e.Radius = 50;

                    if (e.Type == Enemy.EnemyType.Stealth)
                    {
                        // Stealth enemies take 25 health and drop 9 ammo.
                        e.Health = 25;
                        e.AmmoToSpawn = 9;
                    }
                    else if (e.Type == Enemy.EnemyType.Orange)
                    {
                        // Orange enemies start up to 500 to either side of the player and 1000
                        // above, falling at a speed of 100 to 400.
                        e.Position = p + new Vector3(XnaGame.XnaGame.Random.Next(-500, 500), 1000, 0);
                        e.Health = 5;
                        e.Velocity = new Vector3(0, XnaGame.XnaGame.Random.Next(-400, -100), 0);
                    }
                    else if (e.Type == Enemy.EnemyType.Speedy)
                    {
                        e.Health = 1;
                        // Speedy enemies keep the direction Setup gave them at 2.9 times the
                        // speed, with 1 health and a smaller radius of 30.
                        e.Velocity *= 2.9f;
                        e.Scale = new Vector3(1, 1, 1);
                        e.Radius = 30;
                    }

                    // In multiplayer this scale replaces every other one, the Speedy scale
                    // included.
                    if (IsMultiplayerGame)
                        e.Scale = new Vector3(0.38f, 0.38f, 1);

                    // Detaching first means an enemy that is still parented is not added to
                    // SceneRoot twice.
                    e.RemoveFromParent();
                    SceneRoot.AddChild(e);
                }
            }

            // The level ends only when the wave is spent, no ammo or enemies are active, and
            // enough ammo has been collected.
            if (EnemiesInWave <= 0 && ActiveAmmo() == 0 && ActiveEnemies() == 0 && AmmoCollected >= AmmoToCollect)
            {
                LevelComplete();
            }
        }

        /// <summary>
        /// One player's health sits in slot 4. In multiplayer every Ready player must be at 0 or
        /// below, and with no Ready players the answer is true.
        /// </summary>
        public bool IsAllPlayersDead()
        {
            if (!IsMultiplayerGame)
            {
                if (CurrentHealth[4] <= 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                bool dead = true;
                for (int i = 0; i < 4; i++)
                {
                    if (_shatterAvatars[i] != null && _multiStates[i] == MultiPlayerState.Ready)
                    {
                        if (CurrentHealth[i] > 0)
                        {
                            dead = false;
                        }
                    }
                }

                return dead;
            }
        }

        /// <summary>
        /// Find a powerup of a random type and set it going with a random velocity and position, as well as starting the update cycle
        /// </summary>
        /// <param name="position"></param>
        public void SpawnPowerUp(Vector3 position)
        {
            // Next's upper bound is exclusive, so r is 0 to 3, one value for each of the four
            // power-up pools.
            int r = XnaGame.XnaGame.Random.Next(0, 4);
            PowerUp p = null;
            if (r == 0)
            {
                p = FindUsable(_firePower);
            }
            else if (r == 1)
            {
                p = FindUsable(_lightningPower);
            }
            else if (r == 2)
            {
                p = FindUsable(_magnetPower);
            }
            else if (r == 3)
            {
                p = FindUsable(_sandalPower);
            }

            // If the drawn pool has no free item, nothing spawns; no other pool is tried.
            if (p != null)
            {
                if (!p.Visible)
                {
                    p.Position = position;
                    p.Scale = new Vector3(0.55f, 0.55f, 1);

                    // Drift is up to 200 to either side, with 200 to 349 on Y, the same ranges
                    // SpawnAmmo uses.
                    p.Velocity = new Vector3(
                        XnaGame.XnaGame.Random.Next(-200, 200),
                        XnaGame.XnaGame.Random.Next(200, 350),
                        0);

                    // Next(6, 9) gives a lifetime of 6, 7 or 8 seconds.
                    p.LifeTime = TimeSpan.FromSeconds(XnaGame.XnaGame.Random.Next(6, 9));

                    p.Visible = true;
                    p.Color = Color.White;
                    // Old actions are stopped and the power-up is detached before it is re-added,
                    // so no fade or removal from its last life carries over.
                    p.KillAllActions();
                    p.RemoveFromParent();
                    SceneRoot.AddChild(p);
                }
            }
        }

        /// <summary>
        /// spawn the D9 boss.  Find it in the list and set it to go with a screen shake
        /// </summary>
        public void SpawnD9()
        {
            // D9 counts as one enemy of the wave and is skipped once the wave is spent. A hidden
            // D9 must exist in the pool, as GetEnemy's result is used without a null check.
            if (EnemiesInWave > 0)
            {
                EnemiesInWave--;

                Enemy e = GetEnemy(Enemy.EnemyType.D9);
                e.Setup();
                // D9 moves at a quarter of the speed Setup gives it, has 100 health, drops 25 ammo
                // and is drawn at three times size.
                e.Velocity /= 4.0f;
                e.Health = 100;
                e.AmmoToSpawn = 25;
                e.Scale = new Vector3(3, 3, 1);

                SceneRoot.AddChild(e);

                Cue D9 = XnaGame.XnaGame.GameSoundBank.GetCue("D9");
                D9.Play();

                // Screen shake: every target is computed from the position SceneRoot has now, each
                // move lasts 0.1 s, and the last one returns the scene to where it started.
                SceneRoot.RunAction(XnaGame.Actions.MoveTo.Create(SceneRoot.Position + new Vector3(10, 10, 0), TimeSpan.FromSeconds(0.1f)));
                SceneRoot.RunAction(XnaGame.Actions.MoveTo.Create(SceneRoot.Position + new Vector3(-10, -10, 0), TimeSpan.FromSeconds(0.1f)));

                SceneRoot.RunAction(XnaGame.Actions.MoveTo.Create(SceneRoot.Position + new Vector3(10, 10, 0), TimeSpan.FromSeconds(0.1f)));
                SceneRoot.RunAction(XnaGame.Actions.MoveTo.Create(SceneRoot.Position + new Vector3(-10, -10, 0), TimeSpan.FromSeconds(0.1f)));

                SceneRoot.RunAction(XnaGame.Actions.MoveTo.Create(SceneRoot.Position + new Vector3(10, 10, 0), TimeSpan.FromSeconds(0.1f)));
                SceneRoot.RunAction(XnaGame.Actions.MoveTo.Create(SceneRoot.Position + new Vector3(-10, -10, 0), TimeSpan.FromSeconds(0.1f)));

                SceneRoot.RunAction(XnaGame.Actions.MoveTo.Create(SceneRoot.Position, TimeSpan.FromSeconds(0.1f)));

                // From wave 15 on, D9Timer is set to 30 seconds on each D9 spawn.
                if (WaveNumber >= 15)
                {
                    D9Timer = TimeSpan.FromSeconds(30);
                }               

                Vector3 p = _shatterAvatars[(int)ChosenPlayer].Position;
                // Loose ammo that is visible and moving under physics gets an upward kick of 200
                // to 599 and a sideways push of up to 200 toward the chosen player's X.
                for (int i = 0; i < _ammo.Count; i++)
                {
                    Ammo a = _ammo[i];
                    if (a.Visible && a.Physics)
                    {
                        if (a.Position.X < p.X)
                        {
                            a.Velocity += new Vector3(XnaGame.XnaGame.Random.Next(0, 200), XnaGame.XnaGame.Random.Next(200, 600), 0);
                        }
                        else
                        {
                            a.Velocity += new Vector3(XnaGame.XnaGame.Random.Next(-200, 0), XnaGame.XnaGame.Random.Next(200, 600), 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Spawns the stealth boss.  
        /// </summary>
        public void SpawnStealth()
        {
            // Unlike SpawnD9, this does not check or reduce EnemiesInWave. A hidden Stealth enemy
            // must exist, as the result is not null-checked.
            Enemy s = GetEnemy(Enemy.EnemyType.Stealth);
            s.Setup();
            // As the boss, Stealth keeps 25 health but drops 25 ammo, compared with 9 for a
            // Stealth drawn from the grab bag.
            s.Health = 25;
            s.AmmoToSpawn = 25;
            SceneRoot.AddChild(s);
        }

        /// <summary>
        /// As enemies die they turn themselves hostile and call this method.  It creates ammo for the dead enemies.
        /// </summary>
        /// <param name="e">The enemy that died</param>
        public void SpawnAmmo(Enemy e)
        {
            Vector3 p = e.Position;
            int ammospawned = 0;
            // Free ammo here is any item with no parent. The loop stops after AmmoToSpawn items or
            // at the end of the pool, so a short pool yields fewer pieces.
            for (int i = 0; ammospawned < e.AmmoToSpawn && i < _ammo.Count; i++)
            {
                Ammo a = _ammo[i];
                if (a.Parent == null)
                {
                    a.Position = p;
                    a.Color = Color.White;
                    a.Scale = new Vector3(0.32f, 0.32f, 1.0f);

                    // Each piece gets its own random drift; the lifetime is 6 to 8 seconds, as for
                    // power-ups.
                    a.Velocity = new Vector3(XnaGame.XnaGame.Random.Next(-200, 200), XnaGame.XnaGame.Random.Next(200, 350), 0);
                    a.LifeTime = TimeSpan.FromSeconds(XnaGame.XnaGame.Random.Next(6, 9));

                    a.Visible = true;
                    a.KillAllActions();
                    // Physics is turned on so the piece moves under simulation again, which also
                    // makes it eligible for the D9 kick.
                    a.Physics = true;
                    a.KillAllActions();
                    SceneRoot.AddChild(a);

                    ammospawned++;
                }
            }
        }

        /// <summary>
        /// counts the number of enemies showing and currently in the SceneRoot
        /// </summary>
        /// <returns></returns>
        public int ActiveEnemies()
        {
            int active = 0;
            for (int i = 0; i < _enemies.Count; i++)
            {
                // An enemy counts only if it is both visible and parented to SceneRoot.
                if (_enemies[i].Visible && _enemies[i].Parent == SceneRoot)
                {
                    active++;
                }
            }

            return active;
        }

        /// <summary>
        /// counts the number of ammo showing and currently in the SceneRoot
        /// </summary>
        /// <returns></returns>
        public int ActiveAmmo()
        {
            int active = 0;
            for (int i = 0; i < _ammo.Count; i++)
            {
                // Same test as ActiveEnemies; SpawnEnemy needs both counts at 0 before it can end
                // the level.
                if (_ammo[i].Visible && _ammo[i].Parent == SceneRoot)
                {
                    active++;
                }
            }

            return active;
        }

        /// <summary>
        /// Setup for the next level, intialize the variables and start the first enemy.
        /// </summary>
        public void NextWave()
        {
            // All per-wave statistics and trophies are cleared before the wave number changes.
            ScoreEarnedThisLevel = 0;
            ScoreAtStart = Score;
            EnemiesKilled = 0;
            SpeedCollected = 0;
            FastShatterCount = 0;
            AmmoCollected = 0;
            TimesHit[0] = 0;
            TimesHit[1] = 0;
            TimesHit[2] = 0;
            TimesHit[3] = 0;
            TimesHit[4] = 0;
            _trophieslist.Clear();

            // WaveNumber is raised before SetLevelBalance, so the balance is computed for the new
            // wave.
            WaveNumber++;
            SetLevelBalance();

            AmmoCollected = 0;

            NextEnemyTime = TimeSpan.FromSeconds(TilNextEnemy);
            // The bag is refilled after the balance is set and replaces whatever was left from the
            // last wave.
            FillGrabBag();

            GameState = PlayState.PlayGame;

            // Cursor slot 4 is faded to white along with the four pad cursors.
            _playerCusors[4].RunAction(XnaGame.Actions.ColorTo.Create(Color.White, TimeSpan.FromSeconds(0.25)));
            for (int i = 0; i < 4; i++)
            {
                _playerCusors[i].RunAction(XnaGame.Actions.ColorTo.Create(Color.White, TimeSpan.FromSeconds(0.25)));

                // Only Ready players get a cursor, a gun and control back. The player markers show
                // only in multiplayer.
                if (_shatterAvatars[i] != null && _multiStates[i] == MultiPlayerState.Ready)
                {
                    _playerCusors[i].Visible = true;
                    _avatarGuns[i].Visible = true;
                    if (!IsMultiplayerGame)
                        _multiMarkers[i].Visible = false;
                    else
                        _multiMarkers[i].Visible = true;
                    _shatterAvatars[i].Controllable = true;
                    _shatterAvatars[i].KillAllActions();
                }
            }

            // On the first wave all five health slots start at 1000.
            if (WaveNumber <= 1)
            {
                for (int i = 0; i < 5; i++)
                {
                    CurrentHealth[i] = 1000;
                    TotalHealth[i] = 1000;
                }
            }
            else
            {
                for (int i = 0; i < 5; i++)
                {
                    // On later waves a Ready slot at 0 or below is revived at 500 of 1000. Living
                    // players keep their current health.
                    if (CurrentHealth[i] <= 0 && _multiStates[i] == MultiPlayerState.Ready)
                    {
                        CurrentHealth[i] = 500;
                        TotalHealth[i] = 1000;
                    }
                }
            }
        }

        /// <summary>
        /// Grabs the D9 boss if currently in play, needed for colliosions
        /// </summary>
        /// <returns></returns>
        public Enemy GetActiveD9()
        {
            // Returns the first D9 that is both visible and under SceneRoot, or null when none is
            // in play.
            for (int i = 0; i < _enemies.Count; i++)
            {
                if (_enemies[i].Visible && _enemies[i].Parent == SceneRoot)
                {
                    if (_enemies[i].Type == Enemy.EnemyType.D9)
                        return _enemies[i];
                }
            }
            return null;
        }
        #endregion
    }
}
