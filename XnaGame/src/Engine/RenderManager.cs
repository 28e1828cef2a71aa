using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XnaGame.Renderables;

namespace XnaGame.Engine
{
    public class RenderManager
    {
        /// <summary>
        /// Logical resolution. Everything is drawn into an off-screen target of this size and then
        /// scaled to the real back buffer.
        /// </summary>
        public const int ScreenWidth = 1920;
        public const int ScreenHeight = 1080;

        public static float GlobalScaleFactor = 1f;

        private SpriteBatch _spriteBatch;

        private static List<GameObject> _sceneObjects = new List<GameObject>();
        private static List<GameObject> _renderObjects = new List<GameObject>();
        private List<GameObject> _sceneLayers = new List<GameObject>();

        protected List<TextSprite> _hudList = new List<TextSprite>();

        #region Readonly properties

        /// <summary>
        /// Gets the list of hud elements to be drawn by the screen.
        /// </summary>
        public List<TextSprite> HudList
        {
            get
            {
                return _hudList;
            }
        }

        /// <summary>
        /// Gets the default device created by this manager.
        /// </summary>
        public GraphicsDeviceManager DeviceManager
        {
            get
            {
                return _deviceManager;
            }
        }
        /// <summary>
        /// Gets the default device created by this manager.
        /// </summary>
        public GraphicsDevice GraphicsDevice
        {
            get
            {
                return _graphicsDevice;
            }
        }

        /// <summary>
        /// Gets or sets the current projection matrix being used by the
        /// default graphics device.
        /// </summary>
        public Matrix ProjectionMatrix
        {
            get
            {
                return _camera.ProjectionMatrix;
            }
            set
            {
                _camera.ProjectionMatrix = value;
            }
        }

        /// <summary>
        /// Gets or sets the current camera used by default.
        /// </summary>
        public Camera Camera
        {
            get
            {
                return _camera;
            }
            set
            {
                _camera = value;
            }
        }
        public Camera.CameraStyle ProjectionStyle
        {
            get
            {
                return _camera.Style;
            }
        }
        /// <summary>
        /// Gets or sets the current viewmatrix used by the default graphics device
        /// and its default effects.
        /// </summary>
        public Matrix ViewMatrix
        {
            get
            {
                return _camera.ViewMatrix;
            }
            set
            {
                _camera.ViewMatrix = value;
            }
        }

        /// <summary>
        /// Gets the default basic effect used by this manager.
        /// </summary>
        public BasicEffect BasicEffect
        {
            get
            {
                return _basicEffect;
            }
        }

        /// <summary>
        /// Gets the list of scenes. Each scene can have multiple renderable objects with in it.
        /// </summary>
        public List<GameObject> Scenes
        {
            get
            {
                return _sceneLayers;
            }
        }

        public GameObject CurrentScene
        {
            get
            {
                return _currentScene;
            }
        }
        #endregion

        /// <summary>
        /// Sorts by world-space Z (M43), farthest first. Equal values return 0; the sort is not
        /// stable, so the order of ties may still change between frames.
        /// </summary>
        public static int ZCompare(GameObject a, GameObject b)
        {
            float a_Z = a.LocalToWorld.M43;
            float b_Z = b.LocalToWorld.M43;

            if (a_Z == b_Z)
                return 0;

            if (a_Z > b_Z)
                return -1;

            return 1;
        }

        /// <summary>
        /// Add a scene object to the current list of scenes to be drawn.
        /// </summary>
        /// <param name="go"></param>
        public void AddScene(GameObject go)
        {
            _sceneLayers.Add(go);
        }

        /// <summary>
        /// Game loop draw function. This method draws the model in the archetecture tree and
        /// its children.
        /// </summary>
        public void RenderScenes()
        {
            PrepareBackBuffer();

            _sceneLayers.Sort(ZCompare);

            // For every layer in the scene
            for (int zLayer = 0; zLayer < _sceneLayers.Count; zLayer++)
            {
                // Get objects within this layer of the scene
                GameObject layer = _sceneLayers[zLayer];
                _currentScene = layer;
                _renderObjects.Clear();

                // The layer fills the shared static list again on each pass, so the objects come
                // from the current layer only.
                _sceneObjects = layer.Traverse(layer, _sceneObjects);

                // for every object in this layer
                for (int objectNum = 0; objectNum < _sceneObjects.Count; objectNum++)
                {
                    GameObject obj = _sceneObjects[objectNum];
                    _renderObjects.Add(obj);
                }

                // Each layer sorts and draws its own objects only.
                _renderObjects.Sort(ZCompare);

                // Objects are drawn from the end of the list back to the start.
                for (int i = _renderObjects.Count - 1; i >= 0; i--)
                {
                    _renderObjects[i].Draw(this);
                }
            }

            PresentBackBuffer();
        }

