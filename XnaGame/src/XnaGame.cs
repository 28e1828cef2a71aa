using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using CustomAnimations;
using XnaGame.Engine;
using XnaGame.Input;
using XnaGame.Renderables;

namespace XnaGame
{
    /// <summary>
    /// Base of a game on this framework. It joins the render, input, storage and network managers
    /// to the XNA game loop, and hands pad, sign-in, storage and network events to the game
    /// through the virtual methods below.
    /// </summary>
    public class XnaGame : Game
    {
        /// <summary>
        /// The screens and modes the game can be in.
        /// </summary>
        public enum PlayState
        {
            AttractMode,
            AttractModeMenu,
            MultiOptions,
            PlayGame,
            WaveOver,
            ShowMenu,
            Paused,
            GameOver,
            UpSell,
            Instructions,
            HighScores,
            EditingName,
            Tutorial
        }

        public static RenderManager RenderManager;
        public static InputManager InputManager;
        public static StorageManager StorageManager;
        public static NetworkManager NetworkManager;

        /// <summary>
        /// The running game. The game sets it in its constructor.
        /// </summary>
        public static XnaGame GameContext;

        /// <summary>
        /// Name of the save container and of the save file. The game sets it.
        /// </summary>
        public static string DataFileName;

        public static Random Random;

        public static AudioEngine GameAudioEngine;
        public static WaveBank GameWaveBank;
        public static SoundBank GameSoundBank;

        /// <summary>
        /// Textures loaded by LoadTexture, keyed by asset name.
        /// </summary>
        public Dictionary<string, Texture2D> Textures = new Dictionary<string, Texture2D>();

        /// <summary>
        /// The game's named objects.
        /// </summary>
        public Dictionary<string, GameObject> GameObjects = new Dictionary<string, GameObject>();

        /// <summary>
        /// Animations loaded by LoadCustomAvatarAnimation, keyed by asset name.
        /// </summary>
        public Dictionary<string, CustomAvatarAnimationData> CustomAvatarAnimations = new Dictionary<string, CustomAvatarAnimationData>();

        public PlayState GameState { get; set; }

        /// <summary>
        /// Set by the first Draw, which calls OnFirstRender.
        /// </summary>
        private bool _firstRenderDone = false;

        public XnaGame()
        {
            // The render manager makes the GraphicsDeviceManager, which must exist before Run.
            RenderManager = new RenderManager(this);
            InputManager = new InputManager(this);
            StorageManager = new StorageManager();
            NetworkManager = new NetworkManager(this);
            Random = new Random();

            Components.Add(new GamerServicesComponent(this));

            SignedInGamer.SignedIn += PlayerSignedIn;
            SignedInGamer.SignedOut += PlayerSignedOut;
        }

        public bool IsTrialMode
        {
            get { return Guide.IsTrialMode; }
        }

        public void ShowPurchaseScreen(PlayerIndex player)
        {
            Guide.ShowMarketplace(player);
        }

        public void LoadTexture(string name)
        {
            Textures[name] = Content.Load<Texture2D>(name);
        }

        public void LoadCustomAvatarAnimation(string name)
        {
            CustomAvatarAnimations[name] = Content.Load<CustomAvatarAnimationData>(name);
        }

        /// <summary>
        /// While true the scenes do not tick.
        /// </summary>
        protected virtual bool GamePaused
        {
            get { return GameState == PlayState.Paused; }
        }

        protected virtual void GameWasPaused()
        {
        }

        protected virtual void GameWasUnPaused()
        {
        }

        /// <summary>
        /// Called once, at the start of the first Draw.
        /// </summary>
        protected virtual void OnFirstRender()
        {
        }

        public virtual void ButtonPushed(PlayerIndex player, Buttons b)
        {
        }

        public virtual void ButtonReleased(PlayerIndex player, Buttons b)
        {
        }

        protected virtual void PlayerSignedIn(object sender, SignedInEventArgs args)
        {
        }

        protected virtual void PlayerSignedOut(object sender, SignedOutEventArgs args)
        {
        }

        /// <summary>
        /// Called by the StorageManager when the storage device selector has ended, whether or
        /// not a device was chosen.
        /// </summary>
        public virtual void OnMemoryUnitSelected()
        {
        }

        /// <summary>
        /// A gamer joined the network session: every local gamer sends its avatar.
        /// </summary>
        public virtual void MultiPlayerSignIn(object sender, GamerJoinedEventArgs args)
        {
            GamerCollection<LocalNetworkGamer> localGamers = NetworkManager.LocalGamers;
            for (int i = 0; i < localGamers.Count; i++)
            {
                NetworkAvatarMessage message = new NetworkAvatarMessage();
                message.Description = localGamers[i].SignedInGamer.Avatar;
                NetworkManager.SendNetworkMessage(localGamers[i], message);
            }
        }

        /// <summary>
        /// Keeps a received avatar description on the sender's Tag.
        /// </summary>
        public virtual void MultiPlayerMessageReceived(NetworkMessage message, NetworkGamer sender)
        {
            if (message is NetworkAvatarMessage)
            {
                sender.Tag = ((NetworkAvatarMessage)message).Description;
            }
        }

        public virtual void MultiPlayerSessionEnded(object sender, NetworkSessionEndedEventArgs args)
        {
            NetworkManager.CloseSession();
        }

        protected override void LoadContent()
        {
            RenderManager.Load();
            base.LoadContent();
        }

        /// <summary>
        /// One frame: the pads (pushes and releases reach ButtonPushed and ButtonReleased), the
        /// scenes unless paused, the storage manager, then the network.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            InputManager.Update();

            if (!GamePaused)
            {
                for (int i = 0; i < RenderManager.Scenes.Count; i++)
                {
                    RenderManager.Scenes[i].Tick(gameTime.ElapsedGameTime);
                }
            }

            StorageManager.Update(gameTime.ElapsedGameTime, this);
            NetworkManager.OnTick(gameTime.ElapsedGameTime);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            if (!_firstRenderDone)
            {
                _firstRenderDone = true;
                OnFirstRender();
            }

            RenderManager.RenderScenes();

            base.Draw(gameTime);
        }
    }
}
