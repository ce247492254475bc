// Replaces the maker's common library (Ralvero.Common), which no registry serves: a small working
// stand-in written from PewEngine's calls.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Ralvero.Common
{
    /// <summary>
    /// Holds reusable actors: enabled ones are updated, visible ones drawn, and disabled ones are
    /// free to be handed out again.
    /// </summary>
    public class ActorPool
    {
        private readonly List<IPoolableActor> actors = new List<IPoolableActor>();

        public void AddActorToPool<T>(T actor) where T : IPoolableActor
        {
            this.actors.Add(actor);
        }

        public void RemoveActorFromPool<T>(T actor) where T : IPoolableActor
        {
            this.actors.Remove(actor);
        }

        public List<T> GetEnabledActors<T>()
        {
            return this.actors.Where(actor => actor.Enabled).OfType<T>().ToList();
        }

        /// <summary>
        /// A disabled actor of the type, or null when all are in use.
        /// </summary>
        public T GetFirstAvailableActor<T>()
        {
            return this.actors.Where(actor => !actor.Enabled).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// A disabled actor of the type with the given name, or null when all are in use.
        /// </summary>
        public T GetFirstAvailableActor<T>(string name)
        {
            return this.actors.Where(actor => !actor.Enabled && actor.Name == name).OfType<T>().FirstOrDefault();
        }

        public void Update(UpdateContext context)
        {
            // By index, so an actor may join the pool while it updates.
            for (int i = 0; i < this.actors.Count; i++)
            {
                if (this.actors[i].Enabled)
                {
                    this.actors[i].Update(context);
                }
            }
        }

        public void Draw(DrawContext context)
        {
            foreach (var actor in this.actors.Where(actor => actor.Visible))
            {
                actor.Draw(context);
            }
        }

        /// <summary>
        /// Tests every enabled actor of the first pool against every enabled actor of the second, and
        /// tells both actors of each colliding pair.
        /// </summary>
        public static void SearchAndTriggerCollisions<T1, T2>(ActorPool first, ActorPool second, CollisionAccuracy accuracy)
            where T1 : ICollisionActor
            where T2 : ICollisionActor
        {
            var others = second.GetEnabledActors<T2>();

            foreach (var actor in first.GetEnabledActors<T1>())
            {
                others.ForEach(other => TriggerCollision(actor, other, accuracy));
            }
        }

        /// <summary>
        /// Tests every enabled actor of the pool against one actor.
        /// </summary>
        public static void SearchAndTriggerCollisions<T1, T2>(ActorPool pool, T2 other, CollisionAccuracy accuracy)
            where T1 : ICollisionActor
            where T2 : ICollisionActor
        {
            pool.GetEnabledActors<T1>().ForEach(actor => TriggerCollision(actor, other, accuracy));
        }

        private static void TriggerCollision(ICollisionActor actor, ICollisionActor other, CollisionAccuracy accuracy)
        {
            Vector2 position;

            // An actor that an earlier pair disabled takes no further hits.
            if (actor.Enabled && other.Enabled && actor.CollidesWith(other, accuracy, out position))
            {
                actor.CollisionOccured(position, other);
                other.CollisionOccured(position, actor);
            }
        }
    }
}
