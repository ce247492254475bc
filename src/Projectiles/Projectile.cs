/*
 * Implements a pooled projectile that is launched from a weapon, flies under constant thrust,
 * leaves a trail, and removes itself on impact or when its lifetime runs out. Fire places it at
 * the firing mount with a random spread and turns it on. Update spawns trail effects, counts
 * lifetime, and turns a pending destruction into a Reset. Destroy only marks it and plays the hit
 * effects, so the return to the idle state happens during the next Update. Collision tests skip
 * the firing ship.
 */
using Ralvero.Common;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using PewEngine.Modules.Weapons;
using PewEngine.Ships;

namespace PewEngine.Projectiles
{
    public class Projectile : MovingActor<Sprite>, IDeepCloneable, IPoolableActor, ICollisionActor, IContextDrawable, IContextUpdatable
    {
        /// <summary>
        /// Set by Destroy and acted on at the end of Update, where Reset clears it again.
        /// </summary>
        private bool destroyed;

        public int Damage { get; set; }

        public Damage DamageType { get; set; }

        /// <summary>
        /// Time to live duration in miliseconds
        /// </summary>
        protected internal int lifetimeDuration;

        /// <summary>
        /// Time to live in miliseconds
        /// </summary>
        public int Lifetime { get; set; }

        public ActorCluster ExplosionCluster { get; set; }

        public ActorCluster TrailCluster { get; set; }

        public int TrailInterval { get; set; }

        /// <summary>
        /// Max speed of the projectile when it's fired
        /// </summary>
        protected internal float originalMaxSpeed;

        /// <summary>
        /// The interval between the fires showing on the screen
        /// Not specified in screen units, this is only used to determine how fast
        /// the actual fire busters out.
        /// </summary>
        protected internal int timeSinceLastTrail;

        /// <summary>
        /// The weapon that fired (or is currently) the projectile. Set in Fire(). Set to null in Reset()
        /// </summary>
        [ContentSerializerIgnore]
        public Weapon ParentWeapon { get; set; }

        /// <summary>
        /// Returns the projectile to an idle, invisible state with zeroed motion and timers so it
        /// can be launched again. MaxSpeed is restored from originalMaxSpeed.
        /// </summary>
        public virtual void Reset()
        {
            ParentWeapon = null;
            Enabled = false;
            Visible = false;
            Velocity = Vector2.Zero;
            Position = Vector2.Zero;
            MaxSpeed = originalMaxSpeed;
            timeSinceLastTrail = 0;
            Acceleration = Vector2.Zero;
            destroyed = false;
            lifetimeDuration = 0;
        }

        /// <summary>
        /// Fires the projectile
        /// </summary>
        /// <param name="parent">The weapon that fires it</param>
        public void Fire(Weapon parent)
        {
            // A uniform value in [0, Spread) degrees. Subtracting half of Spread centres it, so
            // with Spread 10 a draw of 0.3 gives 3 - 5 = -2 degrees off the ship's heading.
            float tmpspread = ((float)SessionContext.RandomObject.NextDouble() * parent.Spread);

            Angle = parent.ParentMount.ParentShip.Angle + MathHelper.ToRadians(tmpspread - parent.Spread/2);
            Matrix rotationMatrix = Matrix.CreateRotationZ(Angle);
            // The mount offset is rotated by the projectile's angle, spread included, and added to
            // the ship position.
            Position = parent.ParentMount.ParentShip.Position + Vector2.Transform(parent.ParentMount.MountPointOffset, rotationMatrix);
            // Starting from the ship's velocity makes the shot inherit the ship's motion.
            Velocity = parent.ParentMount.ParentShip.Velocity;
            ParentWeapon = parent;

            // (0, -1) is forward at angle 0, so the thrust points along the heading. Its magnitude
            // is ThrusterPower / Mass, for example 500 / 5 = 100.
            Vector2 tmpThrust = new Vector2(0, -1f);
            Acceleration = Vector2.Transform(tmpThrust, rotationMatrix) * (ThrusterPower / Mass);

            // The sprite's position and rotation are held apart from the projectile's own, so they
            // are set here as well.
            Sprites.AssetContainer.Position = Position;
            Sprites.AssetContainer.Rotation = Angle;

            Enabled = true;
            Visible = true;
        }