        /// <summary>
        /// Switches back buffer to the render target instead of directly rendering
        /// to the screen.
        /// </summary>
        public void PrepareBackBuffer()
        {
            // The device's own depth buffer is saved and swapped for one that matches the render
            // target, because XNA 3.1 requires the depth buffer to be no smaller than the target
            // and of a matching multisample type.
            DefaultDepthBuffer = _graphicsDevice.DepthStencilBuffer;
            _graphicsDevice.DepthStencilBuffer = StencilBuffer;

            _graphicsDevice.SetRenderTarget(0, RenderTarget);

            _graphicsDevice.Clear(Color.Black);
        }

        /// <summary>
        /// Takes the current render target data and presents it to the screen.
        /// </summary>
        public void PresentBackBuffer()
        {
            // The target must be unbound before GetTexture can read its contents.
            _graphicsDevice.SetRenderTarget(0, null);

            Texture2D backBuffer = RenderTarget.GetTexture();

            // The original depth buffer is restored before drawing to the real back buffer.
            _graphicsDevice.DepthStencilBuffer = DefaultDepthBuffer;
            _graphicsDevice.Clear(Color.Black);

            float scaleWidth = _graphicsDevice.PresentationParameters.BackBufferWidth / (float)ScreenWidth;
            float scaleHeight = _graphicsDevice.PresentationParameters.BackBufferHeight / (float)ScreenHeight;

            Vector3 translationVector = new Vector3(-ScreenWidth / 2, -ScreenHeight / 2, 0);
            Vector3 scaleVector = new Vector3(scaleWidth * GlobalScaleFactor, scaleHeight * GlobalScaleFactor, 1);

            // Centers the 1920x1080 image on its origin, scales it to the back buffer times
            // GlobalScaleFactor, then moves it to the center of the title-safe area. For example,
            // a 1280x720 back buffer at scale 0.8 gives about 0.533 on each axis.
            Matrix gameScaleMatrix =
                    Matrix.CreateTranslation(translationVector)
                    * Matrix.CreateScale(scaleVector)
                    * Matrix.CreateTranslation(new Vector3(_graphicsDevice.Viewport.TitleSafeArea.Center.X, _graphicsDevice.Viewport.TitleSafeArea.Center.Y, 0));

            // The scene is copied with no blending, so its alpha cannot show through the black
            // clear.
            _spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None, gameScaleMatrix);
            _spriteBatch.Draw(backBuffer, new Vector2(0, 0), Color.White);
            _spriteBatch.End();

