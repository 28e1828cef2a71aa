/*
 * Sets up each wave's enemy mix and difficulty from WaveNumber, starts a single-player game,
 * places avatars, fires player volleys, and applies power-ups, medals and enemy death pulses.
 * FillGrabBag and SetLevelBalance both branch on WaveNumber, and every wave above 17 falls into a
 * shared final branch. Power-ups set timers such as RapidFireRemaining, MagnetTimeRemaining and
 * SandalTimer, and each one calls EarnMedal, which adds the medal type to _trophieslist for
 * LevelComplete to show and count. Medals, glows and puffs come from pools, where an entry counts
 * as free while its Parent is null, so adding it to SceneRoot marks it as used.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using XnaGame;
using XnaGame.Actions;
using XnaGame.Engine;
using XnaGame.Renderables;
using XnaGame.Sounds;
using XnaGame.Utillities;

using ShatterGame.Dialogs;

namespace ShatterGame
{
    public partial class ShatterGame : XnaGame.XnaGame
    {
        /// <summary>
        /// Rebuilds EnemyGrabBag as a list of enemy type ids for the current WaveNumber. Entries
        /// may repeat, which weights that type within the bag: wave 7 lists Pod three times, Yellow
        /// three times and Green once, seven entries in all. None of the branches adds D9.
        /// </summary>
        public void FillGrabBag()
        {
            // Clearing first keeps the bag limited to this wave's types; without it, each call
            // would append to the types of earlier waves.
            EnemyGrabBag.Clear();
            if (WaveNumber == 1)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
            }
            else if (WaveNumber == 2)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
            }
            else if (WaveNumber == 3)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Green);

            }
            else if (WaveNumber == 4)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Green);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Orange);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Orange);
            }
            else if (WaveNumber == 5)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Green);
            }
            else if (WaveNumber == 6)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Green);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Orange);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Orange);
            }
            else if (WaveNumber == 7)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Green);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Yellow);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Yellow);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Yellow);
            }
            else if (WaveNumber == 8)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Green);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Yellow);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Red);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Yellow);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
            }
            else if (WaveNumber == 9)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Orange);
            }
            else if (WaveNumber == 10)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Blue);
            }
            else if (WaveNumber == 11)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Blue);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Green);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Orange);
            }
            else if (WaveNumber == 12)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Red);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Green);
            }
            else if (WaveNumber == 13)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Red);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Blue);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Green);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Yellow);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Orange);
            }
            else if (WaveNumber == 14)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Red);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Green);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Orange);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
            }
            else if (WaveNumber == 15)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Green);
            }
            else if (WaveNumber == 16)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
            }
            else if (WaveNumber == 17)
            {
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Red);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Blue);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Yellow);
            }
            else
            {
                // Every WaveNumber that no branch above matches ends up here, including 0 and
                // negatives as well as 18 and up. It adds seven types, one of each.
                EnemyGrabBag.Add((int)Enemy.EnemyType.Pod);
                EnemyGrabBag.Add((int)Enemy.EnemyType.GreenClassic);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Red);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Blue);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Yellow);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Green);
                EnemyGrabBag.Add((int)Enemy.EnemyType.Orange);
            }
        }
         
        /// <summary>
        /// Sets the difficulty numbers for the current WaveNumber: BulletsPossible, EnemiesInWave,
        /// EnemyHealth, TilNextEnemy and D9Timer. Waves 1 to 17 take fixed values, and later waves
        /// derive theirs from WaveNumber.
        /// </summary>
        public void SetLevelBalance()
        {
            // Default set before the branches. Only waves 5, 10, 15, 16, 17 and the final branch
            // replace it, with 10 to 25 seconds.
            D9Timer = TimeSpan.FromSeconds(2440);
            if (WaveNumber == 1)
            {
                BulletsPossible = 1;
                EnemiesInWave = 15;
                EnemyHealth = 1;
                TilNextEnemy = 2.0f;
            }
            else if (WaveNumber == 2)
            {
                BulletsPossible = 1;
                EnemiesInWave = 20;
                EnemyHealth = 2;
                TilNextEnemy = 1.8f;
            }
            else if (WaveNumber == 3)
            {
                BulletsPossible = 3;
                EnemiesInWave = 25;
                EnemyHealth = 2;
                TilNextEnemy = 2.6f;
            }
            else if (WaveNumber == 4)
            {
                BulletsPossible = 3;
                EnemiesInWave = 30;
                EnemyHealth = 3;
                TilNextEnemy = 2.0f;
            }
            else if (WaveNumber == 5)
            {
                BulletsPossible = 3;
                EnemiesInWave = 20;
                EnemyHealth = 4;
                TilNextEnemy = 2.0f;
                D9Timer = TimeSpan.FromSeconds(20);
            }
            else if (WaveNumber == 6)
            {
                BulletsPossible = 3;
                EnemiesInWave = 40;
                EnemyHealth = 3;
                TilNextEnemy = 1.5f;
            }
            else if (WaveNumber == 7)
            {
                BulletsPossible = 3;
                EnemiesInWave = 50;
                EnemyHealth = 2;
                TilNextEnemy = 1.8f;
            }
            else if (WaveNumber == 8)
            {
                BulletsPossible = 3;
                EnemiesInWave = 50;
                EnemyHealth = 2;
                TilNextEnemy = 2.0f;
            }
            else if (WaveNumber == 9)
            {
                BulletsPossible = 3;
                EnemiesInWave = 75;
                EnemyHealth = 3;
                TilNextEnemy = 0.7f;
            }
            else if (WaveNumber == 10)
            {
                BulletsPossible = 4;
                EnemiesInWave = 30;
                EnemyHealth = 4;
                TilNextEnemy = 1.2f;
                D9Timer = TimeSpan.FromSeconds(20);
            }
            else if (WaveNumber == 11)
            {
                BulletsPossible = 5;
                EnemiesInWave = 50;
                EnemyHealth = 3;
                TilNextEnemy = 1.5f;
            }
            else if (WaveNumber == 12)
            {
                BulletsPossible = 5;
                EnemiesInWave = 50;
                EnemyHealth = 5;
                TilNextEnemy = 1.5f;
            }
            else if (WaveNumber == 13)
            {
                BulletsPossible = 5;
                EnemiesInWave = 70;
                EnemyHealth = 3;
                TilNextEnemy = 1.0f;
            }
            else if (WaveNumber == 14)
            {
                BulletsPossible = 5;
                EnemiesInWave = 100;
                EnemyHealth = 4;
                TilNextEnemy = 1.5f;
            }
            else if (WaveNumber == 15)
            {
                BulletsPossible = 5;
                EnemiesInWave = 25;
                EnemyHealth = 15;
                TilNextEnemy = 1.5f;
                D9Timer = TimeSpan.FromSeconds(10);
            }
            else if (WaveNumber == 16)
            {
                BulletsPossible = 5;
                EnemiesInWave = 100;
                EnemyHealth = 20;
                TilNextEnemy = 1.4f;
                D9Timer = TimeSpan.FromSeconds(25);
            }
            else if (WaveNumber == 17)
            {
                BulletsPossible = 5;
                EnemiesInWave = 25;
                EnemyHealth = 15;
                TilNextEnemy = 1.5f;
                D9Timer = TimeSpan.FromSeconds(10);
            }
            else
            {
                BulletsPossible = 5;
                // Integer division makes the count rise every second wave: wave 18 gives 25 + 25 *
                // 9 = 250, wave 19 also gives 250, and wave 20 gives 275. Health goes up by one
                // every six waves: waves 18 to 23 give 15 + 3 = 18, and wave 24 gives 19.
                EnemiesInWave = 25 + (25 * (WaveNumber / 2));
                EnemyHealth = 15 + (WaveNumber/6);
                TilNextEnemy = 1.45f;
                D9Timer = TimeSpan.FromSeconds(10);
            }

            // Runs after every branch, so TotalEnemiesInWave always starts equal to the
            // EnemiesInWave just chosen.
            TotalEnemiesInWave = EnemiesInWave;
        }

        /// <summary>
        /// Starts a single-player game. It advances to the next wave through NextWave, resets Score
        /// and switches to PlayGame. Slot 4 of the cursor, HUD and health arrays serves as the
        /// single-player slot, alongside the four pad slots 0 to 3.
        /// </summary>
        public void StartSinglePlayer()
        {
            NextWave();
            Score = 0;
            GameState = PlayState.PlayGame;
            TextWave.Visible = true;
            TextScore.Visible = true;

            // Slot 4 is the cursor that FireShotGun aims with when IsMultiplayerGame is false. It
            // starts at (960, -540), drawn at depth DepthCursor.
            CurrentCursor = _playerCusors[4];
            _shatterAvatars[(int)ChosenPlayer].Controllable = true;
            _multiStates[(int)ChosenPlayer] = MultiPlayerState.Ready;
            SceneRoot.AddChild(CurrentCursor);
            CurrentCursor.Position = new Vector3(960, -540, DepthCursor);
            CurrentCursor.Visible = true;

            // PopOut runs only while the main menu is attached to SceneRoot, so starting when the
            // menu is not shown skips it.
            if (GameObjects["MainMenu"].Parent == SceneRoot)
            {
                ((MenuDialog)GameObjects["MainMenu"]).PopOut();
            }

            GameObjects["Logo"].Visible = false;
            SceneRoot.AddChild(_playerHUDs[4]);
            _playerHUDs[4].Visible = true;
            MediaPlayer.Stop();
            MediaPlayer.Play(BackGroundMusic);

            // Fills health slots 0 to 4, which covers the four pad slots plus the single-player
            // slot, so these arrays need at least five entries.
            for (int i = 0; i < 5; i++)
            {
                CurrentHealth[i] = 1000;
                TotalHealth[i] = 1000;
            }
        }

        /// <summary>
        /// Brings a player's avatar on screen in two modes. In the MultiOptions state it marks the
        /// player Joined, swaps the start marker for the ready marker and sends the avatar to the
        /// centre of that player's pad. In any other state it acts only when the avatar exists, and
        /// runs it in from the left to X 300 at a larger scale.
        /// </summary>
        public void CreateAvatar(PlayerIndex player)
        {
            if (GameState == PlayState.MultiOptions)
            {
                int index = (int)player;
                _multiStart[index].Visible = false;
                _multiReady[index].Visible = true;
                _multiStates[index] = MultiPlayerState.Joined;

                // Gun and avatar are detached and their actions stopped first, so the AddChild
                // calls below start from a detached avatar and no earlier run action keeps going.
                _avatarGuns[index].RemoveFromParent();
                _shatterAvatars[index].RemoveFromParent();
                _shatterAvatars[index].KillAllActions();

                // Indices 0 and 1 enter from beyond the left edge at X -170, and indices 2 and 3
                // enter from beyond the right edge at ScreenWidth + 150.
                if(index <= 1) 
                {
                    // Each index sits 200 further back in depth: index 0 at DepthAvatar, index 3
                    // at DepthAvatar - 600.
                    _shatterAvatars[index].Position  = new Vector3(-170,AvatarFloorLine, DepthAvatar - 200 * index);
                }
                else
                {
                    _shatterAvatars[index].Position = new Vector3(RenderManager.ScreenWidth + 150, AvatarFloorLine, DepthAvatar - 200 * index);
                }
                
                _shatterAvatars[index].Scale = new Vector3(100, 100, 100);
                // A rotation of pi radians, half a turn, about the up axis.
                _shatterAvatars[index].Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.Pi);
                // Target X is the pad's horizontal centre, Position.X + Width / 2. Y and depth
                // match the starting line, so the run is horizontal.
                _shatterAvatars[index].RunTo(new Vector3(_multiPads[index].Position.X + _multiPads[index].Width / 2, AvatarFloorLine, DepthAvatar - 200 * index));
                _shatterAvatars[index].AddChild(_avatarGuns[index]);
                _shatterAvatars[index].Visible = true;
                _avatarGuns[index].Visible = true;
                SceneRoot.AddChild(_shatterAvatars[index]);
                _avatarNames[index].Visible = true;
            }
            else
            {
                int index = (int)player;
                if (_shatterAvatars[index] != null)
                {
                    
                    _avatarGuns[index].RemoveFromParent();
                    _shatterAvatars[index].RemoveFromParent();
                    _shatterAvatars[index].KillAllActions();
                    _shatterAvatars[index].Position = new Vector3(-170, AvatarFloorLine, DepthAvatar - 200 * index);
                    _shatterAvatars[index].Scale = new Vector3(150, 150, 150);
                    _shatterAvatars[index].Rotation = Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.Pi);
                    _shatterAvatars[index].RunTo(new Vector3(300, AvatarFloorLine, DepthAvatar - 200 * index));
                    _shatterAvatars[index].AddChild(_avatarGuns[index]);
                    _shatterAvatars[index].Visible = true;
                    _avatarGuns[index].Visible = true;
                    SceneRoot.AddChild(_shatterAvatars[index]);
                }
            }
        }

        /// <summary>
        /// Only starts the run. The avatars stay attached to SceneRoot and stay visible, and null
        /// slots are skipped.
        /// </summary>
        public void RemoveAvatars()
        {
            for (int i = 0; i < _shatterAvatars.Length; i++)
            {
                var avatar = _shatterAvatars[i];
                if (avatar != null)
                {
                    // Each avatar runs off the left edge of the screen, to X -200.
                    avatar.RunTo(new Vector3(-200, avatar.Position.Y, avatar.Position.Z));
                }
            }
        }
        
        /// <summary>
        /// Fires one volley for a player, aimed from the gun toward the cursor. It fires only when
        /// that player's ReloadTimer is zero or below, or while rapid fire is active. Free bullets
        /// are taken from the _bullets pool until the volley size runs out.
        /// </summary>
        public void FireShotGun(PlayerIndex player)
        {
            int index = (int)player;
            Vector3 gunPosition = _avatarGuns[(int)player].GunPosition;
            // Bullets start at the gun's X and Y but are drawn at depth DepthBullet.
            gunPosition.Z = DepthBullet;

            int cursor = index;
            // In single player all aiming uses cursor slot 4, the cursor
            // StartSinglePlayer attaches. Input from any pad other than ChosenPlayer is ignored.
            if (!IsMultiplayerGame)
            {
                cursor = 4;
                if (player != ChosenPlayer)
                {
                    return;
                }
            }

            // The aim point is shifted from the cursor's position by half its width and half its
            // height. Y is reduced, since Y runs negative down the screen.
            var cursorTargetX = _playerCusors[cursor].Position.X + _playerCusors[cursor].Width / 2;
            var cursorTargetY = _playerCusors[cursor].Position.Y - _playerCusors[cursor].Height / 2;

            // Captured once, so every bullet in the volley starts from the same origin.
            var oldX = gunPosition.X;
            var oldY = gunPosition.Y;

            var fired = false;

            // Volley size. With rapid fire it becomes (int)(BulletsPossible * 1.5): 5 gives 7 and
            // 3 gives 4. If fewer bullets are free in the pool, fewer are fired.
            int firePower = BulletsPossible;

            // Zeroing the reload here means the check below passes on every call while rapid fire
            // lasts, whatever the reload was.
            if (RapidFireRemaining > TimeSpan.Zero)
            {
                ReloadTimer[index] = TimeSpan.Zero;
                firePower = (int)(BulletsPossible*1.5f);
            }

            if (ReloadTimer[index] <= TimeSpan.Zero)
            {
                for (int i = 0; i < _bullets.Count; i++)
                {
                    // A bullet is free while it is not Visible. It is detached here and re-added
                    // to SceneRoot once it has been set up.
                    if (!_bullets[i].Visible && firePower > 0)
                    {
                        _bullets[i].RemoveFromParent();
                        firePower--;
                        fired = true;
                        var b = _bullets[i];
                        // The spread widens with BulletsPossible: none for one bullet, -40 to 39
                        // for five.
                        var goofx =
                             Random.Next((10 - (10 * BulletsPossible)),
                                         -10 + (10 * BulletsPossible));
                        var goofy =
                             Random.Next((10 - (10 * BulletsPossible)),
                                         -10 + (10 * BulletsPossible));

                        // Each bullet adds its own random offset to the shared aim point, so the
                        // bullets in one volley spread apart.
                        var target_x = cursorTargetX + goofx;
                        var target_y = cursorTargetY + goofy;

                        b.Velocity = new Vector3(target_x - oldX, target_y - oldY, 0);
                        b.Velocity.Normalize();
                        // Speed multiplier is 1400 plus Random.Next(0, 400).
                        b.Velocity *= (1400 + Random.Next(0, 400));
                        b.Position = gunPosition;
                        b.Visible = true;
                        b.Scale = new Vector3(0.5f, 0.5f, 1f);
                        b.Color = Color.White;
                        // Bullets fired while rapid fire lasts are smaller and orange-red.
                        if (RapidFireRemaining > TimeSpan.Zero)
                        {
                            b.Color = Color.OrangeRed;
                            b.Scale = new Vector3(0.4f, 0.4f, 1f);
                        }
                        b.Visible = true;
                        SceneRoot.AddChild(b);

                        // Set after each bullet, so any volley leaves a 0.5 s reload. During rapid
                        // fire the next call zeroes it again.
                        ReloadTimer[index] = TimeSpan.FromSeconds(0.5);
                    }
                }
            }

            // The shot sound plays once per call, and only when at least one bullet actually left
            // the pool.
            if (fired)
            {
                FiredSound.Play();
            }
        }

        /// <summary>
        /// Shows a medal for the given type and records it in _trophieslist, which keeps
        /// duplicates. Only one medal and label are shown at a time: the previous ones, still held
        /// in CurrentMedal and CurrentMedalLabel, are detached before the new ones are added.
        /// </summary>
        public void EarnMedal(Medal.MedalType type)
        {
            if (CurrentMedal != null)
            {
                CurrentMedal.RemoveFromParent();
                CurrentMedalLabel.RemoveFromParent();
            }

            // Takes the first unattached medal of this type from the pool.
            var medal = GetMedal(type);
            medal.KillAllActions();
            medal.Visible = true;
            medal.Color = Color.White;
            // The medal starts at scale 0.6 around pivot (35, -35), and the first queued action
            // shrinks it to 0.4.
            medal.Pivot = new Vector3(35, -35, 0);
            medal.Scale = new Vector3(0.6f, 0.6f, 1);
            _TrophySound.Play();
            // RunAction calls queue in order: shrink, hold, fade over 1 s, hide, then
            // KillAction. The label holds 1.4 s, about the medal's 0.2 + 1.2, so both fade
            // together.
            medal.RunAction(ScaleTo.Create(new Vector3(0.4f, 0.4f, 1.0f), TimeSpan.FromSeconds(0.2f)));
            medal.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(1.2)));
            medal.RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(1f)));
            medal.RunAction(VisibleAction.Create(false));
            medal.RunAction(KillAction.Create());

            _medalLabels[type].Visible = true;
            // Stopping and detaching the label first makes its fade start over when the same medal
            // type is earned again before the earlier fade ends.
            _medalLabels[type].KillAllActions();
            _medalLabels[type].RemoveFromParent();
            _medalLabels[type].Color = Color.White;
            _medalLabels[type].RunAction(IntervalAction.Create(TimeSpan.FromSeconds(1.4)));
            _medalLabels[type].RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(1f)));
            _medalLabels[type].RunAction(VisibleAction.Create(false));

            SceneRoot.AddChild(_medalLabels[type]);
            SceneRoot.AddChild(medal);

            // Kept so the next EarnMedal can take these off screen early.
            CurrentMedal = medal;
            CurrentMedalLabel = _medalLabels[type];

            _trophieslist.Add(type);
        }

        /// <summary>
        /// Ends the wave. It switches to WaveOver, clears the medals, shows the WaveComplete dialog
        /// with this game's trophies, sets the delay before the next level, fades all five cursors
        /// and makes each existing avatar celebrate.
        /// </summary>
        public void LevelComplete()
        {
            // With both set to null, the next EarnMedal skips its detach step.
            CurrentMedal = null;
            CurrentMedalLabel = null;

            GameState = PlayState.WaveOver;
            RemoveMedals();
            ((WaveComplete)GameObjects["WaveComplete"]).PopIn(SceneRoot, _trophieslist);

            // Five seconds plus 0.23 s per trophy: 10 trophies give 7.3 s.
            NextLevelTimer = TimeSpan.FromSeconds(5 + (0.23 * _trophieslist.Count));
            _playerCusors[4].RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.25f)));
            // Covers pad slots 0 to 3. The single-player cursor, slot 4, is faded on the line
            // above.
            for (int i = 0; i < 4; i++)
            {
                _playerCusors[i].RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.25f)));

                if (_shatterAvatars[i] != null)
                {
                    _avatarGuns[i].Visible = false;
                    // Control is turned off and running actions are stopped before the celebrate
                    // animation is queued, so it starts without waiting behind earlier actions.
                    _shatterAvatars[i].Controllable = false;
                    _shatterAvatars[i].CurrentAction = ShatterAvatar.AvatarState.Idle;
                    _shatterAvatars[i].KillAllActions();
                    _shatterAvatars[i].RunAction(AvatarAnimAction.Create(new AvatarAnimation(AvatarAnimationPreset.Celebrate), AvatarBone.Root, true));
                }
            }
        }

        /// <summary>
        /// Starts a 5 s magnet timer, plays its cue, awards the MagneticPole medal, and flings
        /// every visible physics ammo item toward the ChosenPlayer avatar's X. Ammo left of the
        /// avatar gets X velocity from 0 to 299, ammo on the right from -300 to -1, and every item
        /// gets Y velocity from 200 to 1249.
        /// </summary>
        public void MagnetPower()
        {
            MagnetTimeRemaining = TimeSpan.FromSeconds(5);
            var m = GameSoundBank.GetCue("magnet");
            m.Play();
            
            Vector3 position = _shatterAvatars[(int)ChosenPlayer].Position;
            EarnMedal(Medal.MedalType.MagneticPole);

            for (int i = 0; i < _ammo.Count; i++ )
            {
                var item = _ammo[i];
                if (item.Visible && item.Physics)
                {
                    if (item.Position.X < position.X)
                    {
                        item.Velocity = new Vector3(Random.Next(0, 300), Random.Next(200, 1250), 0);
                    }
                    else
                    {
                        item.Velocity = new Vector3(Random.Next(-300, 0), Random.Next(200, 1250), 0);
                    }
                }
            }
        }

        /// <summary>
        /// Counts the pickup in SpeedCollected, awards the SpeedRunner medal, sets a 10 s
        /// SandalTimer and sets VelocityMultiplier to 2 on each avatar in slots 0 to 3 that exists.
        /// </summary>
        public void SandalPower()
        {
            SpeedCollected++;
            EarnMedal(Medal.MedalType.SpeedRunner);
            SandalTimer = TimeSpan.FromSeconds(10);
            for (int i = 0; i < 4; i++)
            {
                if (_shatterAvatars[i] != null)
                {
                    _shatterAvatars[i].VelocityMultiplier = 2;
                }
            }
        }

        /// <summary>
        /// Flashes NukeSprite, then hides every visible, attached, non-D9 enemy within 1900 units
        /// of the ChosenPlayer avatar. Each enemy hit drops ammo through SpawnAmmo and shows a
        /// pulse through MakeEnemyPulse. It then plays the nuke cue and shows three lightning
        /// sprites that fade over 0.5 s.
        /// </summary>
        public void LightningPower()
        {
            NukeSprite.Visible = true;
            NukeSprite.Color = Color.White;
            NukeSprite.KillAllActions();
            NukeSprite.RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.2f)));
            NukeSprite.RunAction(VisibleAction.Create(false));

            Vector3 position = _shatterAvatars[(int)ChosenPlayer].Position;

            int killed = 0;
            for (int i = 0; i < _enemies.Count; i++)
            {
                var item = _enemies[i];
                // D9 enemies are never hit, and enemies with no Parent are skipped.
                if (item.Visible && item.Type != Enemy.EnemyType.D9 && item.Parent!=null)
                {
                    // Distance uses X and Y only, so Z is ignored. An enemy 1200 to the side and
                    // 1500 above gives sqrt(3,690,000) ≈ 1921, which is over 1900, so it survives.
                    if (Math.Sqrt((position.Y - item.Position.Y)*(position.Y - item.Position.Y) +
                                  (position.X-item.Position.X)*(position.X-item.Position.X)) <= 1900)
                    {
                        killed++;
                        // Killed enemies are hidden rather than detached.
                        item.Visible = false;
                        SpawnAmmo(item);
                        MakeEnemyPulse(item);
                    }
                }
            }
            // The Zapped medal needs more than 10 kills.
            if (killed > 10)
            {
                EarnMedal(Medal.MedalType.Zapped);
            }

            var s = GameSoundBank.GetCue("nuke");
            s.Play();

            for (int i = 0; i < 3; i++)
            {
                var light = _lightning[i];
                // Each bolt gets its own X offset from Random.Next(-1000, 1000) around the avatar,
                // and is raised by its own Height.
                light.Position = position + new Vector3(Random.Next(-1000, 1000), light.Height, position.Z + 10);
                light.Visible = true;
                light.KillAllActions();
                light.Color = Color.White;
                light.RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.5f)));
                light.RunAction(VisibleAction.Create(false));
            }
        }

        /// <summary>
        /// Starts 5 s of rapid fire, which FireShotGun reads through RapidFireRemaining, then plays
        /// the fire cue and awards the RapidFire medal.
        /// </summary>
        public void FirePower()
        {
            RapidFireRemaining = TimeSpan.FromSeconds(5);
            var f = GameSoundBank.GetCue("fire");
            f.Play();
            EarnMedal(Medal.MedalType.RapidFire);
        }

        /// <summary>
        /// Returns the first puff that has no Parent, or null when every puff is in use. The caller
        /// has to attach the puff for it to count as taken.
        /// </summary>
        public Glow GetPuff()
        {
            for (int i = 0; i < _puffs.Count; i++)
            {
                if (_puffs[i].Parent == null)
                {
                    return _puffs[i];
                }
            }
            return null; //quietly fail
        }

        /// <summary>
        /// Scans a fixed 27 entries of this type's medal list, so each list needs at least 27
        /// entries. Returns null when all 27 are attached.
        /// </summary>
        private Medal GetMedal(Medal.MedalType t)
        {
            for (int i = 0; i < 27; i++)
            {
                if (Medals[t][i].Parent == null)
                {
                    return Medals[t][i];
                }
            }
            return null; //quietly fail
        }


        /// <summary>
        /// A glow qualifies only when it is unattached and its Type matches, so each enemy type
        /// draws on its own share of the pool.
        /// </summary>
        public Glow GetGlow(Enemy.EnemyType type)
        {
            for (int i = 0; i < _glows.Count; i++)
            {
                if (_glows[i].Parent == null && _glows[i].Type == type)
                {
                    return _glows[i];
                }
            }

            return null; //quietly fail
        }

        /// <summary>
        /// Shows a death pulse of the enemy's type at the enemy's position. The pulse shrinks to
        /// 0.001 scale and fades out at the same time over 0.25 s, then hides. Adding it to
        /// SceneRoot marks it as taken until something detaches it.
        /// </summary>
        public void MakeEnemyPulse(Enemy e)
        {
            var pulse = GetGlow(e.Type);
            pulse.Position = e.Position;
            // The pivot is moved to the sprite's centre, half the width across and half the height
            // down, so it shrinks toward the middle.
            pulse.Pivot = new Vector3(pulse.Width/2, -pulse.Height/2, 0);
            pulse.Visible = true;
            pulse.Scale = new Vector3(1,1,1);

            var scale = ScaleTo.Create(new Vector3(0.001f,0.001f,1f), TimeSpan.FromSeconds(0.25f));
            var fade = ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(0.25f));
            pulse.RunAction(MultiAction.Create(scale,fade));
            pulse.RunAction(VisibleAction.Create(false));
            pulse.Color = Color.White;
            SceneRoot.AddChild(pulse);
        }

        /// <summary>
        /// Adds nothing to base drawing.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}
