/*
 * Defines a pooled, spinning marker left where a ship jumps. Activate copies the ship's position,
 * jump destination and total mass, queues the entry or exit animation and enables the marker.
 * Update turns it and counts elapsed milliseconds, and Reset runs once the count passes Lifetime,
 * clearing the destination, mass and counter for reuse.
 */
using PewEngine.Ships;
using Ralvero.Common;
using Microsoft.Xna.Framework;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework.Content;
using PewEngine.Modules.Equipment;
using PewEngine.Projectiles;
using PewEngine.Computers;

namespace PewEngine.Universe
{
    public class JumpPoint : ReusableAnimatedActor
    {
        private int lifetimeCounter;
        public int Lifetime { get; set; }

        [ContentSerializerIgnore]
        public int Mass { get; private set; }

        [ContentSerializerIgnore]
        public SystemLocation Destination { get; private set; }

        public override void Update(UpdateContext context)
        {
            base.Update(context);

            // The turn is per frame, not scaled by elapsed time, so spin speed follows the frame
            // rate.
            Angle += 0.01f;

            // Lifetime is in milliseconds.
            lifetimeCounter += (int)context.GameTime.ElapsedGameTime.TotalMilliseconds;

            // The test is strict: with Lifetime 2000 and 16 ms frames, the count is exactly 2000
            // after 125 frames and resets on the 126th at 2016.
            if (lifetimeCounter > Lifetime)
            {
                Reset();
            }
        }

        public override void Reset()
        {
            base.Reset();

            Destination = null;
            Mass = 0;
            lifetimeCounter = 0; 
        }

        /// <summary>
        /// Needs at least two entries in AnimatedSpritePool; entry picks the first animation and
        /// exit the second.
        /// </summary>
        internal void Activate(Ship ship, bool entry)
        {
            Position = ship.Position;
            Destination = ship.JumpToLocation;
            Mass = ship.MassTotal;

            if(entry)
            {
                Sprites.AssetContainer.QueueAnimation(Sprites.AssetContainer.AnimatedSpritePool[0].Name);
            }
            else
            {
                Sprites.AssetContainer.QueueAnimation(Sprites.AssetContainer.AnimatedSpritePool[1].Name);
            }

            Enabled = true;
            Visible = true;
        }

        public override object Clone()
        {
            // lifetimeCounter is copied, so the clone expires after the same remaining time as the
            // original.
            return new JumpPoint
            {
                Name = Name,
                Enabled = Enabled,
                Visible = Visible,
                Position = Position,
                Sprites = Sprites.Clone() as Asset<AnimationSet>,
                Angle = Angle,
                ParallaxLayer = ParallaxLayer,

                lifetimeCounter = lifetimeCounter,
                Lifetime = Lifetime,
                Mass = Mass,
                Destination = Destination
            };
        }
    }
}
