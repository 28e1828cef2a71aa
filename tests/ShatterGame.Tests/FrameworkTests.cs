/*
 * Tests that drive the framework's actions, scene tree, input, storage, networking and rendering
 * through their own code. Some build objects and tick a root by hand, one fixed frame at a time.
 * Others run a scripted session through Play.Run, which returns everything the game printed, and
 * count lines in it such as guide, quad or sound. The managers checked are the statics on the
 * XnaGame class, reached through the Framework alias, so a test reads the state the scripted run
 * left behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using XnaGame.Actions;
using XnaGame.Engine;
using XnaGame.Renderables;
using Xunit;
using Framework = XnaGame.XnaGame;

namespace ShatterGame.Tests
{
    /// <summary>
    /// Job 14: the framework calls the game rests on, each through the framework's own code.
    /// </summary>
    public class FrameworkTests
    {
        /// <summary>
        /// 166667 ticks is about 16.67 ms, one frame at 60 frames a second, so 30 frames make about
        /// half a second.
        /// </summary>
        static readonly TimeSpan Frame = TimeSpan.FromTicks(166667);

        /// <summary>
        /// Only root is ticked, so an object advances only while it sits in root's subtree.
        /// </summary>
        static void Tick(GameObject root, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                root.Tick(Frame);
            }
        }

        [Fact]
        public void ActionsReachTheirEndValuesAndKillActionRemoves()
        {
            GameObject root = new GameObject(), obj = new GameObject();
            // obj must hang under root, since Tick reaches it only through root.
            root.AddChild(obj);
            Quaternion turn = Quaternion.CreateFromAxisAngle(Vector3.Up, 1f);
            int calls = 0;
            obj.RunAction(MultiAction.Create(ScaleTo.Create(new Vector3(2, 3, 4), TimeSpan.FromSeconds(.5)),
                MoveTo.Create(new Vector3(5, 6, 7), TimeSpan.FromSeconds(.25)),
                ColorTo.Create(Color.OrangeRed, TimeSpan.FromSeconds(.5)),
                RotateTo.Create(turn, TimeSpan.FromSeconds(.5))));
            // A second action queued behind the multi action; calls ending at 1 shows the callback
            // runs exactly once.
            obj.RunAction(CallBackAction.Create(delegate { calls++; }));
            // 40 frames are about 0.667 s, past every duration above (at most 0.5 s), so each part
            // of the multi action has reached its end value.
            Tick(root, 40);
            Assert.Equal(new Vector3(2, 3, 4), obj.Scale);
            Assert.Equal(new Vector3(5, 6, 7), obj.Position);
            Assert.Equal(Color.OrangeRed, obj.Color);
            Assert.Equal(turn, obj.Rotation);
            Assert.Equal(1, calls);
            // Finished actions do not stay on the object.
            Assert.True(obj.HasNoActions);

            // The dead actions are handed out again: halfway through they are halfway there.
            obj.Rotation = Quaternion.Identity;
            obj.RunAction(MultiAction.Create(ScaleTo.Create(new Vector3(4, 3, 2), TimeSpan.FromSeconds(.5)),
                RotateBy.Create(MathHelper.Pi, TimeSpan.FromSeconds(.5)), ColorTo.Create(Color.White, TimeSpan.Zero)));
            // The kill has to wait for the multi action to end: had it detached obj at once,
            // root's ticks would no longer reach obj and its scale could not move on.
            obj.RunAction(KillAction.Create());
            Tick(root, 17);
            // The scale runs from 2, the end of the first run, to 4, so halfway X is 3, checked to
            // two decimals.
            Assert.Equal(3f, obj.Scale.X, 2);
            Tick(root, 20);
            Assert.Equal(new Vector3(4, 3, 2), obj.Scale);
            Vector3 up = Vector3.Transform(Vector3.Up, Matrix.CreateFromQuaternion(obj.Rotation));
            Assert.Equal(1f, up.X, 3);
            // A ColorTo with zero duration still sets its colour.
            Assert.Equal(Color.White, obj.Color);
            Assert.Null(obj.Parent);
            Assert.Empty(root.Children);
        }

        [Fact]
        public void TreeKeepsOneParentAndTraverseListsTheSubtree()
        {
            GameObject a = new GameObject(), b = new GameObject(), c = new GameObject(), d = new GameObject();
            a.Position = new Vector3(100, 0, 0);
            a.AddChild(c);
            c.AddChild(d);
            // d sits two levels under a, so it inherits a's translation of 100.
            Assert.Equal(100f, d.LocalToWorld.Translation.X);
            // Adding c to b takes it away from a, since an object keeps one parent, and d's world
            // X falls to 0 with b at the origin.
            b.AddChild(c);
            Assert.Same(b, c.Parent);
            Assert.Empty(a.Children);
            Assert.Equal(0f, d.LocalToWorld.Translation.X);
            List<GameObject> list = new List<GameObject> { a };
            // list already holds a, yet the result holds only b, c and d, in that order.
            Assert.Equal(new[] { b, c, d }, b.Traverse(b, list));
        }

        [Fact]
        public void InputManagerHandsEachPushAndReleaseOnce()
        {
            ShatterGame game;
            // In trial every Y push asks the marketplace: a held Y once, a second push again.
            string output = Play.Run(Play.ToMenu + "hold One Y\nwait 10\nrelease One Y\nwait 3\npress One Y\npress Two Y\n", out game);
            // The release and three idle frames make the later Y a fresh push; pad Two's single
            // push counts on its own.
            Assert.Equal(2, Play.Count(output, "guide marketplace One"));
            Assert.Equal(1, Play.Count(output, "guide marketplace Two"));
        }

        [Fact]
        public void StorageManagerGivesTheContainerPathOnlyWhenADeviceWasChosen()
        {
            ShatterGame game;
            // Three moves down and A pick the entry that asks for a storage device, and the guide
            // is shown for it once.
            string output = Play.Run(Play.ToMenu + "press One DPadDown\npress One DPadDown\npress One DPadDown\npress One A\nwait 5\n", out game);
            StorageManager storage = Framework.StorageManager;
            Assert.Equal(1, Play.Count(output, "guide storage"));
            // The file lands in a folder named after the data file under SavedGames, with the .sav
            // extension added.
            Assert.EndsWith(Path.Combine("SavedGames", Framework.DataFileName, Framework.DataFileName + ".sav"), storage.FilePath);
            Assert.True(Directory.Exists(Path.GetDirectoryName(storage.FilePath)));

            // Asking for a memory unit again forgets the chosen device, so no path or container is
            // handed out until one is chosen.
            storage.RequestMemoryUnit();
            Assert.Null(storage.FilePath);
            Assert.Null(storage.OpenStorageContainer());
            Assert.Null(storage.FilePath);
        }

        [Fact]
        public void NetworkAvatarMessageReachesTheOtherSessionAndBadPacketsAreDropped()
        {
            ShatterGame game;
            // One gamer must be signed in: a session view takes the signed-in gamers as its local
            // gamers and cannot open without one.
            Play.Run("signin One Ann\nwait 1\n", out game);
            // guest is a second manager on the same game, so it joins as another view of the
            // session the host creates.
            NetworkManager host = Framework.NetworkManager, guest = new NetworkManager(game);
            host.CreateSession();
            Assert.True(guest.JoinSession());
            // Malformed packets go first: empty, a bare avatar footprint, an unknown footprint.
            host.LocalGamers[0].SendData(new byte[0], SendDataOptions.InOrder);
            host.LocalGamers[0].SendData(new byte[] { 1 }, SendDataOptions.InOrder);
            host.LocalGamers[0].SendData(new byte[] { 9, 9 }, SendDataOptions.InOrder);
            // Host ticks first, then guest; the guest's inbox ends empty only if every queued
            // packet, good or malformed, was read and the bad ones dropped.
            host.OnTick(Frame);
            guest.OnTick(Frame);
            Assert.False(guest.LocalGamers[0].IsDataAvailable);
            AvatarDescription received = (AvatarDescription)guest.RemoteGamers[0].Tag;
            // The host's remote gamer on the guest side carries the received avatar in Tag, and it
            // matches the one signed-in gamer's own avatar.
            Assert.Equal(Gamer.SignedInGamers[PlayerIndex.One].Avatar.Description, received.Description);
        }

        [Fact]
        public void LocalToWorldAndWorldBoundingBoxFollowPivotScaleAndChildren()
        {
            ShatterGame game;
            Play.Run("", out game);
            GameObject obj = new GameObject();
            obj.Pivot = new Vector3(10, 0, 0);
            obj.Position = new Vector3(10, 0, 0);
            obj.Scale = new Vector3(2, 2, 2);
            // A point maps to (point minus pivot) times scale plus position: (20 - 10) × 2 + 10 =
            // 30, and the pivot itself lands on the position, 10.
            Assert.Equal(new Vector3(30, 0, 0), Vector3.Transform(new Vector3(20, 0, 0), obj.LocalToWorld));
            Assert.Equal(new Vector3(10, 0, 0), Vector3.Transform(obj.Pivot, obj.LocalToWorld));

            // 64x64 sprites: the parent at (100,-100) scaled 2, its child 64 to the right.
            SpriteObject parent = new SpriteObject(game.Textures["Art/Menu/select"]);
            SpriteObject child = new SpriteObject(game.Textures["Art/Menu/back"]);
            parent.AddChild(child);
            child.Position = new Vector3(64, 0, 0);
            // At the origin with scale 1 the child's 64-wide sprite ends at 64 + 64 = 128, and the
            // boxes run downward from Y 0, so world and local agree.
            Assert.Equal(new Vector3(128, 0, 0), parent.WorldBoundingBox.Max);
            Assert.Equal(new Vector3(128, 0, 0), parent.LocalBoundingBox.Max);
            parent.Position = new Vector3(100, -100, 0);
            parent.Scale = new Vector3(2, 2, 1);
            BoundingBox box = parent.WorldBoundingBox;
            // Scaled by 2 from (100,-100): X runs from 100 to 100 + 2 × 128 = 356, and Y from -100
            // - 2 × 64 = -228 to -100.
            Assert.Equal(new Vector3(100, -228, 0), box.Min);
            Assert.Equal(new Vector3(356, -100, 0), box.Max);
            child.Visible = false;
            // A hidden child drops out of the box, leaving only the parent's own width: 100 + 2 ×
            // 64 = 228.
            Assert.Equal(new Vector3(228, -100, 0), parent.WorldBoundingBox.Max);
            // The screen box takes the world box's least corner and its size, 228 - 100 = 128 by
            // -100 - (-228) = 128.
            Assert.Equal(new Rectangle(100, -228, 128, 128), parent.ScreenBoundingBox);

            // Mirrored, the box still runs from its least to its greatest corner.
            parent.Scale = new Vector3(-2, 2, 1);
            box = parent.WorldBoundingBox;
            // With X scaled by -2 the sprite runs left from 100 to 100 - 128 = -28, yet Min still
            // holds the least values.
            Assert.Equal(new Vector3(-28, -228, 0), box.Min);
            Assert.Equal(new Vector3(100, -100, 0), box.Max);
        }

        [Fact]
        public void EachSceneLayerDrawsOnlyItsOwnObjects()
        {
            ShatterGame game;
            Play.Run("", out game);
            GameObject back = new GameObject();
            back.Position = new Vector3(0, 0, -10);
            // The added scene holds only an empty object behind the others.
            Framework.RenderManager.AddScene(back);
            string screen = Play.LastScreen(Play.Then(game, "wait 1\nscreen\n"));
            // The logo appears exactly once, so a second scene does not draw the first scene's
            // objects again.
            Assert.Equal(1, Play.Count(screen, "quad Art/Menu/shatter_logo 559,20"));
        }
    }
}
