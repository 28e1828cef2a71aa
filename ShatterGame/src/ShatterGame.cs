/*
 * Covers the high score table, pausing while a name is edited, and the set-up of each player who
 * signs in, as part of the Shatter game class. Fixed depth constants give every layer, from
 * background to cursor, its own draw depth. InsertScore moves older entries down and records the
 * slot it wrote in LastScoreInsert. TurnOnNames then lays that table out on screen as name and
 * score text rows. PlayerSignedIn builds a ShatterAvatar for the signing-in player and centres the
 * gamertag over that player's column.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Media;

using XnaGame;
using XnaGame.Renderables;
using XnaGame.Sounds;
using XnaGame.Utillities;

namespace ShatterGame
{
    /// <summary>
    /// Shatter is an XNA game that features something similar to the
    /// classic arcade game bubble bobble.
    /// </summary>
    public partial class ShatterGame : XnaGame.XnaGame
    {
        public const int MaxScores = 10;
        
        /// <summary>
        /// The depth values run from -9000 for the background to -10 for the buy label.
        /// DepthProgressBar shares -1000 with DepthAvatar. It can name DepthAvatar before that
        /// constant is declared because C# resolves const fields regardless of their order.
        /// </summary>
        private const float DepthBackGround = -9000.0f;
        private const float DepthMenu = -8800.0f;
        private const float DepthPortals = -2000.0f;
        private const float DepthAvatar4 = -1600.0f;
        private const float DepthAvatar3 = -1400.0f;
        private const float DepthAvatar2 = -1200.0f;
        private const float DepthProgressBar = DepthAvatar;
        private const float DepthAvatar = -1000.0f;
        private const float DepthHUD = -900.0f;
        private const float DepthEnemy = -400.0f;
        private const float DepthAmmo = -300.0f;
        private const float DepthBullet = -200.0f;
        private const float DepthCursor = -100.0f;
        private const float DepthBuy = -10.0f;

        private const float AvatarFloorLine = -920.0f;

        private TimeSpan ElapsedTime;
        private GameObject SceneRoot;
        private SpriteObject BuyLabel;
        private SpriteObject NukeSprite;
        private bool purchaseState = false;
        
        #region Game State Variables

        public bool IsMultiplayerGame = false;
        /// <summary>
        /// Holds the table slot written by the last InsertScore call, or -1 when that score did not
        /// qualify.
        /// </summary>
        private int LastScoreInsert = 0;

        private GameObject CurrentBackGround;
        private GameObject OldBackGround;
        private int ScoreAtStart = 0;
        private SpriteObject CurrentCursor;

        private PlayerIndex ChosenPlayer;

        // medal variables  
        private Medal CurrentMedal;
        private SpriteObject CurrentMedalLabel;

        private Portal CityScapePortal;
        private Portal TreeScapePortal;
        private Portal DoomScapePortal;

        private float TilNextEnemy = 0;
        public int BulletsPossible = 5;
        public int EnemyHealth = 1;

        private int WaveNumber;
        private int EnemiesInWave;
        private int TotalEnemiesInWave;
        private int AmmoCollected;
        private int AmmoToCollect;
        private int EnemiesKilled;

        int SpeedCollected = 0;
        int FastShatterCount = 0;
        int FastAmmoCount = 0;

        // Score
        public int Score;

        // Game Sounds
        protected Sound FiredSound;
        
        private Song BackGroundMusic = null;
        private Song BackGroundMusicMulti = null;

        // Game Fonts
        SpriteFont HudFont;

        // HUD Text Labels
        TextSprite TextScore = null;
        TextSprite TextWave = null;
        TextSprite TextEnemies = null;

        /// <summary>
        /// Returns the backing dictionary itself, so callers read and change the same lists this
        /// class holds.
        /// </summary>
        public Dictionary<Medal.MedalType, List<Medal>> Medals { get { return _medals; } }
        private static Sound PortalCloseSound = null;

        private Portal CurrentPortal = null;
        private static Sound _TrophySound = null;

        int ScoreEarnedThisLevel = 0;
        private static TimeSpan _glassSound;
        #endregion

        protected override bool GamePaused
        {
            get
            {
                // While a name is being typed, the game counts as paused whatever the base class
                // reports.
                if (GameState == PlayState.EditingName)
                {
                    return true;
                }
                return base.GamePaused;
            }
        }

        public void TurnOnNames()
        { // Load up Scores and Names
            // Fills and shows all MaxScores rows from HighScoresList, so the list must hold at
            // least ten entries.
            for (int i = 0; i < MaxScores; i++)
            {
                TextPlayerNames[i].Text = HighScoresList.PlayerName[i];
				TextPlayerScores[i].Text = HighScoresList.Score[i].ToString();
                // Rows are 40 units apart starting at y 434, so row 3 sits at y 554.
                TextPlayerNames[i].Position = new Vector3(632.0f, 434.0f + 40.0f * i, 0.0f);
                // Scores are right-aligned to x 1205 by subtracting the text width; a score 100
                // wide starts at x 1105.
                TextPlayerScores[i].Position = new Vector3(1205 - TextPlayerScores[i].Width, 434.0f + 40.0f * i, 0.0f);
                
                TextPlayerNames[i].Visible = true;
                TextPlayerScores[i].Visible = true;
            }
        }

        public void TurnOffNames()
        {
            for (int i = 0; i < MaxScores; i++)
            {
                TextPlayerNames[i].Visible = false;
                TextPlayerScores[i].Visible = false;
            }
        }

        /// <summary>
        /// Determines if the player's score is worthy to be 
        /// entered into the high score table, and if so
        /// puts the score in the array.
        /// </summary>
        public void InsertScore()
        {
            // Cleared first, so a score that beats no entry leaves -1 behind.
            LastScoreInsert = -1;
            int insertIndex = -1;
            // insertIndex ends as the highest index whose score is beaten, not the first one,
            // because every match overwrites it.
            for (int i = 0; i < HighScoresList.Count; i++)
            {
                if (Score > HighScoresList.Score[i])
                {
                    insertIndex = i;
                }
            }
            // Example: scores [10, 20, 30, 40] and Score 25 give insertIndex 1. The shift copies
            // 20 into slot 0 and drops 10, and slot 1 then gets 25, leaving [20, 25, 30, 40].
            if (insertIndex >= 0)
            {
                // oldScore starting at zero is what marks the first pass of the shifting loop
                // below.
                int oldScore = 0;
                string oldName = "Guest";
                int oldLevel = 0;
                // Walks from insertIndex down to 0, moving each entry one slot lower. The entry at
                // index 0 is dropped, and slot insertIndex is then overwritten below.
                for (int i = insertIndex; i >= 0; i--)
                {
                    // The first pass only captures the entry at insertIndex. Each later pass writes
                    // the carried entry into slot i and carries that slot's old values on.
                    if (oldScore == 0)
                    {
                        oldScore = HighScoresList.Score[i];
                        oldName = HighScoresList.PlayerName[i];
                        oldLevel = HighScoresList.Level[i];
                    }
                    else
                    {
                        int displacedScore = HighScoresList.Score[i];
                        string displacedName = HighScoresList.PlayerName[i];
                        int displacedLevel = HighScoresList.Level[i];
                        HighScoresList.Score[i] = oldScore;
                        HighScoresList.PlayerName[i] = oldName;
                        HighScoresList.Level[i] = oldLevel;
                        oldScore = displacedScore;
                        oldName = displacedName;
                        oldLevel = displacedLevel;
                    }
                }
                // By now the old entry at insertIndex has been copied one slot lower, so
                // overwriting it here loses nothing.
                HighScoresList.Score[insertIndex] = Score;
                if (IsMultiplayerGame)
                {
                    // Joins the profile names of every avatar whose multiplayer state is Ready,
                    // separated by commas.
                    string names = "";
                    for (int i = 0; i < 4; i++)
                    {
                        if (_shatterAvatars[i] != null && _multiStates[i] == MultiPlayerState.Ready)
                        {
                            if (names.Length == 0)
                                names += _shatterAvatars[i].ProfileName;
                            else
                                names += ", " + _shatterAvatars[i].ProfileName;
                        }
                    }
                    // Multiplayer name lists are cut to 14 characters, the same cap the
                    // single-player branch uses.
                    if (names.Length > 14)
                        names = names.Substring(0, 14);
                    HighScoresList.PlayerName[insertIndex] = names;
                }
                else
                {
                    string name = "";
                    // In single player, only the avatar at ChosenPlayer is credited with the
                    // score.
                    if (_shatterAvatars[(int)ChosenPlayer].ProfileName.Length > 14)
                        name = _shatterAvatars[(int)ChosenPlayer].ProfileName.Substring(0, 14);
                    else
                        name = _shatterAvatars[(int)ChosenPlayer].ProfileName;
                    HighScoresList.PlayerName[insertIndex] = name;
                }
                // The wave reached is stored alongside the score as its level.
                HighScoresList.Level[insertIndex] = WaveNumber;
                LastScoreInsert = insertIndex;
            }
        }


        protected override void PlayerSignedIn(object sender, SignedInEventArgs args)
        {
            // The player index selects the slot in both the avatar array and the name label array.
            int index = (int)args.Gamer.PlayerIndex;
            
            // create the avatar for the player signing in
            if (args.Gamer.Avatar.IsValid)
            {
                _shatterAvatars[index] = new ShatterAvatar(args.Gamer.Avatar, args.Gamer);
            }
            else
            {
                _shatterAvatars[index] = new ShatterAvatar(AvatarDescription.CreateRandom(), args.Gamer);
            }

            // update the name and position of the title
            _avatarNames[index].Text = args.Gamer.Gamertag;

            // Each gamertag is centred on a fixed x for its column by subtracting half its width;
            // a tag 200 wide at index 1 starts at x 616. Y and Z are kept as they were.
            if (index == 0)
            {
                _avatarNames[index].Position = new Vector3(319 - _avatarNames[index].Width / 2, _avatarNames[index].Position.Y, _avatarNames[index].Position.Z);
            }
            else if (index == 1)
            {
                _avatarNames[index].Position = new Vector3(716 - _avatarNames[index].Width / 2, _avatarNames[index].Position.Y, _avatarNames[index].Position.Z);                        
            }
            else if (index == 2)
            {
                _avatarNames[index].Position = new Vector3(1200 - _avatarNames[index].Width / 2, _avatarNames[index].Position.Y, _avatarNames[index].Position.Z);
            }
            else
            {
                // Every index other than 0 to 2 uses the fourth column.
                _avatarNames[index].Position = new Vector3(1625 - _avatarNames[index].Width / 2, _avatarNames[index].Position.Y, _avatarNames[index].Position.Z);
            }

            // In the multiplayer options screen, a newly signed-in player gets an avatar at once.
            if (GameState == PlayState.MultiOptions)
            {
                CreateAvatar(args.Gamer.PlayerIndex);
            }
            // The base handler runs only after the avatar and name label have been set up.
            base.PlayerSignedIn(sender, args);
        }
    }
}
