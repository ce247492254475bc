/*
 * Extends a projectile with the data needed to sell it as ammunition: price, batch size,
 * description and tech level. StatsAndDescription formats these with damage, mass and lifetime for
 * display. Clone copies both the projectile's flight settings and the store fields into a new
 * instance.
 */
using System;
using System.Linq;
using System.Text;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework.Content;

namespace PewEngine.Projectiles
{
    public class AmmoProjectile : Projectile, IStoreItem, ICommonObject, IDeepCloneable
    {
        public int Price { get; set; }

        /// <summary>
        /// Sold in groups of n ammo
        /// </summary>
        public int SoldInGroupsOf { get; set; }

        public string Description { get; set; }

        public int TechLevel { get; set; }

        /// <summary>
        /// Contains information about name, description, price, damage, mass, lifetime in seconds
        /// </summary>
        [ContentSerializerIgnore]
        public virtual StringBuilder StatsAndDescription
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(Name + Environment.NewLine);
                sb.Append("Price: " + Price + Environment.NewLine);
                sb.Append("Damage: " + Damage + Environment.NewLine);
                sb.Append("Mass: " + MassTotal + Environment.NewLine);
                // Lifetime is in milliseconds and is divided as an integer, so 2500 shows as "2s".
                sb.Append("Lifetime: " + Lifetime/1000 + "s" + Environment.NewLine + Environment.NewLine);
                sb.Append(Description + Environment.NewLine);
                return sb;
            }
        }

        /// <summary>
        /// Mirrors Projectile.Clone field for field and adds the store fields, so a field added to
        /// Projectile's copy needs adding here too.
        /// </summary>
        public override object Clone()
        {
            AmmoProjectile clone = new AmmoProjectile();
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
            // The clone's reset speed is taken from the current MaxSpeed, not from this instance's
            // originalMaxSpeed.
            clone.originalMaxSpeed = MaxSpeed;
            clone.RotationSpeed = RotationSpeed;
            clone.ThrusterPower = ThrusterPower;
            clone.Mass = Mass;
            clone.Decelerate = Decelerate;
            clone.Damage = Damage;
            clone.Lifetime = Lifetime;
            // The current lifetime and trail timers are copied, so a clone of an in-flight round
            // carries its elapsed time. ParentWeapon is not copied.
            clone.lifetimeDuration = lifetimeDuration;
            clone.ExplosionCluster = ExplosionCluster?.Clone() as ActorCluster;
            clone.TrailCluster = TrailCluster?.Clone() as ActorCluster;
            clone.TrailInterval = TrailInterval;
            clone.timeSinceLastTrail = timeSinceLastTrail;
            clone.Sound = Sound?.Clone() as Asset<Sound>;
            clone.Price = Price;
            clone.DamageType = DamageType;
            clone.Description = Description;
            clone.SoldInGroupsOf = SoldInGroupsOf;
            clone.TechLevel = TechLevel;
            return clone;
        }
    }
}