        public override void Update(UpdateContext context)
        {
            base.Update(context);

            if (Enabled)
            {
                // The trail timer grows on every enabled frame and is reset only when a trail
                // effect is spawned.
                timeSinceLastTrail += (int)context.GameTime.ElapsedGameTime.TotalMilliseconds;

                if (TrailCluster != null && timeSinceLastTrail > TrailInterval)
                {
                    Matrix rotationMatrix = Matrix.CreateRotationZ(Angle);
                    // Positive Y points opposite the thrust, so half the sprite height, rotated by
                    // Angle, puts the trail point behind the sprite position.
                    Vector2 trailOffset = new Vector2(0, Sprites.AssetContainer.Bounds.Height/2);
                    Vector2 rotatedTrailOffset = Vector2.Transform(trailOffset, rotationMatrix);
                    
                    // A 1x1 rectangle at that point gives the effect cluster a spawn location in
                    // the level's effects pool.
                    TrailCluster.Activate<ReusableAnimatedActor>
                        (Galaxy.Level.EffectsPool, new Rectangle((int)Sprites.AssetContainer.Position.X + (int)rotatedTrailOffset.X, (int)Sprites.AssetContainer.Position.Y + (int)rotatedTrailOffset.Y, 1, 1));

                    timeSinceLastTrail = 0;
                }
            }

            // Lifetime counts only while enabled, so an idle pooled projectile is not destroyed
            // again and again.
            if (Enabled)
            {
                lifetimeDuration += (int)context.GameTime.ElapsedGameTime.TotalMilliseconds;

                // The comparison is strict: with Lifetime 2000, the projectile is destroyed on the
                // first frame its elapsed time passes 2000 ms.
                if (lifetimeDuration > Lifetime)
                {
                    Destroy();
                }
            }

            // A destruction requested during this Update, or earlier by a collision or another
            // caller, is turned into a Reset here at the end of the frame.
            if (destroyed)
            {
                Reset();
            }
        }

        public override void CollisionOccured(Vector2 collisionPosition, ICollisionActor target)
        {
            base.CollisionOccured(collisionPosition, target);
            // Destroy comes first, so the projectile is marked before damage is dealt. Only Ship
            // targets take damage; other collision actors merely end the flight.
            Destroy();

            if (target is Ship)
            {
                Ship targetShip = target as Ship;

                if (targetShip != null)
                {
                    targetShip.TakeDamage(Damage, collisionPosition, DamageType);
                }
            }
        }

        public override bool CollidesWith(ICollisionActor target, CollisionAccuracy accuracy, out Vector2 position)
        {
            // A projectile never collides with the ship carrying its weapon. After Reset,
            // ParentWeapon is null, so this guard no longer applies.
            if (ParentWeapon != null && ParentWeapon.ParentMount != null
                && ParentWeapon.ParentMount.ParentShip != null && target == ParentWeapon.ParentMount.ParentShip)
            {
                //Dont allow self-hiting collision!
                position = Vector2.Zero;
                return false;
            }

            return base.CollidesWith(target, accuracy, out position);
        }

        /// <summary>
        /// Marks the projectile for reset instead of disabling it at once, and plays its impact
        /// sound only when on screen.
        /// </summary>
        public void Destroy()
        {
            destroyed = true;

            if (OnScreen && Sound != null && Sound.AssetContainer != null)
            {
                Sound.AssetContainer.Play();
            }

            if (ExplosionCluster != null)
            {
                // The explosion effect is spawned over the projectile's current bounding box.
                ExplosionCluster.Activate<ReusableAnimatedActor>(Galaxy.Level.EffectsPool, BoundingBox);
            }
        }

        public override object Clone()
        {
            Projectile clone = new Projectile();
            clone.Name = Name;
            clone.Enabled = Enabled;
            clone.Visible = Visible;
            clone.Position = Position;
            clone.Sprites = Sprites.Clone() as Asset<Sprite>;
            clone.Acceleration = Acceleration;
            clone.Velocity = Velocity;
            clone.MaxSpeed = MaxSpeed;
            clone.Deceleration = Deceleration;
            clone.Angle = Angle;
            // The clone's originalMaxSpeed comes from the current MaxSpeed; ParentWeapon and the
            // destroyed flag are not copied.
            clone.originalMaxSpeed = MaxSpeed;
            clone.RotationSpeed = RotationSpeed;
            clone.ThrusterPower = ThrusterPower;
            clone.Mass = Mass;
            clone.Decelerate = Decelerate;
            clone.Damage = Damage;
            clone.DamageType = DamageType;
            clone.Lifetime = Lifetime;
            clone.lifetimeDuration = lifetimeDuration;
            clone.ExplosionCluster = ExplosionCluster?.Clone() as ActorCluster;
            clone.TrailCluster = TrailCluster?.Clone() as ActorCluster;
            clone.TrailInterval = TrailInterval;
            clone.timeSinceLastTrail = timeSinceLastTrail;
            clone.Sound = Sound?.Clone() as Asset<Sound>;
            return clone;
        }
    }
}
