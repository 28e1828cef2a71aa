/*
 * Drives single-player sessions through Play.Run and Play.Then, and uses reflection to place
 * enemies and power-ups, set the wave number or clear a wave's enemies. It then checks the game
 * state, score, health, sounds and screen lines that follow. Playing starts a game from the menu
 * pick, and each later Play.Then continues that same game, so the order of sessions within a test
 * matters. Until feeds waits until a condition holds, and ThroughPortal chains these helpers to
 * play past wave five. Tests that turn trial mode off restore it in a finally block, because
 * Guide's setting is static and would otherwise leak into the next test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using XnaGame.Renderables;
using State = XnaGame.XnaGame.PlayState;

namespace ShatterGame.Tests
{
    /// <summary>
    /// Single player play, the wave summary and the portal, and the wave rules they rest on.
    /// </summary>
    public class PlayTests
    {
        static void Until(ShatterGame game, Func<bool> done)
        {
            // The condition is checked before each 15-step wait, for at most 300 rounds; if it
            // never holds, the loop just ends and the assertion after the call is the one that
            // fails.
            for (int i = 0; i < 300 && !done(); i++)
                Play.Then(game, "wait 15\n");
        }

        static void Set(ShatterGame game, string name, int value)
        {
            // Unlike Play.Field, this does not walk base types, so the name must be a non-public
            // instance field that GetField finds on ShatterGame; otherwise GetField returns null
            // and the SetValue call throws.
            typeof(ShatterGame).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, value);
        }

        /// <summary>Ann picks single player from the menu.</summary>
        static ShatterGame Playing()
        {
            ShatterGame game;
            // The run stops after the session ends, but the game object stays usable, and later
            // Play.Then calls pick up its pad session from this point.
            Play.Run(Play.ToMenu + "press One A\nwait 2\n", out game);
            return game;
        }

        static ShatterAvatar Avatar(ShatterGame game)
        {
            return Play.Field<ShatterAvatar[]>(game, "_shatterAvatars")[0];
        }

        static void AddToScene(ShatterGame game, GameObject o)
        {
            Play.Field<GameObject>(game, "SceneRoot").AddChild(o);
        }

        /// <summary>A rapid-fire power-up lands on the avatar.</summary>
        static void DropRapidFire(ShatterGame game)
        {
            // The power-up is taken from the game's own rapid-fire pool, then shown and moved onto
            // the avatar, so the next update finds it touching Ann.
            PowerUp power = game.FindUsable(Play.Field<List<PowerUp>>(game, "_firePower"));
            power.Visible = true;
            power.Position = Avatar(game).Position;
            AddToScene(game, power);
        }

        [Fact]
        public void SinglePlayerMovesAimsFiresShattersCollectsAndSwapsSticks()
        {
            ShatterGame game = Playing();
            ShatterAvatar avatar = Avatar(game);
            // Index 4 is the cursor this single-player session moves, as the checks below show;
            // the health array is read at the same index in the next test.
            SpriteObject cursor = Play.Field<SpriteObject[]>(game, "_playerCusors")[4];
            // The left stick held fully right walks the avatar, and the right stick at (-1, 0.5)
            // steers the cursor. Both sticks are then zeroed so that nothing drifts before the
            // position checks.
            Play.Then(game, "stick One Left 1 0\nstick One Right -1 0.5\nwait 30\nstick One Left 0 0\nstick One Right 0 0\nwait 2\n");
            Assert.True(avatar.Position.X > 500 && cursor.Position.X < 960 && cursor.Position.Y > -540);

            // A green enemy waits where the cursor points: one shot shatters it and drops ammo.
            Enemy enemy = game.GetEnemy(Enemy.EnemyType.Green);
            enemy.Setup();
            // The offset of half the width and minus half the height puts the enemy at the
            // cursor's centre, if the cursor's position is its top-left corner and Y decreases
            // downward.
            enemy.Position = cursor.Position + new Vector3(cursor.Width / 2, -cursor.Height / 2, 0);
            // Zero velocity keeps the enemy where the cursor points until the shot arrives.
            enemy.Velocity = Vector3.Zero;
            AddToScene(game, enemy);
            string output = Play.Then(game, "press One RightTrigger\nwait 30\n");
            Assert.Contains("sound shot", output);
            Assert.False(enemy.Visible);
            Assert.Equal(375, game.Score);

            // The avatar walks left, then right for longer, to sweep across the area where the
            // shattered enemy's ammo came down; the check needs at least three pickups and a score
            // of at least 600.
            output = Play.Then(game, "wait 60\nstick One Left -1 0\nwait 120\nstick One Left 1 0\nwait 160\nstick One Left 0 0\n");
            Assert.Contains("sound pickup_1", output);
            Assert.True(Play.Field<int>(game, "AmmoCollected") >= 3 && game.Score >= 600);

            // DPad down swaps the sticks: the right one now walks.
            float x = avatar.Position.X;
            // With the sticks swapped, the right stick at -1 must carry the avatar more than 100
            // units left within 30 waits.
            Play.Then(game, "press One DPadDown\nstick One Right -1 0\nwait 30\n");
            Assert.True(game.ReverseControls[0]);
            Assert.True(avatar.Position.X < x - 100);
        }

        [Fact]
        public void EnemyBulletCostsHealthUnlessDucking()
        {
            ShatterGame game = Playing();
            int[] health = Play.Field<int[]>(game, "CurrentHealth");
            Enemy pink = game.GetEnemy(Enemy.EnemyType.Pink);
            pink.Setup();
            pink.Position = Avatar(game).Position + new Vector3(0, 100, 0);
            pink.Velocity = Vector3.Zero;
            AddToScene(game, pink);
            // Holding the left trigger before the shot is fired means the bullet passes while Ann
            // is ducking; the 60 waits let it clear before she stands.
            Play.Then(game, "hold One LeftTrigger\nwait 1\n");
            game.EnemyFire(pink);
            Play.Then(game, "wait 60\nrelease One LeftTrigger\nwait 1\n");
            Assert.Equal(1000, health[4]);

            // A second shot fired while she stands lands within 10 waits from 100 units above and
            // takes health from 1000 to 840.
            game.EnemyFire(pink);
            Assert.Contains("sound getting_hit", Play.Then(game, "wait 10\n"));
            Assert.Equal(840, health[4]);
        }

        [Fact]
        public void D9BossComesInTheFifthWave()
        {
            ShatterGame game = Playing();
            // With WaveNumber at 4, NextWave starts the following wave. The boss is not active at
            // once but arrives during the 1300 waits, which Ann spends ducking.
            Set(game, "WaveNumber", 4);
            game.NextWave();
            Assert.Null(game.GetActiveD9());
            Assert.Contains("sound D9", Play.Then(game, "hold One LeftTrigger\nwait 1300\n"));
            Assert.Equal(100, game.GetActiveD9().Health);
        }

        [Fact]
        public void FinishedWaveShowsSummaryWithMedalsThenNextWave()
        {
            ShatterGame game = Playing();
            // Picked up, a rapid-fire power-up earns a medal.
            DropRapidFire(game);
            Assert.Contains("sound medals_gameplay", Play.Then(game, "hold One LeftTrigger\nwait 2\n"));

            Until(game, () => game.GameState == State.WaveOver);
            string screen = Play.LastScreen(Play.Then(game, "wait 90\nscreen\n"));
            Assert.Contains("quad Art/Menu/wave_complete", screen);
            Assert.Contains("quad Art/medals/shatter_silver", screen);
            // The cursor's alpha is 0 while the summary shows, so it is hidden rather than
            // removed.
            Assert.Equal(0, Play.Field<SpriteObject[]>(game, "_playerCusors")[4].Color.A);

            Until(game, () => game.GameState != State.WaveOver);
            Assert.Equal(State.PlayGame, game.GameState);
            Assert.Equal(2, Play.Field<int>(game, "WaveNumber"));
            Assert.Equal(ShatterGame.Scape.Doom, game.CurrentScape);
        }

        [Fact]
        public void RapidFireSkipsTheReloadForItsFiveSecondsOnly()
        {
            ShatterGame game = Playing();
            DropRapidFire(game);
            // After 62 waits, about 4 of the power-up's 5 seconds remain; RapidFireRemaining is
            // read from the type, so it is static and shared across games.
            Play.Then(game, "hold One LeftTrigger\nwait 62\n");
            Assert.InRange(ShatterGame.RapidFireRemaining.TotalSeconds, 3.9, 4.1);
            const string TwoShots = "press One RightTrigger\npress One RightTrigger\n";
            // While rapid fire lasts, two presses in a row both fire; after it ends, only one of
            // the two gets through.
            Assert.Equal(2, Play.Count(Play.Then(game, TwoShots), "sound shot"));

            // A quarter of a second after it ran out, the reload holds again.
            Play.Then(game, "wait 250\n");
            Assert.Equal(1, Play.Count(Play.Then(game, TwoShots), "sound shot"));
        }

        /// <summary>Plays out the fifth wave, with no enemies left in it, up to the portal's end.</summary>
        static ShatterGame ThroughPortal()
        {
            ShatterGame game = Playing();
            // Wave five with EnemiesInWave at 0 ends as soon as play runs. The first Until reaches
            // the summary, the second waits until it is left, and by then the portal has changed
            // the scape to Tree.
            Set(game, "WaveNumber", 5);
            Set(game, "EnemiesInWave", 0);
            Until(game, () => game.GameState == State.WaveOver);
            Until(game, () => game.GameState != State.WaveOver);
            Assert.Equal(ShatterGame.Scape.Tree, game.CurrentScape);
            return game;
        }

        [Fact]
        public void FifthWavePortalLeadsToNextScapeOrTrialUpsell()
        {
            ShatterGame game = ThroughPortal();
            // With trial mode on, which is the default this class restores, the portal leads to
            // the upsell screen instead of wave six. B on that screen returns to the menu.
            Assert.Equal(State.UpSell, game.GameState);
            Assert.Contains("quad Art/Menu/upsell", Play.LastScreen(Play.Then(game, "wait 30\nscreen\n")));
            Play.Then(game, "press One B\nwait 30\n");
            Assert.Equal(State.AttractModeMenu, game.GameState);

            Guide.SimulateTrialMode = false;
            try
            {
                game = ThroughPortal();
                Assert.Equal(State.PlayGame, game.GameState);
                Assert.Equal(6, Play.Field<int>(game, "WaveNumber"));
                // With trial mode off, play goes on into wave six with the avatar drawn.
                Assert.Contains("\navatar ", Play.LastScreen(Play.Then(game, "wait 30\nscreen\n")));
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void EachWaveSpawnsTheEnemyTypesItsGrabBagNames()
        {
            ShatterGame game = Playing();
            List<int> bag = Play.Field<List<int>>(game, "EnemyGrabBag");
            List<Enemy> enemies = Play.Field<List<Enemy>>(game, "_enemies");
            for (int wave = 1; wave <= 18; wave++)
            {
                Set(game, "WaveNumber", wave);
                // SetLevelBalance and FillGrabBag together fill EnemyGrabBag with type numbers for
                // the current wave; wave 7, for example, holds one Green, three Pink and three
                // Speedy.
                game.SetLevelBalance();
                game.FillGrabBag();
                List<Enemy.EnemyType> named = bag.Select(n => (Enemy.EnemyType)n).OrderBy(t => t).ToList();
                if (wave == 7)
                    Assert.Equal(new[] { Enemy.EnemyType.Green, Enemy.EnemyType.Pink, Enemy.EnemyType.Pink, Enemy.EnemyType.Pink, Enemy.EnemyType.Speedy, Enemy.EnemyType.Speedy, Enemy.EnemyType.Speedy }, named);
                List<Enemy.EnemyType> spawned = new List<Enemy.EnemyType>();
                for (int i = named.Count; i > 0; i--)
                {
                    // Every enemy is hidden before each spawn, so exactly one is visible
                    // afterwards; Single throws if a spawn shows none or more than one.
                    enemies.ForEach(e => e.Visible = false);
                    game.SpawnEnemy();
                    spawned.Add(enemies.Single(e => e.Visible).Type);
                }
                // Both lists are sorted, so only the count of each type has to match, not the
                // order of the spawns.
                Assert.Equal(named, spawned.OrderBy(t => t).ToList());
            }
        }
    }
}
