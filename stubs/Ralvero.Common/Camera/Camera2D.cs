// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ralvero.Common.Camera
{
    /// <summary>
    /// A camera that centres its position in the viewport; a parallax factor below one moves a
    /// layer slower than the camera.
    /// </summary>
    public class Camera2D
    {
        public Camera2D(Viewport viewport)
        {
            this.Viewport = viewport;
        }

        public Viewport Viewport { get; set; }

        /// <summary>
        /// The world point shown at the centre of the viewport.
        /// </summary>
        public Vector2 Position { get; set; }

        public Matrix GetViewMatrix(Vector2 parallax)
        {
            return Matrix.CreateTranslation(-this.Position.X * parallax.X, -this.Position.Y * parallax.Y, 0f)
                * Matrix.CreateTranslation(this.Viewport.Width / 2f, this.Viewport.Height / 2f, 0f);
        }

        public Vector2 WorldToScreen(Vector2 position, Vector2 parallax)
        {
            return Vector2.Transform(position, this.GetViewMatrix(parallax));
        }
    }
}
