/*
 * Declares game-wide state for the partial ShatterGame class: three nested enums and two static
 * TimeSpan fields.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using XnaGame;
using XnaGame.Renderables;
using Microsoft.Xna.Framework.Storage;
using CustomAnimations;
using System.Xml.Serialization;
using XnaGame.Actions;
#endregion

namespace ShatterGame
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class ShatterGame : XnaGame.XnaGame
    {
        #region Game State
        public enum Scape
        {
            Tree, Doom, City
        };

        /// <summary>
        /// Static, so every ShatterGame instance shares one value; both fields start at
        /// TimeSpan.Zero.
        /// </summary>
        public static TimeSpan MagnetTimeRemaining = TimeSpan.Zero;
        public static TimeSpan RapidFireRemaining = TimeSpan.Zero;

        /// <summary>
        /// Values are numbered 0 to 3 in declaration order, so Default is the zero value.
        /// </summary>
        public enum MultiPlayerState { Default, Joined, Ready, NotReady };
        #endregion
    }
}
