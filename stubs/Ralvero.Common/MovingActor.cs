// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
using System;
using Microsoft.Xna.Framework;
using Ralvero.Common.Asset;

namespace Ralvero.Common
{
    /// <summary>
    /// An actor that moves once per update: acceleration (thrust / mass) is added to the velocity,
    /// which is capped at <see cref="MaxSpeed"/> and added to the position.
    /// </summary>
    public class MovingActor<T> : Actor<T> where T : class, ISprite, IDeepCloneable
    {
        /// <summary>
        /// Share of the velocity taken away on each update while <see cref="Decelerate"/> is set.
        /// </summary>
        private const float BrakingFactor = 0.05f;

        public Vector2 Acceleration { get; set; }

        public Vector2 Velocity { get; set; }

        public float MaxSpeed { get; set; }

        /// <summary>
        /// The braking applied on the last update.
        /// </summary>
        public Vector2 Deceleration { get; set; }

        /// <summary>
        /// While set, the actor brakes towards a standstill.
        /// </summary>
        public bool Decelerate { get; set; }

        public int Mass { get; set; }

        public virtual int MassTotal
        {
            get { return this.Mass; }
        }

        public float ThrusterPower { get; set; }

        /// <summary>
        /// The most the actor turns in one update, in radians.
        /// </summary>
        public float RotationSpeed { get; set; }

        /// <summary>
        /// Keeps the actor inside the camera's view when it is drawn.
        /// </summary>
        public bool ClampToScreen { get; set; }

        public override void Update(UpdateContext context)
        {
            this.Deceleration = this.Decelerate ? -this.Velocity * BrakingFactor : Vector2.Zero;

            Vector2 velocity = this.Velocity + this.Acceleration + this.Deceleration;

            if (velocity.Length() > this.MaxSpeed)
            {
                velocity = Vector2.Normalize(velocity) * this.MaxSpeed;
            }

            this.Velocity = velocity;
            this.Position += this.Velocity;

            base.Update(context);
        }

        public override void Draw(DrawContext context)
        {
            if (this.ClampToScreen)
            {
                Vector2 halfView = new Vector2(context.GraphicsDevice.Viewport.Width, context.GraphicsDevice.Viewport.Height) / 2;
                this.Position = Vector2.Clamp(this.Position, context.Camera.Position - halfView, context.Camera.Position + halfView);
            }

            base.Draw(context);
        }

        public void RotateTowardsActor(ICollisionActor actor)
        {
            if (actor != null)
            {
                this.RotateTowardsPosition(actor.Position);
            }
        }

        /// <summary>
        /// Turns at most <see cref="RotationSpeed"/> towards the bearing Atan2(dx, -dy).
        /// </summary>
        public void RotateTowardsPosition(Vector2 position)
        {
            Vector2 delta = position - this.Position;
            float bearing = (float)Math.Atan2(delta.X, -delta.Y);
            float turn = MathHelper.WrapAngle(bearing - this.Angle);

            this.Angle = MathHelper.WrapAngle(this.Angle + MathHelper.Clamp(turn, -this.RotationSpeed, this.RotationSpeed));
        }
    }
}
