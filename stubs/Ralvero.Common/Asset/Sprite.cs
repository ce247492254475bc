// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ralvero.Common.Asset
{
    /// <summary>
    /// Something drawn at a position and rotation.
    /// </summary>
    public interface ISprite
    {
        Vector2 Position { get; set; }

        float Rotation { get; set; }

        /// <summary>
        /// The size of what is drawn, at the origin.
        /// </summary>
        Rectangle Bounds { get; }

        void Draw(DrawContext context);
    }

    /// <summary>
    /// A texture drawn through the context's sprite batch, centred on its position by default.
    /// </summary>
    public class Sprite : CommonObject, ISprite, IDeepCloneable
    {
        public Sprite(Texture2D texture)
        {
            this.Texture = texture;
            this.Color = Color.White;
            this.TextureOrigin = new Vector2(texture.Width / 2f, texture.Height / 2f);
        }

        public Texture2D Texture { get; set; }

        public Vector2 Position { get; set; }

        public float Rotation { get; set; }

        public Color Color { get; set; }

        /// <summary>
        /// The texture's point that is drawn at <see cref="Position"/>.
        /// </summary>
        public Vector2 TextureOrigin { get; set; }

        public Rectangle Bounds
        {
            get { return this.Texture.Bounds; }
        }

        public void Draw(DrawContext context)
        {
            context.SpriteBatch.Draw(this.Texture, this.Position, null, this.Color, this.Rotation, this.TextureOrigin, 1f, SpriteEffects.None, 0f);
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
