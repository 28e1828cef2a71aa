/*
 * Builds every scene object the game uses, once. These include the backgrounds, title art,
 * dialogs, portals, the four-slot multiplayer lobby sprites, the HUDs, the medals and effects, and
 * fixed-size pools of enemies, glows, power-ups, ammo, bullets and lightning. Each object is
 * created from a texture looked up by path in Textures, then positioned and often hidden. It is
 * then either attached to SceneRoot, stored under a string key in GameObjects, or kept in one of
 * the class's fields or lists, where other parts of the class find it later. The pool lists are
 * only appended to, and several steps index into them from zero, so they are expected to start
 * empty.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XnaGame;
using XnaGame.Renderables;
using XnaGame.Utillities;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using XnaGame.Sounds;
using ShatterGame.Dialogs;

namespace ShatterGame
{
    public partial class ShatterGame : XnaGame.XnaGame
    {
        /// <summary>
        /// Every texture path used below must already be loaded into Textures before this runs.
        /// Nothing here clears the pool lists before adding to them, so a second call would append
        /// another full set of enemies, glows, bullets, ammo, power-ups, puffs, medals and bolts
        /// behind the first.
        /// </summary>
        protected void CreateSprites()
        {
            // All three backgrounds are built from the same texture. Only DoomBack is given a
            // depth and attached to SceneRoot here. TreeBack and CityBack are reachable only
            // through their GameObjects keys.
            TreeBack tb = new TreeBack(Textures["Art/nopixel"]);
            CityBack cb = new CityBack(Textures["Art/nopixel"]);
            DoomBack db = new DoomBack(Textures["Art/nopixel"]);
            db.Position = new Vector3(0.0f, 0.0f, DepthBackGround);

            SceneRoot.AddChild(db);

            // These string keys are how the rest of the class looks the objects up, so renaming a
            // key means changing every lookup that uses it.
            GameObjects["TreeBack"]    = tb;
            GameObjects["CityBack"]    = cb;
            GameObjects["DoomBack"]    = db;

            // The logo is scaled to 80% in X and Y, with Z left at 1, and sits at the menu depth,
            // not the cursor depth used by the prompts below.
            SpriteObject logo = new SpriteObject(Textures["Art/Menu/shatter_logo"]);
            logo.Position = new Vector3(559, -20, DepthMenu);
            logo.Scale = new Vector3(0.8f, 0.8f, 1.0f);
            SceneRoot.AddChild(logo);

            // The medal sound is created here alongside the sprites and identified only by the
            // name string passed in.
            _TrophySound = new Sound("medals_gameplay");

            SpriteObject pressStart = new SpriteObject(Textures["Art/Menu/press_start"]);
            SceneRoot.AddChild(pressStart); 

            SpriteObject pressScreenScale = new SpriteObject(Textures["Art/Menu/screen_size"]);
            SceneRoot.AddChild(pressScreenScale);

            // Both prompts use DepthCursor, the same depth the main menu is given below. Positions
            // are assigned after attaching, which changes only where they appear.
            pressScreenScale.Position = new Vector3(433, -855, DepthCursor);
            pressStart.Position       = new Vector3(771, -760, DepthCursor);

            // The main menu sits at DepthCursor, while every other dialog in this method uses
            // DepthBuy. It is not attached to SceneRoot here and is registered as "MainMenu"
            // further down.
            MenuDialog mainMenu = new MenuDialog();
            mainMenu.Position = new Vector3(960, -635, DepthCursor);
            // The pivot is half the box's width and minus half its height. For a box from (0,
            // -400) to (800, 0) that gives (400, -200), the centre under the same negative-Y
            // convention the portals use. Because only Max minus Min is used, the result is a
            // size-based offset rather than an absolute coordinate.
            mainMenu.Pivot = new Vector3((mainMenu.WorldBoundingBox.Max.X - mainMenu.WorldBoundingBox.Min.X) / 2, 
                                         (mainMenu.WorldBoundingBox.Min.Y - mainMenu.WorldBoundingBox.Max.Y) / 2, 0.0f);

            // The upsell dialog is registered and hidden but not attached to SceneRoot in this
            // method.
            UpsellDialog upsell = new UpsellDialog();
            upsell.Position = new Vector3(960, -635, DepthBuy);
            upsell.Pivot = new Vector3(
                (upsell.WorldBoundingBox.Max.X - upsell.WorldBoundingBox.Min.X) / 2,
                (upsell.WorldBoundingBox.Min.Y - upsell.WorldBoundingBox.Max.Y) / 2,
                0.0f);
            GameObjects["Upsell"] = upsell;
            upsell.Visible = false;

            // The instructions dialog is attached and then hidden, so it stays in the scene until
            // something sets Visible again.
            InstructionsDialog instructions = new InstructionsDialog();
            instructions.Position = new Vector3(960, -635, DepthBuy);
            instructions.Pivot = new Vector3(
                (instructions.WorldBoundingBox.Max.X - instructions.WorldBoundingBox.Min.X) / 2,
                (instructions.WorldBoundingBox.Min.Y - instructions.WorldBoundingBox.Max.Y) / 2,
                0.0f);
            SceneRoot.AddChild(instructions);
            instructions.Visible = false;

            // The high-score dialog is hidden but not attached here. It is registered as
            // "HighScores" with the other dialogs further down.
            HighScoresDialog highScores = new HighScoresDialog();
            highScores.Position = new Vector3(960, -635, DepthBuy);
            highScores.Pivot = new Vector3(
                (highScores.WorldBoundingBox.Max.X - highScores.WorldBoundingBox.Min.X) / 2,
                (highScores.WorldBoundingBox.Min.Y - highScores.WorldBoundingBox.Max.Y) / 2,
                0.0f);
            highScores.Visible = false;

            // Unlike its neighbours, the game-over dialog is neither attached nor given a Visible
            // setting here. Only its position, pivot and the "GameOver" key are set.
            GameOverDialog gameOver = new GameOverDialog();
            gameOver.Position = new Vector3(960, -635, DepthBuy);
            gameOver.Pivot = new Vector3(
                (gameOver.WorldBoundingBox.Max.X - gameOver.WorldBoundingBox.Min.X) / 2,
                (gameOver.WorldBoundingBox.Min.Y - gameOver.WorldBoundingBox.Max.Y) / 2,
                0.0f);

            // The wave-complete dialog is attached and hidden, the same as the instructions.
            WaveComplete waveComplete = new WaveComplete();
            waveComplete.Position = new Vector3(960, -635, DepthBuy);
            waveComplete.Pivot = new Vector3(
                (waveComplete.WorldBoundingBox.Max.X - waveComplete.WorldBoundingBox.Min.X) / 2,
                (waveComplete.WorldBoundingBox.Min.Y - waveComplete.WorldBoundingBox.Max.Y) / 2,
                0.0f);
            SceneRoot.AddChild(waveComplete);
            waveComplete.Visible = false;

            // The paused dialog uses Y -535, 100 units above the -635 shared by the other dialogs.
            // It is not attached or hidden here.
            PausedDialog pausedDialog = new PausedDialog();
            pausedDialog.Position = new Vector3(960, -535, DepthBuy);
            pausedDialog.Pivot = new Vector3((pausedDialog.WorldBoundingBox.Max.X - pausedDialog.WorldBoundingBox.Min.X) / 2,
                                             (pausedDialog.WorldBoundingBox.Min.Y - pausedDialog.WorldBoundingBox.Max.Y) / 2,
                                             0.0f);

            // Each portal pairs a portal texture with a matching ring texture and is kept in its
            // own field. None of the three is attached to SceneRoot in this method.
            CityScapePortal = new Portal( Textures["Art/fx/portal_to_cityscape"], 
                                          Textures["Art/fx/cityscape_ring"] );
            TreeScapePortal = new Portal( Textures["Art/fx/portal_to_treescape"], 
                                          Textures["Art/fx/treescape_ring"] );
            DoomScapePortal = new Portal( Textures["Art/fx/portal_to_doomsday"], 
                                          Textures["Art/fx/doomsday_ring"] );
            // A portal's Width and Height are floats, so odd sizes keep the half-pixel: a width
            // of 301 gives 150.5, not 150. The negative Y places the pivot half the height below
            // the top edge, which puts it at the portal's centre.
            DoomScapePortal.Pivot = new Vector3(DoomScapePortal.Width / 2,
                                                -DoomScapePortal.Height / 2,
                                                0);
            TreeScapePortal.Pivot = new Vector3(TreeScapePortal.Width / 2,
                                                -TreeScapePortal.Height / 2,
                                                0);
            CityScapePortal.Pivot = new Vector3(CityScapePortal.Width / 2,
                                                -CityScapePortal.Height / 2,
                                                0);

            // NukeSprite sits at the origin at depth 0, with its texture stretched by 900 in X and
            // 930 in Y. It starts hidden.
            NukeSprite = new SpriteObject(Textures["Art/white_pixel"]);
            NukeSprite.Position = new Vector3(0, 0, 0); 
            NukeSprite.Scale = new Vector3(900.0f, 930.0f, 1.0f);
            SceneRoot.AddChild(NukeSprite);
            NukeSprite.Visible = false;
            // Slot order is 0 yellow, 1 green, 2 red and 3 blue. The markers and health HUDs below
            // follow the same order, so index i in every per-player array refers to the same
            // player slot.
            _multiPads[0] = new SpriteObject(Textures["Art/Menu/yellow_pad"]);
            _multiGlow[0] = new SpriteObject(Textures["Art/Menu/yellow_beam"]);
            _multiPads[1] = new SpriteObject(Textures["Art/Menu/green_pad"]);
            _multiGlow[1] = new SpriteObject(Textures["Art/Menu/green_beam"]);
            _multiPads[2] = new SpriteObject(Textures["Art/Menu/red_pad"]);
            _multiGlow[2] = new SpriteObject(Textures["Art/Menu/red_beam"]);
            _multiPads[3] = new SpriteObject(Textures["Art/Menu/blue_pad"]);
            _multiGlow[3] = new SpriteObject(Textures["Art/Menu/blue_beam"]);
            
            // The four slots share one texture per label, but each needs its own object so each
            // can have its own position and visibility.
            _multiReady[0] = new SpriteObject(Textures["Art/Menu/multi_ready"]);
            _multiReady[1] = new SpriteObject(Textures["Art/Menu/multi_ready"]);
            _multiReady[2] = new SpriteObject(Textures["Art/Menu/multi_ready"]);
            _multiReady[3] = new SpriteObject(Textures["Art/Menu/multi_ready"]);
            _multiStart[0] = new SpriteObject(Textures["Art/Menu/multi_start"]);
            _multiStart[1] = new SpriteObject(Textures["Art/Menu/multi_start"]);
            _multiStart[2] = new SpriteObject(Textures["Art/Menu/multi_start"]);
            _multiStart[3] = new SpriteObject(Textures["Art/Menu/multi_start"]);
            _multiCancel[0] = new SpriteObject(Textures["Art/Menu/multi_cancel"]);
            _multiCancel[1] = new SpriteObject(Textures["Art/Menu/multi_cancel"]);
            _multiCancel[2] = new SpriteObject(Textures["Art/Menu/multi_cancel"]);
            _multiCancel[3] = new SpriteObject(Textures["Art/Menu/multi_cancel"]);

            _multiReady[0] = new SpriteObject(Textures["Art/Menu/multi_ready"]);
            _multiReady[1] = new SpriteObject(Textures["Art/Menu/multi_ready"]);
            _multiReady[2] = new SpriteObject(Textures["Art/Menu/multi_ready"]);
            _multiReady[3] = new SpriteObject(Textures["Art/Menu/multi_ready"]);

            // There are five cursors. Indices 0 to 3 are the per-player cursors, and index 4 uses
            // the single-player cursor texture. Only the first four are scaled to 0.7 below, so
            // index 4 keeps its default scale. None of them is attached to SceneRoot here.
            _playerCusors[0] = new SpriteObject(Textures["Art/HUD/multi_cursor_1"]);
            _playerCusors[1] = new SpriteObject(Textures["Art/HUD/multi_cursor_2"]);
            _playerCusors[2] = new SpriteObject(Textures["Art/HUD/multi_cursor_3"]);
            _playerCusors[3] = new SpriteObject(Textures["Art/HUD/multi_cursor_4"]);
            _playerCusors[4] = new SpriteObject(Textures["Art/cursor"]);

            // The markers reuse the pad textures at half scale. They are separate objects, so
            // hiding or moving a marker does not affect its pad.
            _multiMarkers[0] = new SpriteObject(Textures["Art/Menu/yellow_pad"]);
            _multiMarkers[1] = new SpriteObject(Textures["Art/Menu/green_pad"]);
            _multiMarkers[2] = new SpriteObject(Textures["Art/Menu/red_pad"]);
            _multiMarkers[3] = new SpriteObject(Textures["Art/Menu/blue_pad"]);
            _playerCusors[0].Scale = new Vector3(0.7f, 0.7f, 1.0f);
            _playerCusors[1].Scale = new Vector3(0.7f, 0.7f, 1.0f);
            _playerCusors[2].Scale = new Vector3(0.7f, 0.7f, 1.0f);
            _playerCusors[3].Scale = new Vector3(0.7f, 0.7f, 1.0f);

            _multiMarkers[0].Scale = new Vector3(0.5f, 0.5f, 1.0f);
            _multiMarkers[1].Scale = new Vector3(0.5f, 0.5f, 1.0f);
            _multiMarkers[2].Scale = new Vector3(0.5f, 0.5f, 1.0f);
            _multiMarkers[3].Scale = new Vector3(0.5f, 0.5f, 1.0f);

            // Every lobby label and marker starts hidden. Other code decides which of them a slot
            // shows.
            _multiReady[0].Visible = false;
            _multiReady[1].Visible = false;
            _multiReady[2].Visible = false;
            _multiReady[3].Visible = false;

            _multiCancel[0].Visible = false;
            _multiCancel[1].Visible = false;
            _multiCancel[2].Visible = false;
            _multiCancel[3].Visible = false;

            _multiStart[0].Visible = false;
            _multiStart[1].Visible = false;
            _multiStart[2].Visible = false;
            _multiStart[3].Visible = false;

            _multiReady[0].Visible = false;
            _multiReady[1].Visible = false;
            _multiReady[2].Visible = false;
            _multiReady[3].Visible = false;

            _multiMarkers[0].Visible = false;
            _multiMarkers[1].Visible = false;
            _multiMarkers[2].Visible = false;
            _multiMarkers[3].Visible = false;

            // The lobby is laid out in three rows. The labels are at Y -973 and the pads at Y
            // -883. The glows are at Y -452, except the red slot at -462. The labels' X values
            // differ slightly so that each one lines up under its own pad column. The glows use an
            // explicit depth instead of one of the named depth constants.
            _multiStart[0].Position = new Vector3(200, -973, DepthMenu);
            _multiStart[1].Position = new Vector3(620, -973, DepthMenu);
            _multiStart[2].Position = new Vector3(1098, -973, DepthMenu);
            _multiStart[3].Position = new Vector3(1525, -973, DepthMenu);
            _multiReady[0].Position = new Vector3(220, -973, DepthMenu);
            _multiReady[1].Position = new Vector3(635, -973, DepthMenu);
            _multiReady[2].Position = new Vector3(1105, -973, DepthMenu);
            _multiReady[3].Position = new Vector3(1518, -973, DepthMenu);
            _multiCancel[0].Position = new Vector3(210, -973, DepthMenu);
            _multiCancel[1].Position = new Vector3(625, -973, DepthMenu);
            _multiCancel[2].Position = new Vector3(1095, -973, DepthMenu);
            _multiCancel[3].Position = new Vector3(1508, -973, DepthMenu);
            _multiPads[0].Position = new Vector3(200, -883, DepthMenu);
            _multiGlow[0].Position = new Vector3(241, -452, -8799);
            _multiPads[1].Position = new Vector3(600, -883, DepthMenu);
            _multiGlow[1].Position = new Vector3(637, -452, -8799);
            _multiPads[2].Position = new Vector3(1080, -883, DepthMenu);
            _multiGlow[2].Position = new Vector3(1117, -462, -8799);
            _multiPads[3].Position = new Vector3(1500, -883, DepthMenu);
            _multiGlow[3].Position = new Vector3(1547, -452, -8799);
            // The count of 4 matches the four slots filled above. Each pad and its glow are
            // attached together and then hidden.
            for (int i = 0; i < 4; ++i)
            {
                SceneRoot.AddChild(_multiPads[i]);
                SceneRoot.AddChild(_multiGlow[i]);
                _multiPads[i].Visible = false;
                _multiGlow[i].Visible = false;
            }

            // The markers and the ready, start and cancel labels are attached after the pads and
            // glows, already hidden by the steps above.
            SceneRoot.AddChild(_multiMarkers[0]);
            SceneRoot.AddChild(_multiMarkers[1]);
            SceneRoot.AddChild(_multiMarkers[2]);
            SceneRoot.AddChild(_multiMarkers[3]);

            SceneRoot.AddChild(_multiReady[0]);
            SceneRoot.AddChild(_multiReady[1]);
            SceneRoot.AddChild(_multiReady[2]);
            SceneRoot.AddChild(_multiReady[3]);

            SceneRoot.AddChild(_multiStart[0]);
            SceneRoot.AddChild(_multiStart[1]);
            SceneRoot.AddChild(_multiStart[2]);
            SceneRoot.AddChild(_multiStart[3]);

            SceneRoot.AddChild(_multiCancel[0]);
            SceneRoot.AddChild(_multiCancel[1]);
            SceneRoot.AddChild(_multiCancel[2]);
            SceneRoot.AddChild(_multiCancel[3]);

            // Slots 0 to 3 use the shared health frame with a fill in the player's colour, in the
            // same order as the pads. Slot 4 pairs the ammo frame with a green fill. All five are
            // attached and start hidden.
            _playerHUDs[0] = new PlayerHud(Textures["Art/HUD/health_wire"], Textures["Art/HUD/health_yellow"]);
            _playerHUDs[1] = new PlayerHud(Textures["Art/HUD/health_wire"], Textures["Art/HUD/health_green"]);
            _playerHUDs[2] = new PlayerHud(Textures["Art/HUD/health_wire"], Textures["Art/HUD/health_red"]);
            _playerHUDs[3] = new PlayerHud(Textures["Art/HUD/health_wire"], Textures["Art/HUD/health_blue"]);
            _playerHUDs[4] = new PlayerHud(Textures["Art/HUD/ammo_frame"], Textures["Art/HUD/fill_green_3"]);
            SceneRoot.AddChild(_playerHUDs[0]);
            SceneRoot.AddChild(_playerHUDs[1]);
            SceneRoot.AddChild(_playerHUDs[2]);
            SceneRoot.AddChild(_playerHUDs[3]);
            SceneRoot.AddChild(_playerHUDs[4]);
            _playerHUDs[0].Visible = false;
            _playerHUDs[1].Visible = false;
            _playerHUDs[2].Visible = false;
            _playerHUDs[3].Visible = false;
            _playerHUDs[4].Visible = false;

            // One list is created for each of the 21 medal types. The loop further down adds to
            // each list by type, so any new type needs its list created here first.
            _medals[Medal.MedalType.FiftyShatters]  = new List<Medal>();
            _medals[Medal.MedalType.HundredShatters]= new List<Medal>();
            _medals[Medal.MedalType.OneFiftyShatters] = new List<Medal>();
            _medals[Medal.MedalType.BlindShot] = new List<Medal>();
            _medals[Medal.MedalType.BossDestroyed] = new List<Medal>();
            _medals[Medal.MedalType.AllShattered] = new List<Medal>();
            _medals[Medal.MedalType.MultiShatter] = new List<Medal>();
            _medals[Medal.MedalType.SpeedRunner] = new List<Medal>();
            _medals[Medal.MedalType.StealthShatter] = new List<Medal>();
            _medals[Medal.MedalType.WaveComplete] = new List<Medal>();
            _medals[Medal.MedalType.WaveMastered] = new List<Medal>();
            _medals[Medal.MedalType.WaveMastered2] = new List<Medal>();
            _medals[Medal.MedalType.MassPickUp] = new List<Medal>();
            _medals[Medal.MedalType.TenPoints] = new List<Medal>();
            _medals[Medal.MedalType.TwentyFivePoints] = new List<Medal>();
            _medals[Medal.MedalType.Zapped] = new List<Medal>();
            _medals[Medal.MedalType.HealthRefilled] = new List<Medal>();
            _medals[Medal.MedalType.BeatenUp] = new List<Medal>();
            _medals[Medal.MedalType.MagneticPole] = new List<Medal>();
            _medals[Medal.MedalType.RapidFire] = new List<Medal>();
            _medals[Medal.MedalType.Regeneration] = new List<Medal>();

            // Each type also gets one label sprite. WaveMastered and WaveMastered2 share the same
            // label texture. None of the labels is attached to SceneRoot here.
            _medalLabels[Medal.MedalType.FiftyShatters] = new SpriteObject(Textures["Art/medals/50_shatters"]);
            _medalLabels[Medal.MedalType.HundredShatters] = new SpriteObject(Textures["Art/medals/100_shatters"]);
            _medalLabels[Medal.MedalType.OneFiftyShatters] = new SpriteObject(Textures["Art/medals/150_shatters"]);
            _medalLabels[Medal.MedalType.BlindShot] = new SpriteObject(Textures["Art/medals/blind_shot"]);
            _medalLabels[Medal.MedalType.BossDestroyed] = new SpriteObject(Textures["Art/medals/boss_destroyed"]);
            _medalLabels[Medal.MedalType.AllShattered] = new SpriteObject(Textures["Art/medals/enemies_shattered"]);
            _medalLabels[Medal.MedalType.MultiShatter] = new SpriteObject(Textures["Art/medals/multi_shatter"]);
            _medalLabels[Medal.MedalType.SpeedRunner] = new SpriteObject(Textures["Art/medals/speed_runner"]);
            _medalLabels[Medal.MedalType.StealthShatter] = new SpriteObject(Textures["Art/medals/stealth_shatter"]);
            _medalLabels[Medal.MedalType.WaveComplete] = new SpriteObject(Textures["Art/medals/wave_completed"]);
            _medalLabels[Medal.MedalType.WaveMastered] = new SpriteObject(Textures["Art/medals/wave_mastered"]);
            _medalLabels[Medal.MedalType.WaveMastered2] = new SpriteObject(Textures["Art/medals/wave_mastered"]);
            _medalLabels[Medal.MedalType.MassPickUp] = new SpriteObject(Textures["Art/medals/mass_pickup"]);
            _medalLabels[Medal.MedalType.TenPoints] = new SpriteObject(Textures["Art/medals/10k_points"]);
            _medalLabels[Medal.MedalType.TwentyFivePoints] = new SpriteObject(Textures["Art/medals/25k_points"]);
            _medalLabels[Medal.MedalType.Zapped] = new SpriteObject(Textures["Art/medals/zapped"]);
            _medalLabels[Medal.MedalType.HealthRefilled] = new SpriteObject(Textures["Art/medals/health_refilled"]);
            _medalLabels[Medal.MedalType.BeatenUp] = new SpriteObject(Textures["Art/medals/beaten_up"]);
            _medalLabels[Medal.MedalType.MagneticPole] = new SpriteObject(Textures["Art/medals/magnetic_pole"]);
            _medalLabels[Medal.MedalType.RapidFire] = new SpriteObject(Textures["Art/medals/rapid_fire"]);
            _medalLabels[Medal.MedalType.Regeneration] = new SpriteObject(Textures["Art/medals/regeneration"]);

            // The loop runs 27 times across 21 types, which pre-creates 567 Medal objects. Several
            // types share an icon texture; for example, points_gold backs StealthShatter,
            // MassPickUp and Regeneration. Only the type argument tells those medals apart.
            for (int i = 0; i < 27; ++i)
            {
                _medals[Medal.MedalType.FiftyShatters].Add(new Medal(Textures["Art/medals/accuracy_bronze"], Medal.MedalType.FiftyShatters));
                _medals[Medal.MedalType.HundredShatters].Add(new Medal(Textures["Art/medals/accuracy_silver"], Medal.MedalType.HundredShatters));
                _medals[Medal.MedalType.OneFiftyShatters].Add(new Medal(Textures["Art/medals/accuracy_gold"], Medal.MedalType.OneFiftyShatters));
                _medals[Medal.MedalType.BlindShot].Add(new Medal(Textures["Art/medals/kill_bronze"], Medal.MedalType.BlindShot));
                _medals[Medal.MedalType.BossDestroyed].Add(new Medal(Textures["Art/medals/kill_silver"], Medal.MedalType.BossDestroyed));
                _medals[Medal.MedalType.AllShattered].Add(new Medal(Textures["Art/medals/kill_gold"], Medal.MedalType.AllShattered));
                _medals[Medal.MedalType.MultiShatter].Add(new Medal(Textures["Art/medals/points_bronze"], Medal.MedalType.MultiShatter));
                _medals[Medal.MedalType.SpeedRunner].Add(new Medal(Textures["Art/medals/points_silver"], Medal.MedalType.SpeedRunner));
                _medals[Medal.MedalType.StealthShatter].Add(new Medal(Textures["Art/medals/points_gold"], Medal.MedalType.StealthShatter));
                _medals[Medal.MedalType.WaveComplete].Add(new Medal(Textures["Art/medals/shatter_bronze"], Medal.MedalType.WaveComplete));
                _medals[Medal.MedalType.WaveMastered].Add(new Medal(Textures["Art/medals/shatter_silver"], Medal.MedalType.WaveMastered));
                _medals[Medal.MedalType.WaveMastered2].Add(new Medal(Textures["Art/medals/shatter_gold"], Medal.MedalType.WaveMastered2));
                _medals[Medal.MedalType.MassPickUp].Add(new Medal(Textures["Art/medals/points_gold"], Medal.MedalType.MassPickUp));
                _medals[Medal.MedalType.TenPoints].Add(new Medal(Textures["Art/medals/powerup_bronze"], Medal.MedalType.TenPoints));
                _medals[Medal.MedalType.TwentyFivePoints].Add(new Medal(Textures["Art/medals/powerup_silver"], Medal.MedalType.TwentyFivePoints));
                _medals[Medal.MedalType.Zapped].Add(new Medal(Textures["Art/medals/lightning_silver"], Medal.MedalType.Zapped));
                _medals[Medal.MedalType.HealthRefilled].Add(new Medal(Textures["Art/medals/points_silver"], Medal.MedalType.HealthRefilled));
                _medals[Medal.MedalType.BeatenUp].Add(new Medal(Textures["Art/medals/accuracy_silver"], Medal.MedalType.BeatenUp));
                _medals[Medal.MedalType.MagneticPole].Add(new Medal(Textures["Art/medals/shatter_silver"], Medal.MedalType.MagneticPole));
                _medals[Medal.MedalType.RapidFire].Add(new Medal(Textures["Art/medals/shatter_silver"], Medal.MedalType.RapidFire));
                _medals[Medal.MedalType.Regeneration].Add(new Medal(Textures["Art/medals/points_gold"], Medal.MedalType.Regeneration));
            }
           

            // The plasma sprite is pivoted at its centre, using the same half-width,
            // minus-half-height pattern as the portals.
            SpriteObject plasma = new SpriteObject(Textures["Art/fx/plasma"]);
            SceneRoot.AddChild(plasma);
            plasma.Position = new Vector3(600, -800, DepthPortals);
            plasma.Visible = false;
            plasma.Pivot = new Vector3(plasma.Width / 2, -plasma.Height / 2,0);

            // The second plasma is a separate object made from the same texture and placed at the
            // same spot, so the two can be shown or moved independently.
            SpriteObject plasma2 = new SpriteObject(Textures["Art/fx/plasma"]);
            SceneRoot.AddChild(plasma2);
            plasma2.Position = new Vector3(600, -800, DepthPortals);
            plasma2.Visible = false;
            plasma2.Pivot = new Vector3(plasma.Width / 2, -plasma.Height / 2, 0);

            GameObjects["Plasma"] = plasma;
            GameObjects["Plasma2"] = plasma2;
            
            // This standalone portal sprite reuses the cityscape portal texture. Its pivot takes
            // half the width but the full negative height, which puts it at the middle of the
            // bottom edge instead of the centre.
            SpriteObject portal = new SpriteObject(Textures["Art/fx/portal_to_cityscape"]);
            SceneRoot.AddChild(portal);
            portal.Position = new Vector3(600, -800, DepthPortals);
            GameObjects["Portal"] = portal;
            portal.Visible = false;
            portal.Pivot = new Vector3(portal.Width / 2, -portal.Height, 0);


            // The remaining objects are registered here rather than where they were created.
            // GameObjects holds references, so setup done above still applies to what is stored.
            GameObjects["Logo"] = logo;
            GameObjects["MainMenu"] = mainMenu;
            GameObjects["PressStart"] = pressStart;
            GameObjects["ScalingText"] = pressScreenScale;
            GameObjects["PausedDialog"] = pausedDialog;
            GameObjects["Instructions"] = instructions;
            GameObjects["WaveComplete"] = waveComplete;
            GameObjects["GameOver"] = gameOver;
            GameObjects["HighScores"] = highScores;

            // Fifty puff glows are pooled in their own list. They are not hidden or attached here,
            // and they have no matching enemy entries, so they sit outside the enemy/glow pairing
            // below.
            for (int i = 0; i < 50; ++i)
            {
                _puffs.Add(new Glow(Textures["Art/fx/mortar_2"], Enemy.EnemyType.Puff));
            }

            // Ten D9 enemies are pooled. Every enemy pushed onto _enemies has a glow
            // of the same type pushed onto _glows in the same iteration, so index i in both lists
            // always refers to a matching enemy and glow. Any new enemy type added below must keep
            // this pairing or every later index shifts out of step.
            for (int i = 0; i < 10; ++i)
            {
                Enemy enemy = new Enemy(Textures["Art/game_pieces/black_goo"], Enemy.EnemyType.D9);
                _enemies.Add(enemy);
                enemy.Visible = false;
                _glows.Add(new Glow(Textures["Art/fx/blackglow"], Enemy.EnemyType.D9));
            }
            // After the D9 block, the fixed pools add 20 Stealth, 40 Speedy and 15 each of Green,
            // Orange, Blue, Pink and Red, so _enemies and _glows each hold 145 entries, assuming
            // both lists start empty.
            for (int i = 0; i < 20; ++i)
            {
                Enemy enemy = new Enemy(Textures["Art/game_pieces/stealth"], Enemy.EnemyType.Stealth);
                _enemies.Add(enemy);
                enemy.Visible = false;
                _glows.Add(new Glow(Textures["Art/fx/blackglow"], Enemy.EnemyType.Stealth));
            }
            for (int i = 0; i < 15; ++i)
            {
                Enemy enemy = new Enemy(Textures["Art/game_pieces/green"], Enemy.EnemyType.Green);
                _enemies.Add(enemy);
                enemy.Visible = false;
                _glows.Add(new Glow(Textures["Art/fx/greenglow"], Enemy.EnemyType.Green));
            }
            for (int i = 0; i < 15; ++i)
            {
                Enemy enemy = new Enemy(Textures["Art/game_pieces/orange"], Enemy.EnemyType.Orange);
                _enemies.Add(enemy);
                enemy.Visible = false;
                _glows.Add(new Glow(Textures["Art/fx/orangeglow"], Enemy.EnemyType.Orange));
            }
            for (int i = 0; i < 40; ++i)
            {
                Enemy enemy = new Enemy(Textures["Art/game_pieces/enemy_1_small"], Enemy.EnemyType.Speedy);
                _enemies.Add(enemy);
                enemy.Visible = false;
                _glows.Add(new Glow(Textures["Art/fx/orangeglow"], Enemy.EnemyType.Speedy));
            }
            for (int i = 0; i < 15; ++i)
            {
                Enemy enemy = new Enemy(Textures["Art/game_pieces/blue"], Enemy.EnemyType.Blue);
                _enemies.Add(enemy);
                enemy.Visible = false;
                _glows.Add(new Glow(Textures["Art/fx/blueglow"], Enemy.EnemyType.Blue));
            }
            for (int i = 0; i < 15; ++i)
            {
                Enemy enemy = new Enemy(Textures["Art/game_pieces/pink"], Enemy.EnemyType.Pink);
                _enemies.Add(enemy);
                enemy.Visible = false;
                _glows.Add(new Glow(Textures["Art/fx/pinkglow"], Enemy.EnemyType.Pink));
            }
            for (int i = 0; i < 15; ++i)
            {
                Enemy enemy = new Enemy(Textures["Art/game_pieces/red"], Enemy.EnemyType.Red);
                _enemies.Add(enemy);
                enemy.Visible = false;
                _glows.Add(new Glow(Textures["Art/fx/redglow"], Enemy.EnemyType.Red));
            }

            // Each power-up pool holds 5 items. Indexing with i hides the item just added only if
            // the list was empty on entry.
            for (int i = 0; i < 5; ++i)
            {
                _firePower.Add(new PowerUp(Textures["Art/game_pieces/fire"], PowerUp.PowerUpType.Fire));
                _firePower[i].Visible = false;
            }

            for (int i = 0; i < 5; ++i)
            {
                _lightningPower.Add(new PowerUp(Textures["Art/game_pieces/lightning"], PowerUp.PowerUpType.Lightning));
                _lightningPower[i].Visible = false;
            }

            for (int i = 0; i < 5; ++i)
            {
                _sandalPower.Add(new PowerUp(Textures["Art/game_pieces/wing"], PowerUp.PowerUpType.Sandal));
                _sandalPower[i].Visible = false;
            }

            for (int i = 0; i < 5; ++i)
            {
                _magnetPower.Add(new PowerUp(Textures["Art/game_pieces/magnet"], PowerUp.PowerUpType.Magnet));
                _magnetPower[i].Visible = false;
            }

            // Two hundred ammo pickups are pooled and hidden. They share the texture used by the
            // player bullets below.
            for (int i = 0; i < 200; ++i)
            {
                Ammo ammo = new Ammo(Textures["Art/game_pieces/bullet_final"]);
                _ammo.Add(ammo);
                ammo.Visible = false;
            }

            // Each pass adds one player bullet and one enemy bullet, so both pools grow to 200 in
            // step. All of them start hidden.
            for (int i = 0; i < 200; ++i)
            {
                Bullet enemyBullet = new Bullet(Textures["Art/game_pieces/enemy_bullet"]);
                Bullet playerBullet = new Bullet(Textures["Art/game_pieces/bullet_final"]);
                _bullets.Add(playerBullet);
                _enemyBullets.Add(enemyBullet);
                enemyBullet.Visible = false;
                playerBullet.Visible = false;
            }

            // i % 3 cycles 0, 1, 2, so the six bolts use lightning_1, lightning_2, lightning_3 and
            // then repeat, giving two of each. The bolt at index i uses texture number (i % 3) +
            // 1. Every bolt is attached and starts hidden.
            for (int i = 0; i < 6; ++i)
            {
                if (i % 3 == 0)
                {
                    SpriteObject bolt = new SpriteObject(Textures["Art/fx/lightning_1"]);
                    _lightning.Add(bolt);
                    SceneRoot.AddChild(bolt);
                    bolt.Visible = false;
                }
                else if (i % 3 == 1)
                {
                    SpriteObject bolt = new SpriteObject(Textures["Art/fx/lightning_2"]);
                    _lightning.Add(bolt);
                    SceneRoot.AddChild(bolt);
                    bolt.Visible = false;
                }
                else
                {
                    SpriteObject bolt = new SpriteObject(Textures["Art/fx/lightning_3"]);
                    _lightning.Add(bolt);
                    SceneRoot.AddChild(bolt);
                    bolt.Visible = false;
                }
            }
        }

    }
}
