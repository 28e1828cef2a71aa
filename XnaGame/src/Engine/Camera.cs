/*
 * Builds a projection matrix for one of two camera styles and a default view matrix. The
 * constructor reads RenderManager's screen size or graphics device viewport, so those must be set
 * up before a Camera is made.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace XnaGame.Engine
{
    /// <summary>
    /// Defines the camera/ view matrix for any GameObject
    /// </summary>
    public class Camera
    {
        private CameraStyle _style;
        public CameraStyle Style 
        {
            get { return this._style; }
        }

        public Matrix ProjectionMatrix = Matrix.Identity;
        /// <summary>
        /// Places the eye at (0,0,1) looking toward (0,0,-1) with Y up.
        /// </summary>
        public Matrix ViewMatrix = Matrix.CreateLookAt(Vector3.Backward, Vector3.Forward, Vector3.Up);

        // Defines a new camera,orthographic and persepective

        public Camera(CameraStyle style)
        {
            _style = style;
            if (_style == CameraStyle.Orthographic)
            {
                // The visible area is ScreenWidth by ScreenHeight world units centred on the view
                // axis, clipped between depths 1 and 10000.
                ProjectionMatrix = Matrix.CreateOrthographic(RenderManager.ScreenWidth, RenderManager.ScreenHeight, 1f, 10000);
            }
            else
            {
                ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView( MathHelper.PiOver4, XnaGame.RenderManager.GraphicsDevice.Viewport.AspectRatio, 1f, 10000 );
            }
        }

        public enum CameraStyle
        {
            Perspective,
            Orthographic
        }
    }
}
