using System;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace ShatterGame.Tests
{
    /// <summary>
    /// Job 8 (pause, resume, quit from the pause dialog, unplugged pad) and job 10 (local
    /// multiplayer lobby and game), and the pause routing rules.
    /// </summary>
    public class PauseAndMultiTests
    {
        const string Single = Play.ToMenu + "press One A\nwait 120\n";

        /// <summary>
        /// The lobby with Ann (pad One) and Bob (pad Two) joined and their avatars at rest.
        /// </summary>
        const string Lobby = "signin Two Bob\n" + Play.ToMenu + "press One DPadDown\npress One A\nwait 30\npress Two Start\nwait 120\n";

        [Fact]
        public void StartPausesAndTheDialogResumesOrQuits()
        {
            ShatterGame game;
            string paused = Single + "press One Start\nwait 2\nscreen\nwait 60\nscreen\n";
            string output = Play.Run(paused, out game);
            string[] screens = output.Split("screen\n");
            Assert.Contains("quad Art/Menu/paused ", screens[2]);
            Assert.Equal(screens[1], screens[2]);
            Assert.Equal(MediaState.Paused, MediaPlayer.State);

            output = Play.Run(paused + "press One A\nwait 30\nscreen\n", out game);
            Assert.Equal(ShatterGame.PlayState.PlayGame, game.GameState);
            Assert.DoesNotContain("Art/Menu/paused", Play.LastScreen(output));
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            // An unplugged pad pauses too; the pause dialog then quits to the menu.
            output = Play.Run(Single + "unplug One\nwait 5\nplug One\npress One DPadDown\npress One A\nwait 60\nscreen\n", out game);
            Assert.Equal(ShatterGame.PlayState.AttractModeMenu, game.GameState);
            Assert.Contains("quad Art/Menu/single_player ", Play.LastScreen(output));
            Assert.DoesNotContain("Art/Menu/paused", Play.LastScreen(output));
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }

        [Fact]
        public void WhilePausedEveryPressGoesToTheDialogAndAttractScreensDoNotPause()
        {
            ShatterGame game;
            // Trigger and DPadDown reach the dialog (no shot, no control swap; the selector moves
            // once, then stops at QuitToMenu), and B resumes whatever is selected.
            string output = Play.Run(Single + "press One Start\nwait 2\npress One RightTrigger\npress One DPadDown\npress One DPadDown\npress One B\nwait 30\n", out game);
            Assert.Equal(ShatterGame.PlayState.PlayGame, game.GameState);
            Assert.DoesNotContain("sound shot", output);
            Assert.Single(output.Split('\n'), l => l == "sound select");
            Assert.False(game.ReverseControls[0]);

            output = Play.Run(Play.ToMenu + "press One Start\nunplug One\nwait 30\nscreen\n", out game);
            Assert.Equal(ShatterGame.PlayState.AttractModeMenu, game.GameState);
            Assert.DoesNotContain("Art/Menu/paused", Play.LastScreen(output));
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }

        [Fact]
        public void TwoPadsJoinReadyAndPlayThenUnreadyAndLeave()
        {
            Guide.SimulateTrialMode = false;
            try
            {
                ShatterGame game;
                string output = Play.Run(Lobby + "press One A\npress Two A\nwait 60\nscreen\n", out game);
                string screen = Play.LastScreen(output);
                Assert.True(game.IsMultiplayerGame);
                Assert.Equal(ShatterGame.PlayState.PlayGame, game.GameState);
                Assert.Contains("quad Art/HUD/multi_cursor_1 ", screen);
                Assert.Contains("quad Art/HUD/multi_cursor_2 ", screen);
                Assert.Contains("quad Art/HUD/health_yellow ", screen);
                Assert.Contains("quad Art/HUD/health_green ", screen);
                Assert.Equal(new int[] { 1000, 1000 }, Play.Field<int[]>(game, "CurrentHealth")[0..2]);

                // B takes Ann from Ready back to Joined, so Bob's A starts nothing; B again leaves.
                string unready = Lobby + "press One A\nwait 30\npress One B\nwait 30\npress Two A\nwait 60\n";
                Play.Run(unready, out game);
                Assert.Equal(ShatterGame.PlayState.MultiOptions, game.GameState);
                Assert.Equal(ShatterGame.MultiPlayerState.Joined, game._multiStates[0]);
                Assert.Equal(ShatterGame.MultiPlayerState.Ready, game._multiStates[1]);
                Assert.False(game.IsMultiplayerGame);

                output = Play.Run(unready + "press One B\nwait 60\nscreen\n", out game);
                Assert.Equal(ShatterGame.PlayState.AttractModeMenu, game.GameState);
                Assert.Contains("quad Art/Menu/multi_player ", Play.LastScreen(output));
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }
    }
}
