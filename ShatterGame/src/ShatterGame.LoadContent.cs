/*
 * Loads every asset the game needs at startup and builds the objects that display them, before the
 * first frame is drawn. The songs, the audio engine with its wave and sound banks, the scene root,
 * the avatar guns, the textures and the HUD text sprites are each created once and kept in members
 * of the game. The sound bank is handed to Sound before any Sound is built, because each Sound
 * resolves its cue by name. The scene root, the HUD list and the camera are registered with
 * RenderManager. The work ends by calling SetUpForPressStart, once everything it may use exists.
 */
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using XnaGame.Utillities;
using XnaGame;
using XnaGame.Engine;
using XnaGame.Renderables;
using XnaGame.Sounds;
using Microsoft.Xna.Framework.GamerServices;

namespace ShatterGame
{
    /// <summary>
    /// This is your typical game. It is a first person shooter with audio.
    /// </summary>
    public partial class ShatterGame : XnaGame.XnaGame
    {
        /// <summary>
        /// Content is loaded automatically at start of application.
        /// </summary>
        protected override void LoadContent()
        {
            // Base loading runs before this override adds any assets of its own.
            base.LoadContent();
            // The game starts in the menu state; the final SetUpForPressStart call arranges the
            // screen to match it.
            GameState = PlayState.ShowMenu;

            // Load Music
            BackGroundMusic = Content.Load<Song>(@"Audio/background");
            // Both songs are only loaded here; nothing in this method starts playback.
            BackGroundMusicMulti = Content.Load<Song>(@"Audio/background_2");

            // The engine has to exist first, because the wave bank and the sound bank constructors
            // both take it.
            GameAudioEngine = new AudioEngine(@"Content/ShatterGame.xgs");
            GameWaveBank = new WaveBank(GameAudioEngine, @"Content/WaveBank.xwb");
            GameSoundBank = new SoundBank(GameAudioEngine, @"Content/SoundBank.xsb");
            // This static bank is set before the first new Sound(...), so FiredSound and later
            // sounds can look up their cues by name.
            Sound.SoundBank = GameSoundBank;

            // Load Sounds
            FiredSound = new Sound("shot");

            // Every scene object attached later, such as BuyLabel, hangs under this root.
            SceneRoot = new GameObject();
            // The offsets -960 and 540 are half of 1920 and 1080, so a child at local (960, -540)
            // lands at the world origin; the HUD coordinates below (x up to 1737, y 1010) use the
            // same 1920 by 1080 range.
            SceneRoot.Position = new Vector3(-960f, 540f, 0);

            // The root is registered with the renderer once; later objects reach it only by
            // becoming its children.
            RenderManager.AddScene(SceneRoot);

            // Indices 0 to 4 are written, so _avatarGuns must hold at least five entries or this
            // throws IndexOutOfRangeException.
            for (int i = 0; i < 5; ++i)
            {
                // ContentManager caches by asset name, so all five guns receive the same Model
                // instance rather than five separate copies.
                _avatarGuns[i] = new Gun(Content.Load<Model>(@"Animations/Shotgun"));
                // The guns start hidden and are shown by other code.
                _avatarGuns[i].Visible = false;
            }

            // load all the textures
            LoadTexture(@"Art/Menu/single_player");
            LoadTexture(@"Art/Menu/shatter_logo_glow");
            LoadTexture(@"Art/Menu/shatter_logo");
            LoadTexture(@"Art/Menu/select");
            LoadTexture(@"Art/Menu/screen_size");
            LoadTexture(@"Art/Menu/press_start");
            LoadTexture(@"Art/Menu/menu_selector");
            LoadTexture(@"Art/Menu/menu_background");
            LoadTexture(@"Art/Menu/high_scores");
            LoadTexture(@"Art/Menu/exit");
            LoadTexture(@"Art/Menu/back");
            LoadTexture(@"Art/Menu/paused");
            LoadTexture(@"Art/cursor");
            LoadTexture(@"Art/game_pieces/blue");
            LoadTexture(@"Art/game_pieces/bullet_final");
            LoadTexture(@"Art/game_pieces/enemy_bullet");
            LoadTexture(@"Art/game_pieces/green");
            LoadTexture(@"Art/game_pieces/orange");
            LoadTexture(@"Art/game_pieces/pink");
            LoadTexture(@"Art/game_pieces/red");
            LoadTexture(@"Art/nopixel");
            LoadTexture(@"Art/game_pieces/fire");
            LoadTexture(@"Art/game_pieces/lightning");
            LoadTexture(@"Art/game_pieces/magnet");
            LoadTexture(@"Art/white_pixel");
            LoadTexture(@"Art/HUD/ammo_frame");
            LoadTexture(@"Art/fx/lightning_1");
            LoadTexture(@"Art/fx/lightning_2");
            LoadTexture(@"Art/fx/lightning_3");
            LoadTexture(@"Art/tree_scape/background");
            LoadTexture(@"Art/tree_scape/backmist_left");
            LoadTexture(@"Art/tree_scape/backmist_right");
            LoadTexture(@"Art/tree_scape/backtrees_left");
            LoadTexture(@"Art/tree_scape/backtrees_right");
            LoadTexture(@"Art/tree_scape/floor_right");
            LoadTexture(@"Art/tree_scape/frontmist_left");
            LoadTexture(@"Art/tree_scape/frontmist_right");
            LoadTexture(@"Art/tree_scape/fronttrees_left");
            LoadTexture(@"Art/tree_scape/fronttrees_right");
            LoadTexture(@"Art/Menu/blue_beam");
            LoadTexture(@"Art/Menu/blue_pad");
            LoadTexture(@"Art/Menu/green_beam");
            LoadTexture(@"Art/Menu/green_pad");
            LoadTexture(@"Art/Menu/red_beam");
            LoadTexture(@"Art/Menu/red_pad");
            LoadTexture(@"Art/Menu/yellow_beam");
            LoadTexture(@"Art/Menu/yellow_pad");
            LoadTexture(@"Art/HUD/multi_cursor_1");
            LoadTexture(@"Art/HUD/multi_cursor_2");
            LoadTexture(@"Art/HUD/multi_cursor_3");
            LoadTexture(@"Art/HUD/multi_cursor_4");
            LoadTexture(@"Art/city_scape/background_2");
            LoadTexture(@"Art/city_scape/city1_left");
            LoadTexture(@"Art/city_scape/city1_right");
            LoadTexture(@"Art/city_scape/building_1");
            LoadTexture(@"Art/city_scape/building_2");
            LoadTexture(@"Art/city_scape/building_3");
            LoadTexture(@"Art/city_scape/building_4");
            LoadTexture(@"Art/city_scape/building_5");
            LoadTexture(@"Art/city_scape/city3_left");
            LoadTexture(@"Art/city_scape/city3_right");
            LoadTexture(@"Art/city_scape/floor_left");
            LoadTexture(@"Art/city_scape/floor_right");
            LoadTexture(@"Art/city_scape/mist_left");
            LoadTexture(@"Art/city_scape/mist_right");
            LoadTexture(@"Art/city_scape/stars_left");
            LoadTexture(@"Art/city_scape/stars_right");
            LoadTexture(@"Art/fx/redglow");
            LoadTexture(@"Art/fx/greenglow");
            LoadTexture(@"Art/fx/blueglow");
            LoadTexture(@"Art/fx/pinkglow");
            LoadTexture(@"Art/fx/orangeglow");
            LoadTexture(@"Art/Menu/instructions_back");
            LoadTexture(@"Art/Menu/resume");
            LoadTexture(@"Art/Menu/quit_to_menu");
            LoadTexture(@"Art/Menu/wave_complete");
            LoadTexture(@"Art/doomsday_scape/background_city_left");
            LoadTexture(@"Art/doomsday_scape/background_city_right");
            LoadTexture(@"Art/doomsday_scape/background_green");
            LoadTexture(@"Art/doomsday_scape/buildings_back_left");
            LoadTexture(@"Art/doomsday_scape/buildings_back_right");
            LoadTexture(@"Art/doomsday_scape/buildings_front_left");
            LoadTexture(@"Art/doomsday_scape/buildings_front_right");
            LoadTexture(@"Art/doomsday_scape/fire_left");
            LoadTexture(@"Art/doomsday_scape/fire_right");
            LoadTexture(@"Art/doomsday_scape/fog_left");
            LoadTexture(@"Art/doomsday_scape/fog_right");
            LoadTexture(@"Art/doomsday_scape/ground_left");
            LoadTexture(@"Art/doomsday_scape/ground_right");
            LoadTexture(@"Art/doomsday_scape/smoke_left");
            LoadTexture(@"Art/doomsday_scape/smoke_right");
            LoadTexture(@"Art/Menu/instructions");
            LoadTexture(@"Art/Menu/buy_80");
            LoadTexture("Art/Menu/buy");
            LoadTexture("Art/Menu/multi_cancel");
            LoadTexture("Art/Menu/multi_ready");
            LoadTexture("Art/Menu/multi_start");
            LoadTexture(@"Art/Menu/wave_complete");
            LoadTexture(@"Art/fx/plasma");
            LoadTexture(@"Art/fx/portal_to_cityscape");
            LoadTexture(@"Art/Menu/game_over");
            LoadTexture(@"Art/Menu/save_score");
            LoadTexture(@"Art/Menu/multi_player");
            LoadTexture(@"Art/game_pieces/wing");
            LoadTexture(@"Art/medals/accuracy_bronze");
            LoadTexture(@"Art/medals/accuracy_silver");
            LoadTexture(@"Art/medals/accuracy_gold");
            LoadTexture(@"Art/medals/kill_bronze");
            LoadTexture(@"Art/medals/kill_silver");
            LoadTexture(@"Art/medals/kill_gold");
            LoadTexture(@"Art/medals/points_bronze");
            LoadTexture(@"Art/medals/points_silver");
            LoadTexture(@"Art/medals/points_gold");
            LoadTexture(@"Art/medals/powerup_bronze");
            LoadTexture(@"Art/medals/powerup_silver");
            LoadTexture(@"Art/medals/powerup_gold");
            LoadTexture(@"Art/medals/shatter_bronze");
            LoadTexture(@"Art/medals/shatter_silver");
            LoadTexture(@"Art/medals/shatter_gold");
            LoadTexture(@"Art/medals/wave_complete_bronze");
            LoadTexture(@"Art/medals/wave_complete_silver");
            LoadTexture(@"Art/medals/wave_complete_gold");
            LoadTexture(@"Art/fx/mortar_2");
            LoadTexture(@"Art/Medals/medal_background");
            LoadTexture(@"Art/HUD/fill_green_3");
            LoadTexture(@"Art/game_pieces/black_goo");
            LoadTexture(@"Art/fx/blackglow");
            LoadTexture(@"Art/game_pieces/stealth");
            LoadTexture(@"Art/game_pieces/enemy_1_small");
            LoadTexture(@"Art/medals/50_shatters");
            LoadTexture(@"Art/medals/100_shatters");
            LoadTexture(@"Art/medals/150_shatters");
            LoadTexture(@"Art/medals/blind_shot");
            LoadTexture(@"Art/medals/boss_destroyed");
            LoadTexture(@"Art/medals/enemies_shattered");
            LoadTexture(@"Art/medals/multi_shatter");
            LoadTexture(@"Art/medals/speed_runner");
            LoadTexture(@"Art/medals/stealth_shatter");
            LoadTexture(@"Art/medals/wave_completed");
            LoadTexture(@"Art/medals/stealth_shatter");
            LoadTexture(@"Art/medals/wave_mastered");
            LoadTexture(@"Art/medals/mass_pickup");
            LoadTexture(@"Art/medals/health_refilled");
            LoadTexture(@"Art/medals/beaten_up");
            LoadTexture(@"Art/medals/magnetic_pole");
            LoadTexture(@"Art/medals/rapid_fire");
            LoadTexture(@"Art/medals/regeneration");
            LoadTexture(@"Art/medals/10k_points");
            LoadTexture(@"Art/medals/25k_points");
            LoadTexture(@"Art/medals/zapped");
            LoadTexture(@"Art/medals/lightning_silver");
            LoadTexture(@"Art/fx/cityscape_ring");
            LoadTexture(@"Art/fx/doomsday_ring");
            LoadTexture(@"Art/fx/treescape_ring");
            LoadTexture(@"Art/fx/portal_to_cityscape");
            LoadTexture(@"Art/fx/portal_to_doomsday");
            LoadTexture(@"Art/fx/portal_to_treescape");
            LoadTexture(@"Art/HUD/health_blue");
            LoadTexture(@"Art/HUD/health_green");
            LoadTexture(@"Art/HUD/health_red");
            LoadTexture(@"Art/HUD/health_wire");
            LoadTexture(@"Art/HUD/health_yellow");
            LoadTexture(@"Art/Menu/upsell");
            // The label is built in every mode but joins the scene only in trial mode; in full
            // mode it exists without ever being drawn from here.
            BuyLabel = new SpriteObject(Textures["Art/Menu/buy_80"]);
            // Position and scale are set only when the label is attached, so in full mode it keeps
            // its default transform.
            if (IsTrialMode)
            {
                SceneRoot.AddChild(BuyLabel);
                // DepthBuy goes in z, which places the label among the other layers by depth.
                BuyLabel.Position = new Vector3(0, -3, DepthBuy);
                // The label is shrunk to 0.7 in x and y; z stays 1 so depth is not scaled.
                BuyLabel.Scale = new Vector3(.7f, .7f, 1);
            }

            // The run and hold-gun animations are loaded by asset path, like the textures.
            LoadCustomAvatarAnimation(@"Animations/Run");
            LoadCustomAvatarAnimation(@"Animations/HoldGun");

            // Load HUD Items
            HudFont = Content.Load<SpriteFont>(@"HUD");
            // All HUD text shares one SpriteFont instance.
            TextScore = new TextSprite(HudFont);
            TextWave = new TextSprite(HudFont);
            // TextEnemies is created but not positioned, given text or added to HudList here, so
            // it is not on the HUD until other code does that.
            TextEnemies = new TextSprite(HudFont);

            // Four name slots are filled by index 0 to 3, so _avatarNames needs at least four
            // entries.
            _avatarNames[0] = new TextSprite(HudFont);
            _avatarNames[1] = new TextSprite(HudFont);
            _avatarNames[2] = new TextSprite(HudFont);
            _avatarNames[3] = new TextSprite(HudFont);

            // Position the elements
            TextScore.Text = "SCORE: 4234234234";
            // The score and wave labels get initial text here and are updated by other code during
            // play.
            TextWave.Text = "WAVE: 34";
            TextScore.Position = new Vector3(26, 1010, DepthHUD);
            // Both labels share y 1010, with the score at the left (x 26) and the wave at the
            // right (x 1737).
            TextWave.Position = new Vector3(1737, 1010, DepthHUD);

            // The name labels sit on one row at y 500, spaced 400 apart: x = 200, 600, 1000, 1400.
            _avatarNames[0].Position = new Vector3(200, 500, DepthHUD);
            _avatarNames[1].Position = new Vector3(600, 500, DepthHUD);
            _avatarNames[2].Position = new Vector3(1000, 500, DepthHUD);
            _avatarNames[3].Position = new Vector3(1400, 500, DepthHUD);

            // The names stay hidden until other code shows them.
            _avatarNames[0].Visible = false;
            _avatarNames[1].Visible = false;
            _avatarNames[2].Visible = false;
            _avatarNames[3].Visible = false;

            // Add to HUD List
            RenderManager.HudList.Add(TextScore);
            RenderManager.HudList.Add(TextWave);
            RenderManager.HudList.Add(_avatarNames[0]);
            RenderManager.HudList.Add(_avatarNames[1]);
            RenderManager.HudList.Add(_avatarNames[2]);
            RenderManager.HudList.Add(_avatarNames[3]);

            // Each score slot gets a name sprite and a score sprite, so TextPlayerNames and
            // TextPlayerScores must each hold at least MaxScores entries.
            for (int i = 0; i < MaxScores; ++i)
            {
                TextPlayerNames[i] = new TextSprite(HudFont);
                TextPlayerScores[i] = new TextSprite(HudFont);

                // The score table starts hidden; with MaxScores of 0 the loop is skipped and no
                // table sprites exist.
                TextPlayerScores[i].Visible = false;
                TextPlayerNames[i].Visible = false;

                // The name is added before the score for each slot, so HudList holds the pairs
                // interleaved: name 0, score 0, name 1, and so on.
                RenderManager.HudList.Add(TextPlayerNames[i]);
                RenderManager.HudList.Add(TextPlayerScores[i]);
            }

            // Create Actors
            CreateSprites();

            // Load Camera
            RenderManager.Camera = new Camera(Camera.CameraStyle.Orthographic);

            // This cue is looked up through Sound.SoundBank, the bank created against
            // GameAudioEngine at the start of LoadContent.
            PortalCloseSound = new Sound("portal_close");
            // This runs last because it may use any texture, sprite, sound or the camera created
            // above.
            SetUpForPressStart();
        }
    }
}