            // HUD text uses the same matrix, so HUD positions are given in 1920x1080 coordinates.
            _spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, gameScaleMatrix);
            for (int i = 0; i < _hudList.Count; i++)
            {
                TextSprite item = _hudList[i];
                if (!item.Visible)
                    continue;

                _spriteBatch.DrawString(item.SpriteFont, item.Text,
                    new Vector2(item.Position.X, item.Position.Y), item.Color,
                    0f, Vector2.Zero, new Vector2(item.Scale.X, item.Scale.Y), SpriteEffects.None, 0f);
            }
            _spriteBatch.End();
        }

        /// <summary>
        /// Scales the screen. Cap is between .6 and 1.0
        /// </summary>
        /// <param name="dS"></param>
        public void ChangeGlobalScale(float dS)
        {
            GlobalScaleFactor += dS;

            if (GlobalScaleFactor >= 1f)
                GlobalScaleFactor = 1f;
            // Keeps the scale between 0.6 and 1.0.
            if (GlobalScaleFactor <= .6)
                GlobalScaleFactor = .6f;
        }

        /// <summary>
        /// Tries to find an RGB with alpha hardware supported back buffer.
        /// This is here for those graphics cards that dont have it by default.
        /// </summary>
        public static RenderTarget2D CreateRenderTarget(GraphicsDevice device, int numberLevels, SurfaceFormat surface)
        {
            MultiSampleType type = device.PresentationParameters.MultiSampleType;

            // If the adapter cannot render to the requested format, the display format is used.
            // The multisample check runs only when the format is supported.
            if (!GraphicsAdapter.DefaultAdapter.CheckDeviceFormat(DeviceType.Hardware, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format, TextureUsage.None,
                QueryUsages.None, ResourceType.RenderTarget, surface))
            {
                surface = device.DisplayMode.Format;
            }

            else if (!GraphicsAdapter.DefaultAdapter.CheckDeviceMultiSampleType(DeviceType.Hardware, surface, device.PresentationParameters.IsFullScreen, type))
            {
                type = MultiSampleType.None;
            }

            int width;
            int height;

            // The target is sized to the logical screen, rounded to hardware texture limits.
            CheckTextureSize(ScreenWidth, ScreenHeight, out width, out height);

            return new RenderTarget2D(device, width, height, numberLevels, surface, type, 0);
        }

        /// <summary>
        /// Checks to see if the current texturing limit can support the passed in size. If it cant
        /// it will create it with params that are supported.
        /// </summary>
        /// <param name="width">Original width.</param>
        /// <param name="height">Original height.</param>
        /// <param name="newwidth">Supported width.</param>
        /// <param name="newheight">Supported height</param>
        /// <returns>Wether or not the original width and height was supported.</returns>
        public static bool CheckTextureSize(int width, int height, out int newwidth, out int newheight)
        {
            bool powerTexture = false;
            GraphicsDeviceCapabilities caps = GraphicsAdapter.DefaultAdapter.GetCapabilities(DeviceType.Hardware);

            GraphicsDeviceCapabilities.TextureCaps textureCaps = caps.TextureCapabilities;
            if (textureCaps.RequiresPower2)
            {
                powerTexture = true;
                // Rounds up to the next power of two, for example 1920 to 2048 and 1080 to 2048.
                double pow2 = Math.Ceiling(Math.Log(width) / Math.Log(2));
                width = (int)Math.Pow(2, pow2);

                pow2 = Math.Ceiling(Math.Log(height) / Math.Log(2));
                height = (int)Math.Pow(2, pow2);
            }
            // A square-only device uses the larger side, so 1920x1080 becomes 2048x2048 after the
            // power-of-two step.
            if (caps.TextureCapabilities.RequiresSquareOnly)
            {
                powerTexture = true;
                width = Math.Max(width, height);
                height = width;
            }

            // The result is clamped to the device maximum, which can make it smaller than the
            // logical size. The return value reports whether any rounding was required, not
            // whether the original size fit.
            newwidth = Math.Min(caps.MaxTextureWidth, width);
            newheight = Math.Min(caps.MaxTextureHeight, height);

            return powerTexture;
        }

        /// <summary>
        /// Returns a derpth stencil buffer with the same supported features as the 
        /// default render target.
        /// </summary>
        /// <param name="target">Target buffer to base off of.</param>
        /// <returns>Depth stencil</returns>
        public static DepthStencilBuffer CreateDepthStencil(RenderTarget2D target)
        {
            // Matches the target's size and multisampling while using the device's current depth
            // format, so it can be bound with the render target.
            return new DepthStencilBuffer(target.GraphicsDevice, target.Width, target.Height,
                target.GraphicsDevice.DepthStencilBuffer.Format, target.MultiSampleType, target.MultiSampleQuality);
        }

        /// <summary>
        /// Creates a depth stencil with the passed in depth format.
        /// </summary>
        /// <param name="target">Target to base returned buffer off of.</param>
        /// <param name="depth">Depth buffer format.</param>
        /// <returns></returns>
        public static DepthStencilBuffer CreateDepthStencil(RenderTarget2D target, DepthFormat depth)
        {
            // If the requested depth format is not compatible with the target format, the device's
            // current depth format is used.
            if (GraphicsAdapter.DefaultAdapter.CheckDepthStencilMatch(DeviceType.Hardware, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Format,
                target.Format, depth))
            {
                return new DepthStencilBuffer(target.GraphicsDevice, target.Width, target.Height, depth,
                    target.MultiSampleType, target.MultiSampleQuality);
            }
            else
            {
                return CreateDepthStencil(target);
            }
        }

        /// <summary>
        /// Called when the RenderManager is needed to use the graphics device.
        /// </summary>
        public void Load()
        {
            // Must run after the graphics device exists, which is why this is separate from the
            // constructor.
            _graphicsDevice = _deviceManager.GraphicsDevice;
            _spriteBatch = new SpriteBatch(_graphicsDevice);
            RenderTarget = CreateRenderTarget(_graphicsDevice, 1, SurfaceFormat.Rgba32);
            StencilBuffer = CreateDepthStencil(RenderTarget);
            _basicEffect = new BasicEffect(_graphicsDevice, null);
            _camera = new Camera(Camera.CameraStyle.Perspective);
        }
        public RenderManager(Game game)
        {
            _deviceManager = new GraphicsDeviceManager(game);
            // Asks for a back buffer at the logical size; the device may still give another size,
            // which PresentBackBuffer scales to fit.
            _deviceManager.PreferredBackBufferWidth = ScreenWidth;
            _deviceManager.PreferredBackBufferHeight = ScreenHeight;
        }

        #region HUGE READONLY GRAPHIC DATA
        protected GraphicsDeviceManager _deviceManager;
        protected GraphicsDevice _graphicsDevice;

        private RenderTarget2D RenderTarget;
        private DepthStencilBuffer StencilBuffer;
        private DepthStencilBuffer DefaultDepthBuffer;
        private GameObject _currentScene;
        #endregion

        #region Properties
        public Camera _camera;
        private BasicEffect _basicEffect;
        #endregion
    }
}
