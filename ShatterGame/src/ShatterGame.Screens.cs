/*
 * Drives the game's screen changes: attract mode, main menu, multiplayer setup, portal travel,
 * play, pause, trial upsell, game over and high scores. Each step moves shared scene objects on
 * and off SceneRoot, fades them with ColorTo actions and then sets GameState. Later handlers
 * branch on GameState, so setting it at the right point matters. Objects are fetched from
 * GameObjects by string key and cast to their dialog or backdrop types. Per-player arrays use
 * slots 0–3 for the multiplayer pads, and slot 4 is handled separately for cursors and HUDs. High
 * scores are read from and written to a storage file with XmlSerializer.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;
using XnaGame;
using XnaGame.Actions;
using XnaGame.Input;
using XnaGame.Sounds;
using XnaGame.Utillities;
using XnaGame.Renderables;
using ShatterGame.Dialogs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace ShatterGame
{
    public partial class ShatterGame : XnaGame.XnaGame
    {

        /// <summary>
        /// Runs when leaving a portal. In trial mode it shows the upsell dialog and sets UpSell but
        /// does not return, so the flash, backdrop reset and avatar placement below still run.
        /// </summary>
        public void PortalExit()
        {
            if (IsTrialMode )
            {
                UpsellDialog upsellDialog = (UpsellDialog)GameObjects["Upsell"];
                upsellDialog.PopIn(SceneRoot);
                GameState = PlayState.UpSell;
            }


            // Clears pending actions on the flash sprite, shows it solid white, then queues a 0.4
            // second fade to transparent and a hide.
            NukeSprite.KillAllActions();
            NukeSprite.Color = Color.White;
            NukeSprite.Visible = true;
            NukeSprite.RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.4)));
            NukeSprite.RunAction(VisibleAction.Create(false));


            // Moves the scene back to the same (-960, 540, 0) offset that SetUpForMenu uses for
            // the menu layout.
            SceneRoot.Position = new Vector3(-960, 540, 0);


            // Detaches the previous backdrop and lets each of the three backdrop objects lay
            // itself out again.
            OldBackGround.RemoveFromParent();
            TreeBack tb = (TreeBack)GameObjects["TreeBack"];
            CityBack cb = (CityBack)GameObjects["CityBack"];
            DoomBack db = (DoomBack)GameObjects["DoomBack"];
           

            tb.SetPositions();
            cb.SetPositions();
            db.SetPositions();




            // Only slots that have an avatar and are in the Ready state are re-added. Each is
            // centred over its pad at pad X plus half the pad width. Depth steps back 200 per
            // slot, so slot 2 sits at DepthAvatar - 400 and no two avatars share a depth.
            if (IsMultiplayerGame)
            {
                for (int i = 0; i < 4; i++)
                {
                    ShatterAvatar player = _shatterAvatars[i];
                    if (player != null && _multiStates[i] == MultiPlayerState.Ready)
                    {
                        SceneRoot.AddChild(player);
                        player.Visible = true;
                        player.Position = new Vector3(_multiPads[i].Position.X + _multiPads[i].Width / 2, AvatarFloorLine, DepthAvatar - 200 * i);

                        _multiMarkers[i].Visible = true;
                    }
                }

            }
            else
            {
                // Single player uses ChosenPlayer's avatar with no null check and places it over
                // pad 0. The avatar is detached first so that it ends up under SceneRoot whatever
                // held it before.
                ShatterAvatar player = _shatterAvatars[(int)ChosenPlayer];
                player.RemoveFromParent();
                SceneRoot.AddChild(player);
                player.Visible = true;
                player.Position = new Vector3(_multiPads[0].Position.X + _multiPads[0].Width / 2, AvatarFloorLine, DepthAvatar);
            }
        }

        /// <summary>
        /// Starts the walk into the portal. It removes both plasma sprites, plays the "portal" cue,
        /// then sends each active avatar to the portal's X. The avatar keeps its own Y and Z, and
        /// queued actions then hide and kill it.
        /// </summary>
        public void RunToPortal()
        {
            SpriteObject plasmaSprite = (SpriteObject)GameObjects["Plasma"];
            SpriteObject plasmaSprite2 = (SpriteObject)GameObjects["Plasma2"];

            plasmaSprite.RemoveFromParent();
            plasmaSprite2.RemoveFromParent();

            Cue soundCue = GameSoundBank.GetCue("portal");
            soundCue.Play();


            if (IsMultiplayerGame)
            {
                for (int i = 0; i < 4; i++)
                {
                    ShatterAvatar player = _shatterAvatars[i];
                    if (player != null && _multiStates[i] == MultiPlayerState.Ready)
                    {
                        // Pending actions are cleared first so that older movement does not
                        // compete with the run to the portal.
                        player.KillAllActions();
                        player.RunTo(new Vector3(CurrentPortal.Position.X, player.Position.Y, player.Position.Z));
                        player.RunAction(VisibleAction.Create(false));
                        player.RunAction(KillAction.Create());
                    }
                }

            }
            else
            {
                // Same sequence as the multiplayer branch, but for the single chosen avatar only.
                // There is no null check here.
                ShatterAvatar player = _shatterAvatars[(int)ChosenPlayer];
                player.KillAllActions();
                player.RunTo(new Vector3(CurrentPortal.Position.X, player.Position.Y, player.Position.Z));
                player.RunAction(VisibleAction.Create(false));
                player.RunAction(KillAction.Create());
            }
        }

        #region Other Overides

        /// <summary>
        /// Starts the background track looping at volume 0.09 on the first frame drawn, before the
        /// base class handling runs.
        /// </summary>
        protected override void OnFirstRender()
        {
            MediaPlayer.Play(BackGroundMusic);
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Volume = 0.09f;

            base.OnFirstRender();
        }

        #endregion

        #region Custom

        /// <summary>
        /// Returns to the title screen. It resets the reverse-control flag for all five slots and
        /// makes slot 4's cursor current.
        /// </summary>
        public void SetUpForPressStart()
        {

            ReverseControls[0] = false;
            ReverseControls[1] = false;
            ReverseControls[2] = false;
            ReverseControls[3] = false;
            ReverseControls[4] = false;

            CurrentCursor = _playerCusors[4];

            // The main menu is only popped out if it is currently attached to the scene.
            if (GameObjects["MainMenu"].Parent == SceneRoot)
            {
                MenuDialog mainMenu = (MenuDialog)GameObjects["MainMenu"];
                mainMenu.PopOut();
            }

            GameState = PlayState.AttractMode;
            // The fades started here are cancelled at once by KillAllActions below. The net effect
            // is that both texts are forced to transparent and then fade up to white over 0.2
            // seconds.
            GameObjects["ScalingText"].RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.5)));
            GameObjects["PressStart"].RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.5)));
            GameObjects["PressStart"].KillAllActions();
            GameObjects["ScalingText"].KillAllActions();



            GameObjects["PressStart"].Color = Color.TransparentWhite;
            GameObjects["ScalingText"].Color = Color.TransparentWhite;
            GameObjects["PressStart"].RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(0.2)));
            GameObjects["ScalingText"].RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(0.2)));

            // Clears leftover play and game-over UI. HUDs 0–4 are detached and hidden, and every
            // entry in the render manager's HUD list is hidden.
            GameObjects["HighScores"].RemoveFromParent();
            for (int i = 0; i < 5; i++)
            {
                _playerHUDs[i].RemoveFromParent();
                _playerHUDs[i].Visible = false;
            }

            GameObjects["GameOver"].RemoveFromParent();


            GameObjects["Logo"].Visible = true;

            GameObjects["PausedDialog"].Visible = false;
            GameObjects["PausedDialog"].RemoveFromParent();


            for (int i = 0; i < RenderManager.HudList.Count; i++)
            {
                RenderManager.HudList[i].Visible = false;
            }

        }


        /// <summary>
        /// Opens the multiplayer lobby. It sets MultiOptions first, dismisses the main menu and
        /// drops the slot 4 HUD used outside the four-pad layout.
        /// </summary>
        public void SetupForMulti()
        {
            GameState = PlayState.MultiOptions;
            MenuDialog mainmenu = (MenuDialog)GameObjects["MainMenu"];
            mainmenu.PopOut();


            _playerHUDs[4].RemoveFromParent();
            _playerHUDs[4].Visible = false;



            // For each of the four slots it shows the start prompt and the pad, fades the pad in
            // from transparent over 0.25 seconds, sets the glow to full white and hides the
            // cursor.
            for (int i = 0; i < 4; i++)
            {
                _playerHUDs[i].RemoveFromParent();
                                
                
                _multiStart[i].Visible = true;
                _multiPads[i].Visible = true;
                _multiPads[i].Color = Color.TransparentWhite;
                _multiGlow[i].Color = Color.White;
                _playerCusors[i].Visible = false;
                _multiPads[i].RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(0.25)));
            }

            // Rebuilds the chosen player's avatar for the lobby.
            CreateAvatar(ChosenPlayer);
        }

        /// <summary>
        /// Returns to the main menu from play, the lobby, the upsell or game over. It resets the
        /// portal timer and wave count, stops backdrop and avatar actions, and selects the Doom
        /// scape.
        /// </summary>
        public void SetUpForMenu()
        {
            GameObjects["Upsell"].KillAllActions();

            PortalTimer = TimeSpan.Zero;
            WaveNumber = 0;
            GameObjects["Upsell"].RemoveFromParent();

            TreeBack tb = (TreeBack)GameObjects["TreeBack"];
            CityBack cb = (CityBack)GameObjects["CityBack"];
            DoomBack db = (DoomBack)GameObjects["DoomBack"];

            tb.KillAllActions();
            cb.KillAllActions();
            db.KillAllActions();

            CurrentScape = Scape.Doom;
            GameObjects["Logo"].Visible = true;

            for (int i = 0; i < _shatterAvatars.Length; i++)
            {
                if (_shatterAvatars[i] != null)
                {
                    _shatterAvatars[i].KillAllActions();
                }
            }

            // In trial mode all three backdrops are detached, and only the Doom backdrop is
            // reattached. Its pivot, scale and colour are reset to identity values at
            // DepthBackGround.
            if (IsTrialMode)
            {
                tb.RemoveFromParent();
                cb.RemoveFromParent();
                db.RemoveFromParent();

                db.Pivot = new Vector3(0, 0, 0);
                db.Position = new Vector3(0f, 0f, DepthBackGround);
                db.Color = Color.White;
                db.Scale = new Vector3(1.0f, 1.0f, 1.0f);

                SceneRoot.AddChild(db);

                tb.SetPositions();
                cb.SetPositions();
                db.SetPositions();

            }


            // With no avatar for the chosen player, it falls back to the press-start screen
            // instead of the menu, and the main menu is detached.
            if (_shatterAvatars[(int)ChosenPlayer] == null)
            {
                SetUpForPressStart();
                RemoveAvatars();



                GameObjects["MainMenu"].RemoveFromParent();
            }
            else
            {
                
                WaveComplete wc = (WaveComplete)GameObjects["WaveComplete"];
                wc.KillAllActions();
                wc.RemoveFromParent();

                // If the main menu is already attached to SceneRoot, nothing below the
                // wave-complete removal runs.
                GameObject parent = GameObjects["MainMenu"].Parent;


                if (parent != SceneRoot) // already in interface mode (multi, options...)
                {
                    // Scene actions are stopped and Y is zeroed. The position is set to (-960,
                    // 540, 0) further down, after the per-slot reset.
                    SceneRoot.KillAllActions();

                    SceneRoot.Position = new Vector3(SceneRoot.Position.X, 0f, SceneRoot.Position.Z);

                    IsMultiplayerGame = false;


                    _playerCusors[4].KillAllActions();
                    _playerCusors[4].Color = Color.White;



                    // Resets every lobby slot to Default, hides its pad, glow, markers, names and
                    // cursor, and detaches its avatar and HUD so the next session starts clean.
                    for (int i = 0; i < 4; i++)
                    {
                        _multiCancel[i].Visible = false;
                        _multiReady[i].Visible = false;
                        _multiStart[i].Visible = false;
                        _multiPads[i].Visible = false;
                        _playerCusors[i].Visible = false;                 
                        _playerCusors[i].KillAllActions();
                        _playerCusors[i].Color = Color.White;
                        _multiMarkers[i].Visible = false;
                        _multiPads[i].KillAllActions();
                        _multiGlow[i].KillAllActions();
                        _multiGlow[i].Visible = false;
                        _avatarNames[i].Visible = false;
                        _multiStates[i] = MultiPlayerState.Default;

                        if (_shatterAvatars[i] != null)
                        {
                            _shatterAvatars[i].RemoveFromParent();
                        }

                        _playerHUDs[i].Visible = false;
                        _playerHUDs[i].RemoveFromParent();
                    }

                    _playerHUDs[4].Visible = false;
                    _playerHUDs[4].RemoveFromParent();

                    TextWave.Visible = false;
                    TextScore.Visible = false;


                    SceneRoot.Position = new Vector3(-960, 540, 0);


                    // The avatar is rebuilt after the slots are cleared. GameState becomes
                    // AttractModeMenu before the menu pops in.
                    CreateAvatar(ChosenPlayer);

                    GameState = PlayState.AttractModeMenu;
                    TurnOffNames();

                    MenuDialog mainmenu = (MenuDialog)GameObjects["MainMenu"];
                    mainmenu.PopIn(SceneRoot);

                    GameObjects["HighScores"].RemoveFromParent();

                    GameObjects["ScalingText"].RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.2)));
                    GameObjects["PressStart"].RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.2)));


                    for (int i = 0; i < 5; i++)
                    {
                        _playerHUDs[i].RemoveFromParent();
                    }


                    for (int i = 0; i < RenderManager.HudList.Count; i++)
                    {
                        RenderManager.HudList[i].Visible = false;
                    }

                    // Pooled ammo, bullets, enemies and power-ups are hidden rather than removed.
                    for (int i = 0; i < _ammo.Count; i++)
                    {
                        _ammo[i].Visible = false;
                    }

                    for (int i = 0; i < _bullets.Count; i++)
                    {
                        _bullets[i].Visible = false;
                    }

                    for (int i = 0; i < _enemies.Count; i++)
                    {
                        _enemies[i].Visible = false;
                    }

                    for (int i = 0; i < _firePower.Count; i++)
                    {
                        _firePower[i].Visible = false;
                    }

                    for (int i = 0; i < _lightningPower.Count; i++)
                    {
                        _lightningPower[i].Visible = false;
                    }

                    for (int i = 0; i < _magnetPower.Count; i++)
                    {
                        _magnetPower[i].Visible = false;
                    }



                    // The chosen avatar is locked so that menu input does not move it.
                    if (_shatterAvatars[(int)ChosenPlayer] != null)
                    {
                        _shatterAvatars[(int)ChosenPlayer].Controllable = false;
                    }

                    if (CurrentCursor != null)
                    {
                        CurrentCursor.RemoveFromParent();
                    }

                    GameObjects["GameOver"].RemoveFromParent();
                    // The logo is detached and re-added, which leaves it attached to SceneRoot,
                    // opaque and visible, wherever it was before.
                    GameObjects["Logo"].RemoveFromParent();
                    GameObjects["Logo"].Color = Color.White;
                    SceneRoot.AddChild(GameObjects["Logo"]);
                    GameObjects["Logo"].Visible = true;

                    for (int i = 0; i < 5; i++)
                    {
                        _playerHUDs[i].Visible = false;
                    }

                    GameObjects["Upsell"].RemoveFromParent();

                    GameObjects["PausedDialog"].Visible = false;
                    GameObjects["PausedDialog"].RemoveFromParent();
                }
            }

        }

        /// <summary>
        /// Shows the high-score table. Loading and then saving inserts the current score, because
        /// SaveGameData skips insertion only in AttractModeMenu.
        /// </summary>
        public void DisplayHighScores()
        {
            {

                LoadGameData();
                SaveGameData();

                ((HighScoresDialog)GameObjects["HighScores"]).PopIn(SceneRoot);

                // GameState is still the previous screen here, which decides whether the menu or
                // the game-over dialog is dismissed. It must be changed only after this check.
                if (GameState == PlayState.AttractModeMenu)
                {
                    ((MenuDialog)GameObjects["MainMenu"]).PopOut();
                }
                else
                {
                    ((GameOverDialog)GameObjects["GameOver"]).PopOut();
                }
                GameState = PlayState.HighScores;
            }
        }



        /// <summary>
        /// Ends a game. It hides enemies, ammo and both kinds of bullet, fades every cursor out
        /// over 0.25 seconds, and puts each existing avatar into a cheer.
        /// </summary>
        public void GameOver()
        {

            for (int i = 0; i < _enemies.Count; i++)
            {
                _enemies[i].Visible = false;
            }

            for (int i = 0; i < _ammo.Count; i++)
            {
                _ammo[i].Visible = false;
            }

            for (int i = 0; i < _bullets.Count; i++)
            {
                _bullets[i].Visible = false;
            }

            for (int i = 0; i < _enemyBullets.Count; i++)
            {
                _enemyBullets[i].Visible = false;
            }


            // turn of cursor
            _playerCusors[4].RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.25d)));
            for (int i = 0; i < 4; i++)
            {
                _playerCusors[i].RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.25d)));
                // For each avatar present, the gun is hidden, control is removed, the state is set
                // to Idle and pending actions are cleared before the cheer animation starts.
                if (_shatterAvatars[i] != null)
                {
                    _avatarGuns[i].Visible = false;
                    _shatterAvatars[i].Controllable = false;

                    _shatterAvatars[i].CurrentAction = ShatterAvatar.AvatarState.Idle;

                    _shatterAvatars[i].KillAllActions();
                    _shatterAvatars[i].RunAction(AvatarAnimAction.Create(new AvatarAnimation(AvatarAnimationPreset.Cheer5), AvatarBone.Root, true));
                }

            }


            // Sets the game-over delay to 5 seconds before switching state and popping in the
            // game-over dialog.
            NextLevelTimer = TimeSpan.FromSeconds(5);

            GameState = PlayState.GameOver;

            ((GameOverDialog)GameObjects["GameOver"]).PopIn(SceneRoot);
        }


        /// <summary>
        /// Music is paused only while it is playing, and sound effects are paused separately
        /// through Sound.
        /// </summary>
        public void PauseAllSound()
        {
            if (MediaPlayer.State == MediaState.Playing)
            {
                MediaPlayer.Pause();
            }

            Sound.PauseAllSounds();
        }

        /// <summary>
        /// Music is resumed only from the paused state, so a stopped track is not restarted.
        /// Effects are resumed through Sound.
        /// </summary>
        public void ResumeAllSound()
        {
            if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
            }

            Sound.ResumeAllSounds();
        }

        #endregion


        #region Pause Overrides

        /// <summary>
        /// Pausing in either attract state does nothing. In other states it silences audio and
        /// records the current trial status in purchaseState.
        /// </summary>
        protected override void GameWasPaused()
        {
            if (GameState == PlayState.AttractModeMenu || GameState == PlayState.AttractMode)
            {
                return;
            }


            PauseAllSound();
            purchaseState = IsTrialMode;



            // A game in play shows the paused dialog and goes to Paused. Unpausing restores
            // PlayGame only from the Paused state.
            if (GameState == PlayState.PlayGame)
            {
                PausedDialog pausedDialog = (PausedDialog)GameObjects["PausedDialog"];
                pausedDialog.PopIn(SceneRoot);

                GameState = PlayState.Paused;
            }

            base.GameWasPaused();
        }

        /// <summary>
        /// If the game is no longer in trial mode when unpaused, a visible upsell is removed and
        /// the menu is rebuilt. The buy label and the menu's buy button are hidden in every
        /// non-trial case.
        /// </summary>
        protected override void  GameWasUnPaused()
        {
            if (!IsTrialMode)
            {
                if (GameState == PlayState.UpSell)
                {
                    GameObjects["Upsell"].RemoveFromParent();

                    SetUpForMenu();
                }


                MenuDialog menu = (MenuDialog)GameObjects["MainMenu"];
                BuyLabel.Visible = false;
                menu.BuyButton.Visible = false;
            }


            // Music is resumed here directly, and effects are resumed at the end.
            if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
            }

            if (GameState == PlayState.Paused)
            {
                PausedDialog pausedDialog = (PausedDialog)GameObjects["PausedDialog"];
                pausedDialog.PopOut();

                GameState = PlayState.PlayGame;
            }

            Sound.ResumeAllSounds();

            base.GameWasUnPaused();
        }
        #endregion


        /// <summary>
        /// Defaults are loaded first, so the list holds defaults when no memory unit is valid. If
        /// the file is read, deserializing replaces HighScoresList with a new object.
        /// </summary>
        protected void LoadGameData()
        {
            LoadDefaultScoresList();

            if (StorageManager.MemoryUnitValid)
            {
                StorageManager.OpenStorageContainer();
                try
                {
                    String filename = StorageManager.FilePath;

                    if (File.Exists(filename))
                    {

                        using (Stream stream = File.Open(filename, FileMode.OpenOrCreate, FileAccess.Read))
                        {
                            XmlSerializer xmlSerializer = new XmlSerializer(typeof(HighScoreData));
                            HighScoresList = (HighScoreData)xmlSerializer.Deserialize(stream);
                        }


                    }
                    else
                    {
                        LoadDefaultScoresList();
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                    LoadDefaultScoresList();
                }
            }
        }

        /// <summary>
        /// Writes the scores only when storage is valid and the game is not at the attract menu.
        /// InsertScore runs before the write so the current score is included.
        /// </summary>
        protected void SaveGameData()
        {
            if (StorageManager.MemoryUnitValid && GameState != PlayState.AttractModeMenu)
            {
                StorageManager.OpenStorageContainer();
                InsertScore();
                try
                {
                    using (var stream = File.OpenWrite(StorageManager.FilePath))
                    {
                        // File.OpenWrite does not truncate an existing file. Rewinding and setting
                        // the length to zero stops a shorter XML document from leaving old bytes
                        // after its end.
                        stream.Seek(0, SeekOrigin.Begin);
                        stream.SetLength(0);
                        XmlSerializer serializer = new XmlSerializer(typeof(HighScoreData));
                        serializer.Serialize(stream, HighScoresList);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                }
            }
        }


        /// <summary>
        /// Fills every entry with "Guest", level i and score 5000 + 10000 × i. For example, entry 0
        /// gets 5000 and entry 2 gets 25000.
        /// </summary>
        public void LoadDefaultScoresList()
        {
            for (int i = 0; i < HighScoresList.Count; i++)
            {
                HighScoresList.PlayerName[i] = "Guest";
                HighScoresList.Score[i] = 5000 + 10000 * i;
                HighScoresList.Level[i] = i;
            }

        }


        /// <summary>
        /// Counts lobby slots 0–3 in the Ready state.
        /// </summary>
        public int PlayersReady
        {
            get
            {
                int count = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (_multiStates[i] == MultiPlayerState.Ready)
                    {
                        count++;
                    }
                }
                return count;

            }
        }

        /// <summary>
        /// Counts slots that have Joined but are not yet Ready. StartMultiGame refuses to start
        /// while this is above zero.
        /// </summary>
        public int PlayersNotReady
        {
            get
            {
                int count = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (_multiStates[i] == MultiPlayerState.Joined)
                    {
                        count++;
                    }
                }
                return count;

            }
        }

        /// <summary>
        /// Detaches entries 0–26 of each of the 21 medal types listed below. Each listed type's
        /// collection needs at least 27 entries.
        /// </summary>
        public void RemoveMedals()
        {
            for (int i = 0; i < 27; i++)
            {
                _medals[Medal.MedalType.FiftyShatters][i].RemoveFromParent();
                _medals[Medal.MedalType.HundredShatters][i].RemoveFromParent();
                _medals[Medal.MedalType.OneFiftyShatters][i].RemoveFromParent();
                _medals[Medal.MedalType.BlindShot][i].RemoveFromParent();
                _medals[Medal.MedalType.BossDestroyed][i].RemoveFromParent();
                _medals[Medal.MedalType.AllShattered][i].RemoveFromParent();
                _medals[Medal.MedalType.MultiShatter][i].RemoveFromParent();
                _medals[Medal.MedalType.SpeedRunner][i].RemoveFromParent();
                _medals[Medal.MedalType.StealthShatter][i].RemoveFromParent();
                _medals[Medal.MedalType.WaveComplete][i].RemoveFromParent();

                _medals[Medal.MedalType.WaveMastered][i].RemoveFromParent();
                _medals[Medal.MedalType.WaveMastered2][i].RemoveFromParent();
                _medals[Medal.MedalType.MassPickUp][i].RemoveFromParent();
                _medals[Medal.MedalType.TenPoints][i].RemoveFromParent();
                _medals[Medal.MedalType.TwentyFivePoints][i].RemoveFromParent();
                _medals[Medal.MedalType.Zapped][i].RemoveFromParent();
                _medals[Medal.MedalType.HealthRefilled][i].RemoveFromParent();
                _medals[Medal.MedalType.Regeneration][i].RemoveFromParent();
                _medals[Medal.MedalType.RapidFire][i].RemoveFromParent();
                _medals[Medal.MedalType.MagneticPole][i].RemoveFromParent();
                _medals[Medal.MedalType.BeatenUp][i].RemoveFromParent();


            }
        }


        /// <summary>
        /// Starts a multiplayer game only from the lobby, with at least two Ready players and no
        /// Joined-but-unready ones. For example, two Ready and one Joined gives a not-ready count
        /// of 1, so nothing starts.
        /// </summary>
        public void StartMultiGame()
        {
            if (GameState == PlayState.MultiOptions && PlayersReady > 1 && PlayersNotReady == 0)
            {
                // Pads and glows fade out over 0.25 seconds and prompts are hidden for all four
                // slots. Only Ready slots get control, a cursor reattached at (960, -540), and a
                // marker.
                for (int i = 0; i < 4; i++)
                {
                    _multiPads[i].RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.25)));
                    _multiGlow[i].RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.25)));

                    _multiReady[i].Visible = false;
                    _multiStart[i].Visible = false;
                    _multiCancel[i].Visible = false;

                    if (_multiStates[i] == MultiPlayerState.Ready)
                    {
                        _shatterAvatars[i].Controllable = true;

                        _playerCusors[i].RemoveFromParent();
                        SceneRoot.AddChild(_playerCusors[i]);

                        _playerCusors[i].Position = new Vector3(960, -540, DepthCursor);
                        _playerCusors[i].Visible = true;

                        _avatarNames[i].Visible = false;
                        _multiMarkers[i].Visible = true;
                    }

                   

                }

                IsMultiplayerGame = true;

                // Score and wave are reset before NextWave is called. GameState becomes PlayGame
                // only after that call.
                Score = 0;
                WaveNumber = 0;
                NextWave();
                GameState = PlayState.PlayGame;

                TextWave.Visible = true;
                TextScore.Visible = true;

                if (GameObjects["MainMenu"].Parent == SceneRoot)
                {
                    MenuDialog mainMenu = (MenuDialog)GameObjects["MainMenu"];
                    mainMenu.PopOut();
                }

                GameObjects["Logo"].Visible = false;

                _playerHUDs[4].RemoveFromParent();

                // Every slot HUD is detached, and only Ready slots get theirs shown and re-added.
                for (int i = 0; i < 4; i++)
                {
                    _playerHUDs[i].RemoveFromParent();

                    if (_multiStates[i] == MultiPlayerState.Ready)
                    {
                        _playerHUDs[i].Visible = true;
                        SceneRoot.AddChild(_playerHUDs[i]);
                    }
                }




                // Replaces the current track with the multiplayer music.
                MediaPlayer.Stop();
                MediaPlayer.Play(BackGroundMusicMulti);
            }

            // Health for all five slots is reset to 1000 on every call, including when the start
            // conditions above were not met.
            for( int i =0 ; i<5; i ++ )
            {
                CurrentHealth[i]=1000;
                TotalHealth[i]=1000;
            }

        }
    }

}
