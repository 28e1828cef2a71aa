/*
 * Checks the high-score table: opening it from the menu, saving a game-over score to disk and
 * reading it back, quitting from game over, and how InsertScore places a score and names it. Rows
 * are kept lowest score first. AssertRows expects row i at screen y 434 + 40i, and Defaults
 * rebuilds the ten starting scores. The save test runs both of its games in one folder through
 * RunIn, so the second game reads the file the first one wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Xunit;
using XnaGame.Utillities;

namespace ShatterGame.Tests
{
    public class ScoreTests
    {
        /// <summary>
        /// From the menu, three DPadDown presses reach the high-scores entry; A opens it, and the
        /// screen is printed after 60 waits.
        /// </summary>
        const string OpenHighScores = Play.ToMenu + "press One DPadDown\npress One DPadDown\npress One DPadDown\npress One A\nwait 60\nscreen\n";

        static void AssertRows(string screen, string[] names, int[] scores)
        {
            // Names must sit at x 632, and scores may sit at any x; row 0 is at y 434 and row 9 at
            // y 794.
            for (int i = 0; i < 10; i++)
            {
                Assert.Contains("text \"" + names[i] + "\" 632," + (434 + 40 * i) + "\n", screen);
                Assert.Matches("text \"" + scores[i] + "\" \\d+," + (434 + 40 * i) + "\n", screen);
            }
        }

        static int[] Defaults()
        {
            int[] scores = new int[10];
            // This gives 5000, 15000 and so on up to 95000, lowest first.
            for (int i = 0; i < 10; i++) scores[i] = 5000 + 10000 * i;
            return scores;
        }

        [Fact]
        public void HighScoresFromMenuChooseStorageShowTenDefaultRowsAndBGoesBack()
        {
            ShatterGame game;
            // Opening the table first brings up a storage choice, which shows as a "guide storage"
            // line; B then leaves the table.
            string output = Play.Run(OpenHighScores + "press One B\nwait 30\n", out game);
            Assert.Contains("guide storage\n", output);
            string[] guests = new string[10];
            for (int i = 0; i < 10; i++) guests[i] = "Guest";
            AssertRows(Play.LastScreen(output), guests, Defaults());
            Assert.Equal(XnaGame.XnaGame.PlayState.AttractModeMenu, game.GameState);
        }

        [Fact]
        public void GameOverSaveScoreWritesTheTableWithTheScoreInPlaceAndTheMenuReadsItBack()
        {
            // Duck under the enemies' path and fire up at it, then stand up until health is gone.
            StringBuilder session = new StringBuilder(Play.ToMenu + "press One A\nstick One Right 0 1\nwait 18\nstick One Right 0 0\n"
                + "stick One Left 1 0\nwait 90\nstick One Left 0 0\nhold One LeftTrigger\n");
            // Three hundred rounds of one shot followed by 29 waits keep Ann firing for about 9000
            // steps while she ducks.
            for (int i = 0; i < 300; i++) session.Append("press One RightTrigger\nwait 29\n");
            // Standing for 3000 waits uses up her health; A on the game-over screen then takes the
            // save path, as the HighScores state checked below shows.
            session.Append("release One LeftTrigger\nwait 3000\npress One A\nwait 60\n");
            // The folder is named here, not left to Play.Run, so the second run below can open the
            // same SavedGames file.
            string folder = Path.Combine(Path.GetTempPath(), "shatter-t2-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            ShatterGame game;
            string output = Play.RunIn(folder, session.ToString(), out game);

            Assert.Contains("guide storage\n", output);
            Assert.Equal(XnaGame.XnaGame.PlayState.HighScores, game.GameState);
            // The search is recursive, and exactly one .sav file must exist anywhere under
            // SavedGames.
            string[] files = Directory.GetFiles(Path.Combine(folder, "SavedGames"), "*.sav", SearchOption.AllDirectories);
            HighScoreData saved;
            using (Stream stream = File.OpenRead(Assert.Single(files)))
            {
                saved = (HighScoreData)new XmlSerializer(typeof(HighScoreData)).Deserialize(stream);
            }
            // The table reads lowest first: the score goes above the first row it does not beat,
            // and the lowest row drops out.
            List<int> expected = new List<int>(Defaults());
            // For example, a score of 20000 gives 5000, 15000, 20000, 25000 and so on; sorting and
            // then removing index 0 drops 5000.
            expected.Add(game.Score);
            expected.Sort();
            expected.RemoveAt(0);
            Assert.Equal(expected.ToArray(), saved.Score);
            // The insert index is one less than the number of default rows below the score: 20000
            // lies above 5000 and 15000, so it goes to index 1. A score of 5000 or less gives -1
            // and fails the check below.
            int place = Array.FindAll(Defaults(), s => s < game.Score).Length - 1;
            Assert.True(place >= 0, "the score enters the table");
            Assert.Equal(place, Play.Field<int>(game, "LastScoreInsert"));
            Assert.Equal("Ann", saved.PlayerName[place]);

            output = Play.RunIn(folder, OpenHighScores, out game);
            AssertRows(Play.LastScreen(output), saved.PlayerName, saved.Score);
        }

        [Fact]
        public void GameOverQuitGoesToTheMenu()
        {
            ShatterGame game;
            // With no ducking, 1500 waits use up Ann's health. DPadDown then selects quit, so no
            // storage prompt appears and no score is written.
            string output = Play.Run(Play.ToMenu + "press One A\nwait 1500\npress One DPadDown\npress One A\nwait 30\nscreen\n", out game);
            Assert.Equal(XnaGame.XnaGame.PlayState.AttractModeMenu, game.GameState);
            Assert.DoesNotContain("guide storage", output);
            Assert.Contains("quad Art/Menu/single_player", Play.LastScreen(output));
            Assert.DoesNotContain("game_over", Play.LastScreen(output));
        }

        [Fact]
        public void InsertScorePlacesTheScoreAndNamesTheSingleOrReadyPlayers()
        {
            ShatterGame game;
            // A first name of 18 characters is cut to 14 in the table, so "Annabelle_Smithers"
            // becomes "Annabelle_Smit".
            Play.Run("signin One Annabelle_Smithers\nsignin Two Bob\nsignin Three Carl\nsignin Four Dana\nwait 5\npress One Start\nwait 10\n", out game);
            // The table is fetched once, and every check after a reload and insert reads through
            // this same reference.
            HighScoreData table = Play.Field<HighScoreData>(game, "HighScoresList");

            // Single player: 20000 beats the two lowest rows; 15000 moves down a row and 5000 drops out.
            game.LoadDefaultScoresList();
            game.Score = 20000;
            game.InsertScore();
            Assert.Equal(1, Play.Field<int>(game, "LastScoreInsert"));
            Assert.Equal(new[] { 15000, 20000, 25000 }, new[] { table.Score[0], table.Score[1], table.Score[2] });
            Assert.Equal(new[] { "Guest", "Annabelle_Smit", "Guest" }, new[] { table.PlayerName[0], table.PlayerName[1], table.PlayerName[2] });
            // The inserted row records the current WaveNumber as its level, and its neighbours
            // keep their default levels of 1 and 2.
            Assert.Equal(new[] { 1, Play.Field<int>(game, "WaveNumber"), 2 }, new[] { table.Level[0], table.Level[1], table.Level[2] });

            // A score that only ties the lowest row does not enter.
            game.LoadDefaultScoresList();
            game.Score = 5000;
            game.InsertScore();
            // -1 marks a score that entered no row, and the table is left unchanged.
            Assert.Equal(-1, Play.Field<int>(game, "LastScoreInsert"));
            Assert.Equal(Defaults(), table.Score);
            Assert.Equal("Guest", table.PlayerName[0]);

            // Multiplayer: the Ready players' names, joined and cut to 14; the best score goes last.
            game.LoadDefaultScoresList();
            game.IsMultiplayerGame = true;
            // Slot 0 is only Joined, so Ann's name is left out. "Bob, Carl, Dana" is 15 characters
            // and is cut to "Bob, Carl, Dan". 100000 beats every row and takes index 9, 95000
            // moves down to 8, and 5000 drops out.
            game._multiStates[0] = ShatterGame.MultiPlayerState.Joined;
            game._multiStates[1] = game._multiStates[2] = game._multiStates[3] = ShatterGame.MultiPlayerState.Ready;
            game.Score = 100000;
            game.InsertScore();
            Assert.Equal(9, Play.Field<int>(game, "LastScoreInsert"));
            Assert.Equal(new[] { 95000, 100000 }, new[] { table.Score[8], table.Score[9] });
            Assert.Equal("Bob, Carl, Dan", table.PlayerName[9]);
        }
    }
}
