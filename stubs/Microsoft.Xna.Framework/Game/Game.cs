// Stand-in for XNA Framework 3.1's Game: creates the device, loads content, runs 1/60 s frames as the pad session asks.
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework
{
    /// <summary>The game: its device manager, content, components and fixed-step frames.</summary>
    public class Game : IDisposable
    {
        /// <summary>Set by the GraphicsDeviceManager made for this game.</summary>
        internal GraphicsDeviceManager graphicsManager;
        /// <summary>Set by Exit; the session stops after the current frame.</summary>
        internal bool exiting;
        private readonly GameTime time = new GameTime(TimeSpan.FromTicks(166667));

        public Game()
        {
            SignedInGamer.ResetAll();
            GamePad.Reset();
            MediaPlayer.Reset();
            Content = new ContentManager(null);
            Components = new GameComponentCollection();
        }

        public ContentManager Content { get; set; }

        public GameComponentCollection Components { get; private set; }

        /// <summary>Creates the device, initializes, then runs the pad session from Console.In.</summary>
        public void Run()
        {
            graphicsManager.CreateDevice();
            Initialize();
            PadSession.Run(this);
        }

        public void Exit()
        {
            exiting = true;
        }

        /// <summary>One frame: Update, then Draw into a fresh frame record.</summary>
        internal void Frame()
        {
            Update(time);
            FrameRecord.BeginFrame();
            Draw(time);
        }

        protected virtual void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            // By index: a component may add components while updating.
            for (int i = 0; i < Components.Count; i++)
                Components[i].Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>As in XNA, disposing the game unloads its content.</summary>
        public void Dispose()
        {
            UnloadContent();
        }
    }

    /// <summary>A part of the game updated with it.</summary>
    public class GameComponent
    {
        public GameComponent(Game game)
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public sealed class GameComponentCollection : Collection<GameComponent>
    {
    }

    /// <summary>Frame times: every frame is exactly 1/60 s of game and real time.</summary>
    public class GameTime
    {
        private readonly TimeSpan elapsed;

        internal GameTime(TimeSpan elapsed)
        {
            this.elapsed = elapsed;
        }

        public TimeSpan ElapsedGameTime { get { return elapsed; } }
        public TimeSpan ElapsedRealTime { get { return elapsed; } }
    }

    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }
}
