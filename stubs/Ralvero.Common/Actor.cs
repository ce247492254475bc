// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
using System;
using Microsoft.Xna.Framework;
using Ralvero.Common.Asset;
using Ralvero.Common.Camera;

namespace Ralvero.Common
{
    public enum CollisionAccuracy
    {
        /// <summary>
        /// Bounding boxes overlap.
        /// </summary>
        Simple,

        /// <summary>
        /// The circles inside the bounding boxes overlap.
        /// </summary>
        Complex
    }

    public interface ICollisionActor
    {
        bool Enabled { get; }

        Vector2 Position { get; }

        Rectangle BoundingBox { get; }

        bool CollidesWith(ICollisionActor target, CollisionAccuracy accuracy, out Vector2 position);

        void CollisionOccured(Vector2 collisionPosition, ICollisionActor target);
    }

    /// <summary>
    /// An actor that an <see cref="ActorPool"/> can hold, update, draw and hand out again.
    /// </summary>
    public interface IPoolableActor : ICommonObject, IContextUpdatable, IContextDrawable
    {
    }

    /// <summary>
    /// A named object in the world, drawn through its sprite asset. Position is its centre; an angle
    /// of zero faces screen up.
    /// </summary>
    public class Actor<T> : CommonObject, ICollisionActor, IContextUpdatable, IContextDrawable, IParallaxable, IDeepCloneable
        where T : class, ISprite, IDeepCloneable
    {
        public bool Enabled { get; set; }

        public bool Visible { get; set; }

        public Vector2 Position { get; set; }

        public float Angle { get; set; }

        public Asset<T> Sprites { get; set; }

        public Asset<Sound> Sound { get; set; }

        public ParallaxLayer ParallaxLayer { get; set; }

        /// <summary>
        /// The sprite a store shows.
        /// </summary>
        public ISprite Sprite
        {
            get { return this.Sprites == null ? null : this.Sprites.AssetContainer; }
        }

        /// <summary>
        /// The sprite's size, centred on <see cref="Position"/>.
        /// </summary>
        public Rectangle BoundingBox
        {
            get
            {
                Rectangle bounds = this.Sprite == null ? Rectangle.Empty : this.Sprite.Bounds;
                return new Rectangle((int)this.Position.X - bounds.Width / 2, (int)this.Position.Y - bounds.Height / 2, bounds.Width, bounds.Height);
            }
        }

        /// <summary>
        /// Whether the actor lay in the camera's view when it was last drawn.
        /// </summary>
        public bool OnScreen { get; private set; }

        public virtual void Update(UpdateContext context)
        {
            if (this.Sprite != null)
            {
                this.Sprite.Position = this.Position;
                this.Sprite.Rotation = this.Angle;
            }
        }

        public virtual void Draw(DrawContext context)
        {
            if (this.Sprite == null)
            {
                return;
            }

            this.Sprite.Position = this.Position;
            this.Sprite.Rotation = this.Angle;
            this.Sprite.Draw(context);

            Vector2 parallax = this.ParallaxLayer == null ? Vector2.One : this.ParallaxLayer.Parallax;
            Vector2 screen = context.Camera.WorldToScreen(this.Position, parallax);
            Rectangle view = new Rectangle(0, 0, context.GraphicsDevice.Viewport.Width, context.GraphicsDevice.Viewport.Height);
            view.Inflate(this.BoundingBox.Width / 2, this.BoundingBox.Height / 2);
            this.OnScreen = view.Contains(screen);
        }

        public virtual bool CollidesWith(ICollisionActor target, CollisionAccuracy accuracy, out Vector2 position)
        {
            Rectangle box = this.BoundingBox;
            Rectangle other = target.BoundingBox;
            position = Vector2.Zero;

            if (!box.Intersects(other))
            {
                return false;
            }

            if (accuracy == CollisionAccuracy.Simple)
            {
                position = Rectangle.Intersect(box, other).Center.ToVector2();
                return true;
            }

            float radius = Math.Min(box.Width, box.Height) / 2f;
            float otherRadius = Math.Min(other.Width, other.Height) / 2f;
            Vector2 between = target.Position - this.Position;

            if (between.LengthSquared() >= (radius + otherRadius) * (radius + otherRadius))
            {
                return false;
            }

            // The contact point divides the line between the centres by the radii.
            position = this.Position + between * (radius / (radius + otherRadius));
            return true;
        }

        /// <summary>
        /// Called on both actors of a colliding pair; subclasses react to it.
        /// </summary>
        public virtual void CollisionOccured(Vector2 collisionPosition, ICollisionActor target)
        {
        }

        /// <summary>
        /// A copy with its own sprite and sound.
        /// </summary>
        public virtual object Clone()
        {
            var clone = (Actor<T>)this.MemberwiseClone();

            if (this.Sprites != null)
            {
                clone.Sprites = this.Sprites.Clone() as Asset<T>;
            }

            if (this.Sound != null)
            {
                clone.Sound = this.Sound.Clone() as Asset<Sound>;
            }

            return clone;
        }
    }
}
