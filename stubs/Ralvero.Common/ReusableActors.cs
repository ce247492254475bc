// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Ralvero.Common.Asset;

namespace Ralvero.Common
{
    /// <summary>
    /// A pooled animated actor, such as an explosion; it returns to its pool when its animation
    /// has played out.
    /// </summary>
    public class ReusableAnimatedActor : Actor<AnimationSet>, IPoolableActor
    {
        public override void Update(UpdateContext context)
        {
            base.Update(context);

            if (this.Sprites.AssetContainer.IsFinished)
            {
                this.Reset();
            }
        }

        /// <summary>
        /// Returns the actor to its pool.
        /// </summary>
        public virtual void Reset()
        {
            this.Enabled = false;
            this.Visible = false;
        }
    }

    /// <summary>
    /// A pooled animated actor that moves, such as a cargo container.
    /// </summary>
    public class ReusableAnimatedMovingActor : MovingActor<AnimationSet>, IPoolableActor
    {
        /// <summary>
        /// Returns the actor to its pool, at rest.
        /// </summary>
        public virtual void Reset()
        {
            this.Enabled = false;
            this.Visible = false;
            this.Velocity = Vector2.Zero;
            this.Acceleration = Vector2.Zero;
        }
    }

    /// <summary>
    /// A group of pooled effects, by name, started together inside an area.
    /// </summary>
    public class ActorCluster : IDeepCloneable
    {
        public List<string> ActorNames { get; set; } = new List<string>();

        /// <summary>
        /// Takes a free actor of each name from the pool and starts its first animation at a random
        /// point inside the area; a name with no free actor is skipped.
        /// </summary>
        public void Activate<T>(ActorPool pool, Rectangle area) where T : ReusableAnimatedActor
        {
            foreach (string name in this.ActorNames)
            {
                T actor = pool.GetFirstAvailableActor<T>(name);

                if (actor != null)
                {
                    AnimationSet animation = actor.Sprites.AssetContainer;
                    animation.QueueAnimation(animation.AnimatedSpritePool[0].Name, true);
                    actor.Position = new Vector2(
                        SessionContext.RandomObject.Next(area.Left, area.Right + 1),
                        SessionContext.RandomObject.Next(area.Top, area.Bottom + 1));
                    actor.Enabled = true;
                    actor.Visible = true;
                }
            }
        }

        public object Clone()
        {
            return new ActorCluster { ActorNames = new List<string>(this.ActorNames) };
        }
    }
}
