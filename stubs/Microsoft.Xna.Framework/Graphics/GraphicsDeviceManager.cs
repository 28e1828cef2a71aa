// Stand-in for XNA Framework 3.1's GraphicsDeviceManager: the members this game calls; it makes the one stand-in device.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.graphicsManager = this;
        }

        public int PreferredBackBufferWidth { get; set; } = 1920;
        public int PreferredBackBufferHeight { get; set; } = 1080;
        public ShaderProfile MinimumVertexShaderProfile { get; set; }
        public ShaderProfile MinimumPixelShaderProfile { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        // Game.Run calls this first: the back buffer takes the preferred size, and a new device has drawn nothing.
        internal void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
            FrameRecord.BeginFrame();
        }
    }
}
