/*
 * Marks a circular zone around a point that lasts a set number of milliseconds of game time,
 * counting down on each update and testing whether positions fall inside it.
 */
using Microsoft.Xna.Framework;
using Ralvero.Common;

namespace PewEngine.Computers
{
    public struct Interference : IContextUpdatable
    {
        Vector2 position;
        int lifeTime;
        bool enabled;

        public bool Enabled { get { return this.enabled;}}

        int range;

        public Interference(Vector2 position, int range, int lifeTime)
        {
            this.enabled = true;

            this.position = position;

            this.range = range;

            this.lifeTime = lifeTime;
        }

        public void Update(UpdateContext context)
        {
            // Elapsed time is cut to whole milliseconds: with lifeTime 100 and 16.67 ms frames, 16
            // is taken off each time, leaving 4 after six updates and -12 after seven, when it
            // turns off.
            this.lifeTime -= (int)context.GameTime.ElapsedGameTime.TotalMilliseconds;

            if (lifeTime < 0)
            {
                this.enabled = false;
            }
        }

        public bool IsInRange(Vector2 position)
        {
            // Squared distance against squared range, so no square root is taken.
            if ((this.position - position).LengthSquared() <= this.range * this.range)
            {
                return true;
            }

            return false;
        }
    }
}
