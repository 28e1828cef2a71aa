/*
 * Tests of the front end, from the press-start screen through sign-in, the main menu,
 * instructions, upsell, sign-out and exit. Each test runs a text script of pad, stick and sign-in
 * commands through Play.Run and reads back what the game printed: music, guide calls, sounds and
 * the drawn quads of each screen. Screens splits that output at each screen command, so a test can
 * compare what was drawn before and after a step. Statics a test changes, the screen scale and
 * trial mode, are put back in finally blocks so later tests start from the same defaults.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using ShatterGame.Dialogs;
using Xunit;
using XnaGame.Engine;

namespace ShatterGame.Tests
{
    /// <summary>
    /// Jobs 1-4 and 11-13: press start, sign-in, the menu, instructions, upsell, sign-out and exit.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Each move of the selector plays "sound select", so counting those lines counts the moves
        /// that were taken.
        /// </summary>
        const string Down = "press One DPadDown\n";

        static string[] Screens(string output)
        {
            // screens[0] holds what was printed before the first screen command; screens[1] holds
            // the first screen and anything printed after it up to the next.
            return output.Split(new[] { "screen\n" }, StringSplitOptions.None);
        }

        static MenuDialog.Selection Selector(ShatterGame game)
        {
            // The selector's position is private, so it is read by name from the MainMenu object.
            return Play.Field<MenuDialog.Selection>(game.GameObjects["MainMenu"], "_selectorSpot");
        }

        /// <summary>
        /// Runs a session with the screen scale restored afterwards (it is a static).
        /// </summary>
        static string RunScaled(string session, out ShatterGame game, out float scale)
        {
            // The finally resets the scale even when the run throws; the scale is read first so
            // the test still sees the value the run left.
            try
            {
                string output = Play.Run(session, out game);
                scale = RenderManager.GlobalScaleFactor;
                return output;
            }
            finally
            {
                RenderManager.GlobalScaleFactor = 1f;
            }
        }

        [Fact]
        public void Start_ShowsPressStartPlaysMusicAndRightStickScalesScreen()
        {
            ShatterGame game;
            float scale;
            // The stick is held down for 120 frames after a 30-frame start, leaving the scale
            // somewhere between 0.8 and 0.84.
            string output = RunScaled("wait 30\nstick One Right 0 -1\nwait 120\nscreen\n", out game, out scale);
            string screen = Play.LastScreen(output);
            Assert.StartsWith("music Audio/background", output);
            Assert.Contains("quad Art/Menu/shatter_logo", screen);
            Assert.Contains("quad Art/Menu/press_start", screen);
            Assert.Contains("quad Art/Menu/screen_size", screen);
            Assert.Equal(ShatterGame.PlayState.AttractMode, game.GameState);
            Assert.InRange(scale, 0.8f, 0.84f);
            // At full scale a sprite sits at 0,0, so its absence shows the screen was shrunk.
            Assert.DoesNotContain("sprite - 0,0", screen);
        }

        [Fact]
        public void ScreenScale_ClampsAndOnlyOnPressStart()
        {
            ShatterGame game;
            float scale;
            // Held down for 400 frames the scale stops at its lower bound; held up for 600 it
            // stops at 1, when the sprite is back at 0,0.
            string output = RunScaled("stick One Right 0 -1\nwait 400\nscreen\nstick One Right 0 1\nwait 600\nscreen\n"
                + "stick One Right 0 0\n" + Play.ToMenu + "stick One Right 0 -1\nwait 60\n", out game, out scale);
            string[] screens = Screens(output);
            Assert.Contains("sprite - 384,216", screens[1]);
            Assert.Contains("sprite - 0,0", screens[2]);
            Assert.Equal(1f, scale);
        }

        [Fact]
        public void SignInAndStart_ReachMenuWithAvatar_UnsignedStartAsksSignIn()
        {
            ShatterGame game;
            // Start on pad Two with nobody signed in asks for sign-in and stays on press start;
            // the menu comes only after the scripted way to it.
            string output = Play.Run("press Two Start\nwait 60\nscreen\n" + Play.ToMenu + "screen\n", out game);
            string[] screens = Screens(output);
            Assert.Contains("guide sign-in", screens[0]);
            Assert.Contains("press_start", screens[1]);
            Assert.DoesNotContain("menu_background", screens[1]);
            Assert.Contains("quad Art/Menu/menu_background", screens[2]);
            Assert.Contains("avatar 300,920", screens[2]);
            // The sign-in guide is counted once, so reaching the menu by the script asks for no
            // second sign-in.
            Assert.Equal(1, Play.Count(output, "guide sign-in"));
            Assert.Equal(ShatterGame.PlayState.AttractModeMenu, game.GameState);
            Assert.Equal(PlayerIndex.One, Play.Field<PlayerIndex>(game, "ChosenPlayer"));
        }

        [Fact]
        public void Menu_MovesWithSelectSound_YAsksMarketplace_BBackToPressStart()
        {
            ShatterGame game;
            // Down, down and up move three times and Y moves nothing, so three select sounds; B
            // leaves the selector on the entry it was on.
            string output = Play.Run(Play.ToMenu + Down + Down + "press One DPadUp\npress One Y\nwait 5\nscreen\npress One B\nwait 30\nscreen\n", out game);
            string[] screens = Screens(output);
            Assert.Equal(3, Play.Count(output, "sound select"));
            Assert.Contains("guide marketplace One", output);
            Assert.Contains("menu_selector", screens[1]);
            Assert.DoesNotContain("menu_background", screens[2]);
            Assert.Equal(ShatterGame.PlayState.AttractMode, game.GameState);
            // One down from the top is the local game entry, where the selector stays after going
            // back.
            Assert.Equal(MenuDialog.Selection.LocalGame, Selector(game));
        }

        [Fact]
        public void Instructions_OpenFromMenu_BReturnsToWorkingMenu()
        {
            ShatterGame game;
            // Two moves down open instructions; the down after B is the third select sound, which
            // shows the menu takes input again.
            string output = Play.Run(Play.ToMenu + Down + Down + "press One A\nwait 60\nscreen\npress One B\nwait 60\n" + Down + "screen\n", out game);
            string[] screens = Screens(output);
            Assert.Contains("quad Art/Menu/instructions_back", screens[1]);
            Assert.DoesNotContain("menu_selector", screens[1]);
            Assert.DoesNotContain("instructions_back", screens[2]);
            Assert.Contains("menu_selector", screens[2]);
            Assert.Equal(3, Play.Count(output, "sound select"));
            Assert.Equal(ShatterGame.PlayState.AttractModeMenu, game.GameState);

            // The panel takes input once grown, and a close undone at once does not remove it.
            InstructionsDialog dialog = (InstructionsDialog)game.GameObjects["Instructions"];
            Assert.True(dialog.Enabled);
            // PopOut followed at once by PopIn: after 60 frames the panel must still be in the
            // tree, so the pending removal does not win.
            dialog.PopOut();
            dialog.PopIn(Play.Field<XnaGame.Renderables.GameObject>(game, "SceneRoot"));
            Play.Then(game, "wait 60\n");
            Assert.NotNull(dialog.Parent);
        }

        [Fact]
        public void Upsell_MultiplayerInTrialShowsIt_BReturnsToMenu()
        {
            ShatterGame game;
            // One move down is the multiplayer entry, which in trial opens the upsell panel
            // instead of a game.
            string output = Play.Run(Play.ToMenu + Down + "press One A\nwait 60\nscreen\npress One B\nwait 60\nscreen\n", out game);
            string[] screens = Screens(output);
            Assert.Contains("quad Art/Menu/upsell", screens[1]);
            Assert.DoesNotContain("menu_selector", screens[1]);
            Assert.DoesNotContain("upsell", screens[2]);
            Assert.Contains("menu_selector", screens[2]);
            Assert.Equal(ShatterGame.PlayState.AttractModeMenu, game.GameState);
            // The upsell does not turn on multiplayer.
            Assert.False(game.IsMultiplayerGame);
        }

        [Fact]
        public void SignOut_DuringPlayReturnsToMenu()
        {
            ShatterGame game;
            // A on the first entry starts a single-player game, shown by the score; signing out
            // its gamer takes the game back to the menu.
            string output = Play.Run(Play.ToMenu + "press One A\nwait 60\nscreen\nsignout One\nwait 60\nscreen\n", out game);
            string[] screens = Screens(output);
            Assert.Contains("text \"SCORE: 0\"", screens[1]);
            Assert.DoesNotContain("SCORE", screens[2]);
            Assert.Contains("menu_selector", screens[2]);
            Assert.Equal(ShatterGame.PlayState.AttractModeMenu, game.GameState);
        }

        [Fact]
        public void SignOut_WhenChosenPadHasNoGamer_StaysOnPressStart()
        {
            ShatterGame game;
            // Pad One is signed in, but Start comes from pad Two, which has no gamer, so the menu
            // never opens and signing out One leaves press start as it was.
            string output = Play.Run("signin One Ann\nwait 5\npress Two Start\nwait 5\nsignout One\nwait 60\nscreen\n", out game);
            Assert.DoesNotContain("menu_background", Play.LastScreen(output));
            Assert.Equal(ShatterGame.PlayState.AttractMode, game.GameState);
        }

        [Fact]
        public void Exit_FromMenuEndsRun()
        {
            ShatterGame game;
            // Four moves reach the exit entry; A there ends the run, so the later screen command
            // is never printed.
            string output = Play.Run(Play.ToMenu + Down + Down + Down + Down + "press One A\nscreen\nwait 5\n", out game);
            Assert.Equal(4, Play.Count(output, "sound select"));
            Assert.DoesNotContain("screen", output);
        }

        [Fact]
        public void MenuSelector_ClampsAtBothEnds()
        {
            ShatterGame game;
            // Up at the top and the fifth down at the bottom move nothing, so five presses give
            // four sounds and end on Exit.
            string output = Play.Run(Play.ToMenu + "press One DPadUp\n" + Down + Down + Down + Down + Down, out game);
            Assert.Equal(4, Play.Count(output, "sound select"));
            Assert.Equal(MenuDialog.Selection.Exit, Selector(game));
        }

        [Fact]
        public void MenuInput_OnlyChosenPadWhenEnabled_TrialYFromAnyPad()
        {
            ShatterGame game;
            // A comes before the menu has grown in and is ignored; afterwards pad Two's down and B
            // do nothing, while its Y still asks the marketplace.
            string output = Play.Run("signin One Ann\nwait 5\npress One Start\npress One A\nwait 90\n"
                + "press Two DPadDown\npress Two B\npress Two Y\nwait 5\n", out game);
            // No sound at all, so no press moved the selector or opened anything.
            Assert.DoesNotContain("sound", output);
            Assert.Contains("guide marketplace Two", output);
            Assert.Equal(ShatterGame.PlayState.AttractModeMenu, game.GameState);
            Assert.Equal(MenuDialog.Selection.SinglePlayer, Selector(game));
        }

        [Fact]
        public void FullVersion_YAsksNothing_BuyPromptsHidden()
        {
            // Full version for this test only; trial is the default the other tests expect, so it
            // is restored in finally.
            Guide.SimulateTrialMode = false;
            try
            {
                ShatterGame game;
                string output = Play.Run(Play.ToMenu + "press One Y\nwait 5\nscreen\n", out game);
                Assert.DoesNotContain("marketplace", output);
                // Neither the marketplace nor any buy prompt appears outside trial.
                Assert.DoesNotContain("buy", Play.LastScreen(output));
                Assert.Contains("menu_selector", Play.LastScreen(output));
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }
    }
}
