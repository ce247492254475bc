// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
using Microsoft.Xna.Framework;

namespace Ralvero.Common.Camera
{
    /// <summary>
    /// A layer of the world that moves with the camera by its parallax factor.
    /// </summary>
    public class ParallaxLayer : CommonObject
    {
        public Vector2 Parallax { get; set; } = Vector2.One;
    }

    /// <summary>
    /// Something drawn on a parallax layer.
    /// </summary>
    public interface IParallaxable
    {
        ParallaxLayer ParallaxLayer { get; set; }
    }
}
