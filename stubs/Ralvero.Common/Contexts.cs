// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Ralvero.Common.Camera;

namespace Ralvero.Common
{
    public interface IContextUpdatable
    {
        bool Enabled { get; }

        void Update(UpdateContext context);
    }

    public interface IContextDrawable
    {
        bool Visible { get; }

        void Draw(DrawContext context);
    }

    /// <summary>
    /// What one update of the game hands to everything it updates.
    /// </summary>
    public class UpdateContext
    {
        public GameTime GameTime { get; set; }

        /// <summary>
        /// The keyboard as it was read for this update; key bindings act on it.
        /// </summary>
        public KeyboardState KeyboardState { get; set; }
    }

    /// <summary>
    /// What one draw of the game hands to everything it draws.
    /// </summary>
    public class DrawContext
    {
        public SpriteBatch SpriteBatch { get; set; }

        public GraphicsDevice GraphicsDevice { get; set; }

        public Camera2D Camera { get; set; }

        /// <summary>
        /// Advances animations; without it they stand still.
        /// </summary>
        public GameTime GameTime { get; set; }
    }

    /// <summary>
    /// State shared by the whole game session.
    /// </summary>
    public static class SessionContext
    {
        public static Dictionary<string, SpriteFont> Fonts { get; } = new Dictionary<string, SpriteFont>();

        public static Random RandomObject { get; set; } = new Random();
    }
}
