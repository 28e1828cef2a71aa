using System;
using XnaGame;
using XnaGame.Utillities;
using XnaGame.Actions;
using XnaGame.Renderables;

using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

#if !SILVERLIGHT
using Microsoft.Xna.Framework.GamerServices;
#endif

using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace ShatterGame
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public partial class ShatterGame : XnaGame.XnaGame
	{	//level specific info	
		private HighScoreData HighScoresList = new HighScoreData(MaxScores);
		private TimeSpan D9Timer = TimeSpan.Zero;
		public Scape CurrentScape = Scape.Doom;
		private int[] TotalHealth = new int[5];
		private int[] TimesHit = new int[5];
		
		private int[] CurrentHealth = new int[5];
		private PlayerHud[] _playerHUDs = new PlayerHud[5];
		private NetworkGamer[] _localGamers = new NetworkGamer[5];
		private ShatterAvatar[] _shatterAvatars = new ShatterAvatar[5];
		private TextSprite[] _avatarNames = new TextSprite[5];       
		private TimeSpan[] ReloadTimer = new TimeSpan[5];
		private TimeSpan[] ShotTimer = new TimeSpan[5];

		private SpriteObject[] _multiPads = new SpriteObject[5];
		private SpriteObject[] _multiGlow = new SpriteObject[5];
		private SpriteObject[] _multiStart = new SpriteObject[5];
		private SpriteObject[] _multiReady = new SpriteObject[5];
		private SpriteObject[] _multiCancel = new SpriteObject[5];
		private SpriteObject[] _multiMarkers = new SpriteObject[5];
		public bool[] ReverseControls = new bool[5];

		private SpriteObject[] _playerCusors = new SpriteObject[5];
		private Gun[] _avatarGuns = new Gun[5];
		Dictionary<Medal.MedalType, List<Medal>> _medals = new Dictionary<Medal.MedalType, List<Medal>>();
		Dictionary<Medal.MedalType, SpriteObject> _medalLabels = new Dictionary<Medal.MedalType, SpriteObject>();
		List<Bullet> _enemyBullets = new List<Bullet>();
		List<Bullet> _bullets = new List<Bullet>();
		List<Enemy> _enemies = new List<Enemy>();
		List<Ammo> _ammo = new List<Ammo>();
		List<PowerUp> _firePower = new List<PowerUp>();
		List<PowerUp> _lightningPower = new List<PowerUp>();
		List<PowerUp> _magnetPower = new List<PowerUp>();
		List<PowerUp> _sandalPower = new List<PowerUp>();
		List<SpriteObject> _lightning = new List<SpriteObject>();
		List<Glow> _glows = new List<Glow>();
		List<Glow> _puffs = new List<Glow>();
		Matrix[] avatarBonesInWorld = new Matrix[AvatarRenderer.NumBones];
		List<int> EnemyGrabBag = new List<int>();
		TimeSpan CollectSoundTimer = TimeSpan.Zero;
		TimeSpan NextEnemyTime = TimeSpan.Zero;
		TimeSpan SpeedySpawn = TimeSpan.Zero;
		TimeSpan NextLevelTimer = TimeSpan.Zero;
		TimeSpan SandalTimer = TimeSpan.Zero;
		TimeSpan PuffTimer = TimeSpan.Zero;
		TimeSpan PortalTimer = TimeSpan.Zero;
		TimeSpan FastKillCounter = TimeSpan.Zero;

		//High scores
		TextSprite[] TextPlayerScores = new TextSprite[MaxScores];
		TextSprite[] TextPlayerNames = new TextSprite[MaxScores];

		//Multi player
		public MultiPlayerState[] _multiStates = new MultiPlayerState[5];
		List<Medal.MedalType> _trophieslist = new List<Medal.MedalType>();

		public ShatterGame()
		{
			RenderManager.DeviceManager.MinimumVertexShaderProfile =
				 ShaderProfile.VS_1_1;
			RenderManager.DeviceManager.MinimumPixelShaderProfile =
				 ShaderProfile.PS_2_0;

			XnaGame.XnaGame.DataFileName = "Shatter";
			XnaGame.XnaGame.GameContext = this; //required to be here for some platforms
            _multiStates[0] = MultiPlayerState.Default;
            _multiStates[1] = MultiPlayerState.Default;
            _multiStates[2] = MultiPlayerState.Default;
            _multiStates[3] = MultiPlayerState.Default;
		}

		/// <summary>
		/// Spawns enemy bullets with random velocity
		/// pink enemies aim their bullets at a player
		/// </summary>
		/// <param name="enemy"></param>
		public void EnemyFire(Enemy enemy)
		{ int BulletsToSpawnCount = enemy.BulletsToSpawn;
		Vector3 closestPlayerPos = new Vector3(0, 0, 0);
		if (IsMultiplayerGame)
		{
			for (int i = 0; i < _shatterAvatars.Length; i++)
			{
				if (_shatterAvatars[i] != null)
				{
					if (_multiStates[i] == MultiPlayerState.Ready)
					{
						closestPlayerPos = _shatterAvatars[i].Position;
					}
				}
			}
		}
		else
		{
			closestPlayerPos = _shatterAvatars[(int)ChosenPlayer].Position;
		}
		bool playsound = false;
		
			for (int i = 0; i < _enemyBullets.Count; i++)
				{ //choose enemy bullet that is not visible
					if (!_enemyBullets[i].Visible && BulletsToSpawnCount > 0)
					{
						float randDirX = closestPlayerPos.X + XnaGame.XnaGame.Random.Next(-50, 50);
						Vector3 velocityWeight = new Vector3(randDirX - enemy.Position.X, closestPlayerPos.Y - enemy.Position.Y, 0);
						velocityWeight.Normalize();
						velocityWeight *= 300 + (100 * (float)XnaGame.XnaGame.Random.NextDouble());
						
						playsound = true;
						_enemyBullets[i].KillAllActions();
						_enemyBullets[i].Color = Color.White;
						_enemyBullets[i].RemoveFromParent();
						_enemyBullets[i].Visible = true;
						_enemyBullets[i].Position = enemy.Position;
						_enemyBullets[i].Velocity = new Vector3(XnaGame.XnaGame.Random.Next(-100, 100), XnaGame.XnaGame.Random.Next(-100, -50), 0);
						_enemyBullets[i].Velocity *= 3;

						if (enemy.Type == Enemy.EnemyType.Pink)
						{
							_enemyBullets[i].Velocity = velocityWeight;
						}
						SceneRoot.AddChild(_enemyBullets[i]);
						BulletsToSpawnCount--;
					}
				}
			if (playsound)
				{
					for (int i = 0; i < _shatterAvatars.Length; i++)
					{
						if (_shatterAvatars[i] != null)
						{
							Vector3 shaPosition = _shatterAvatars[i].Position;

							if (enemy.Visible
								&& enemy.Type != Enemy.EnemyType.D9
								&& enemy.Parent != null)
							{
								if (Math.Sqrt((shaPosition.Y - enemy.Position.Y) * (shaPosition.Y - enemy.Position.Y) +
									(shaPosition.X - enemy.Position.X) * (shaPosition.X - enemy.Position.X)) <= 1900)
								{
									Cue fire = GameSoundBank.GetCue(GameSounds.enemy_fire.ToString());
									fire.Play();
								}
							}
						}
					}
				}
		}

		/// <summary>
		/// Adds score to total player score and score gained this level
		/// Earns corresponding medals for high scores
		/// </summary>
		/// <param name="score"></param>
		public void IncreaseScore(int score)
		{
			int scorePreUpdate = ScoreEarnedThisLevel;

			Score = Score + score;
			ScoreEarnedThisLevel = ScoreEarnedThisLevel + score;

			if (scorePreUpdate < 10000 && ScoreEarnedThisLevel > 10000)
			{
				EarnMedal(Medal.MedalType.TenPoints);
			}
			else if (scorePreUpdate < 25000 && ScoreEarnedThisLevel > 25000)
			{
				EarnMedal(Medal.MedalType.TwentyFivePoints);
			}
		}

		/// <summary>
		/// Checks enemy bullets against players and player bullets against enemies
		/// Applies damage, score, medals and sounds
		/// </summary>
		/// <param name="dt"></param>
		public void UpdateBullets(TimeSpan dt)
		{
			for (int i = 0; i < _bullets.Count; i++)
			{
				Bullet currentPlayerBullet = _bullets[i];
				Bullet currentEnemyBullet = _enemyBullets[i];
				bool playsound = false;

				if (currentEnemyBullet.Visible
					&& currentEnemyBullet.Parent != null)
				{
					for (int j = 0; j < 4; j++)
					{
						if (_shatterAvatars[j] != null)
						{						
							if (_shatterAvatars[j].Ducking == false)
							{
								Vector3 shaPosition = _shatterAvatars[j].Position;

								if (currentEnemyBullet.Position.X > shaPosition.X - 50 &&
									currentEnemyBullet.Position.X < shaPosition.X + 50 &&
									currentEnemyBullet.Position.Y < shaPosition.Y + 200 &&
									currentEnemyBullet.Position.Y > shaPosition.Y)
								{
									if (IsMultiplayerGame)
									{
										if (CurrentHealth[j] > 0)
										{
											CurrentHealth[j] -= 100;
											playsound = true;
											TimesHit[j]++;

											if (TimesHit[j] > 4)
											{
												EarnMedal(Medal.MedalType.BeatenUp);
											}
											if (CurrentHealth[j] <= 0)
											{
												_avatarGuns[j].Visible = false;
												_playerCusors[j].Visible = false;
												_multiMarkers[j].Visible = false;
												_shatterAvatars[j].Controllable = false;
												_shatterAvatars[j].CurrentAction = ShatterAvatar.AvatarState.Idle;
												_shatterAvatars[j].KillAllActions();
												_shatterAvatars[j].RunAction(AvatarAnimAction.Create(new AvatarAnimation(AvatarAnimationPreset.MaleAngry), AvatarBone.Root, true));
											}
										}
									}
									else
									{
										CurrentHealth[4] -= 80;										
										TimesHit[4]++;

										if (TimesHit[4] > 4)
										{
											EarnMedal(Medal.MedalType.BeatenUp);
										}
										playsound = true;
									}
									currentEnemyBullet.Visible = false;
									break;
								}
							}
						}
					}
				}
				if (playsound)
				{
					Cue get_hit = GameSoundBank.GetCue(GameSounds.getting_hit.ToString());
					get_hit.Play();
				}
				if (currentPlayerBullet.Visible && currentPlayerBullet.Parent != null)
				{
					Vector3 currentPosition = currentPlayerBullet.Position;

					for (int j = 0; j < _enemies.Count; j++)
					{
						Enemy currentEnemy = _enemies[j];
						Vector3 enemyPosition = currentEnemy.Position;
						if (currentEnemy.Visible
							&& currentEnemy.Parent != null)
						{
							if (Math.Sqrt((currentPosition.Y - enemyPosition.Y) * (currentPosition.Y - enemyPosition.Y) +
								(currentPosition.X - enemyPosition.X) * (currentPosition.X - enemyPosition.X)) <= 40)
							{
								currentPlayerBullet.Visible = false;
								currentEnemy.Health--;
								IncreaseScore(75);


								if (currentEnemy.Health <= 0)
								{
									
									EnemiesKilled++;
									FastShatterCount++;
									//medals for slaying enemies                                    
									if (EnemiesKilled == 10)
									{ EarnMedal(Medal.MedalType.FiftyShatters); }
									else if (EnemiesKilled == 25)
									{ EarnMedal(Medal.MedalType.HundredShatters); }
									else if (EnemiesKilled == 50)
									{ EarnMedal(Medal.MedalType.OneFiftyShatters); }
									if (EnemiesKilled == TotalEnemiesInWave)
									{
										EarnMedal(Medal.MedalType.AllShattered);
									}
									if (IsMultiplayerGame && FastShatterCount == 4)
									{
										EarnMedal(Medal.MedalType.MultiShatter);
									}
									if (!IsMultiplayerGame && FastShatterCount == 3)
									{
										EarnMedal(Medal.MedalType.MultiShatter);
									}
									if (currentEnemy.Type == Enemy.EnemyType.D9)
									{
										EarnMedal(Medal.MedalType.BossDestroyed);
									}
									if (currentEnemy.Type == Enemy.EnemyType.Stealth)
									{
										if (currentEnemy.Color.A <= 20)
										{
											EarnMedal(Medal.MedalType.StealthShatter);
										}
									}
									currentEnemy.Visible = false;
									SpawnAmmo(currentEnemy);
									MakeEnemyPulse(currentEnemy);
									if (currentEnemy.Type == Enemy.EnemyType.D9)
									{
										Cue d9_die = GameSoundBank.GetCue(GameSounds.D9_death.ToString());
										d9_die.Play();
									}
									//Chance to spawn power up
									if (XnaGame.XnaGame.Random.Next(0, 100) < 10)
									{
										SpawnPowerUp(currentEnemy.Position);
										if (XnaGame.XnaGame.Random.Next(0, 100) < 50)
										{
											Cue powerspawn =
												GameSoundBank.GetCue(GameSounds.distortion.ToString());
											powerspawn.Play();
										}
										else
										{
											Cue powerspawn =
												GameSoundBank.GetCue(GameSounds.distortion2.ToString());
											powerspawn.Play();
										}
									}
									IncreaseScore(300);
								}
								//Play glass sound
								int glassRand = XnaGame.XnaGame.Random.Next(0, 3);
								if (_glassSound <= TimeSpan.Zero)
								{
									_glassSound = TimeSpan.FromSeconds(0.1);
									if (glassRand == 0)
									{
										var breakCue = GameSoundBank.GetCue(GameSounds.break_1.ToString());
										breakCue.Play();
									}
									else if (glassRand == 1)
									{
										var breakCue = GameSoundBank.GetCue(GameSounds.break_2.ToString());
										breakCue.Play();
									}
									else if (glassRand == 2)
									{
										var breakCue = GameSoundBank.GetCue(GameSounds.break_3.ToString());
										breakCue.Play();
									}
								}								
								break;
							}
						}
					}
				}
			}
			if (IsAllPlayersDead() && GameState != PlayState.GameOver)
			{
				GameOver();
			}
		}

		public override void OnMemoryUnitSelected()
		{
            DisplayHighScores();
			base.OnMemoryUnitSelected();
		}
		
		/// <summary>
		/// Gives all players the ability to adjust camera zoom
		/// handles timers and wave transitions
		/// pauses when a playing gamepad is disconnected
		/// updates cursors, bullets, ammo, power ups and the HUD
		/// </summary>
		/// <param name="gameTime"></param>
		protected override void Update(GameTime gameTime)
		{
			#region Update Time
			ElapsedTime += gameTime.ElapsedGameTime;
			#endregion
			#region Update Guns
			UpdateGuns();
			if (GameState == PlayState.AttractMode)
			{
				for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
				{
					GamePadState state = InputManager.GetGamePadState(i);
					RenderManager.ChangeGlobalScale(state.ThumbSticks.Right.Y * (float)gameTime.ElapsedRealTime.TotalSeconds * 0.09f);
				}
			}
			else if (GameState == PlayState.GameOver)
			{
				StorageManager.Update(gameTime.ElapsedGameTime, this);
			}
			//Updates to next wave then stop all new wave code
			else if (GameState == PlayState.WaveOver)
			{ 
				if (PortalTimer > TimeSpan.Zero)
				{
					PortalTimer -= gameTime.ElapsedGameTime;
					if (PortalTimer <= TimeSpan.Zero)
					{
						NextWave();
					}
				}
				else
				{
					NextLevelTimer -= gameTime.ElapsedGameTime;
					if (NextLevelTimer <= TimeSpan.Zero &&
						(GameObjects["WaveComplete"] as Dialogs.WaveComplete).Enabled)
					{
						(GameObjects["WaveComplete"] as Dialogs.WaveComplete).PopOut();
						if (WaveNumber % 5 == 0)
						{
							GameObjects["WaveComplete"].
								RunAction(CallBackAction.Create(PortalToWorld));
						}
						else
						{
							NextWave();
						}
						GameObjects["WaveComplete"].
							RunAction(KillAction.Create());
					}
				}
			}			
			else if (GameState == PlayState.PlayGame && GamePaused == false)
			{
				if (IsMultiplayerGame == false)
				{
					GamePadState InputState = InputManager.
						GetGamePadState(ChosenPlayer);

					if (InputState.IsConnected == false)
					{
						GameWasPaused();
					}
				}
				else
				{
					for (int i = 0; i < 4; i++)
					{
                        if (_multiStates[i] == MultiPlayerState.Joined
                            || _multiStates[i] == MultiPlayerState.Ready)
						{
							GamePadState InputState = InputManager.
							GetGamePadState((PlayerIndex)i);

							if (InputState.IsConnected == false)
							{
								GameWasPaused();
							}
						}
					}
				}
				#region Update Timer
				UpdateTimers(gameTime.ElapsedGameTime);
				#endregion
				#region Update cursors
				UpdateCursors(gameTime.ElapsedGameTime);
				#endregion
				#region Update Bullet
				UpdateBullets(gameTime.ElapsedGameTime);
				#endregion
				#region Update Ammo
				UpdateAmmo(gameTime.ElapsedGameTime);
				#endregion
				#region Update Power Ups
				UpdatePowerUps(gameTime.ElapsedGameTime);
				#endregion
			}
			#endregion
			base.Update(gameTime);
			UpdateHud();
		}		

		protected override void UnloadContent()
		{
			base.UnloadContent();
		}
	}
}
