/*
 * Record of one object seen by a scanner: the actor, its distance and its position, all set once
 * in the constructor. It can be built only inside this assembly, and only Distance and Object have
 * getters.
 */
namespace PewEngine.Computers
{
    using Ralvero.Common;

    using Microsoft.Xna.Framework;

    struct ScannerObjectPositions
    {
        private float distance;

        private Vector2 position;

        private ICollisionActor obj;

        public float Distance
        {
            get
            {
                return this.distance;
            }
        }

        public ICollisionActor Object
        {
            get
            {
                return this.obj;
            }
        }

        internal ScannerObjectPositions(float distance, Vector2 position, ICollisionActor obj)
        {
            this.distance = distance;
            this.position = position;
            this.obj = obj;
        }
    }
}
