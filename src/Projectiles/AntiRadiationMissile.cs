/*
 * A guided missile that, once armed, homes on the nearest ship that has a Scanner installed, has
 * an active Jammer, or is within Range of the missile. The target is picked again on every armed
 * update before the shared guided-missile update runs. Its shop text adds the range to the common
 * stats.
 */
using System.Linq;
using PewEngine.Ships;
using Microsoft.Xna.Framework.Content;
using PewEngine.Modules.Equipment;
using PewEngine.Computers;
using Ralvero.Common;
using System.Text;
using Microsoft.Xna.Framework;
using Ralvero.Common.Asset;

namespace PewEngine.Projectiles
{
    public class AntiRadiationMissile : GuidedMissile
    {
        public int Range { get; set; }

        [ContentSerializerIgnore]
        public override System.Text.StringBuilder StatsAndDescription
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(Name + System.Environment.NewLine);
                sb.Append("Price: " + Price + System.Environment.NewLine);
                sb.Append("Damage: " + Damage + System.Environment.NewLine);
                sb.Append("Mass: " + MassTotal + System.Environment.NewLine);
                sb.Append("Lifetime: " + (Lifetime / 1000) + "s" + System.Environment.NewLine);
                // "#,###" adds group separators, so 12500 prints as "12,500", while 0 prints as an
                // empty string.
                sb.Append("Thrust power: " + this.ThrusterPower.ToString("#,###") + System.Environment.NewLine);
                sb.Append("Max velocity: " + MaxSpeed + System.Environment.NewLine);
                sb.Append("Range: " + Range.ToString("#,###") + System.Environment.NewLine + System.Environment.NewLine);
                sb.Append(Description + System.Environment.NewLine);
                return sb;
            }
        }

        public override void Update(Ralvero.Common.UpdateContext context)
        {
            // The target is chosen before base.Update arms the missile, so on the update where
            // arming first happens no target is picked until the next one. The launching ship is
            // left out only while ParentWeapon is set; arming clears it unless FriendOrFoe is on,
            // and after that the launcher can be picked too. With no candidate the target becomes
            // null, and steering then leaves Acceleration as it was.
            if (this.isArmed)
            {
                // Target the closest ship with a scanner, a jammer or within range of the missile,
                // that isn't the ship the missile was launched from.
                target = Galaxy.Level.ShipPool.GetEnabledActors<Ship>().Where(
                    x => (x.Computer.GetInstalledSoftwareOfType<Scanner>().Any() || x.GetActiveModules<Jammer>().Any() || Microsoft.Xna.Framework.Vector2.DistanceSquared(x.Position, this.Position) < this.Range * this.Range) && (ParentWeapon == null || x != ParentWeapon.ParentMount.ParentShip))
                    .OrderBy(y => Microsoft.Xna.Framework.Vector2.DistanceSquared(this.Position,y.Position))
                    .DefaultIfEmpty(null).FirstOrDefault();
            }
   
            base.Update(context);
        }

        public override object Clone()
        {
            // Each member is copied by hand, so a new property has to be added here to carry over
            // to the copy. ParentWeapon is not among them, and originalMaxSpeed takes the current
            // MaxSpeed.
            var clone = new AntiRadiationMissile
            {
                Name = this.Name,
                Enabled = this.Enabled,
                Visible = this.Visible,
                Position = this.Position,
                Sprites = this.Sprites.Clone() as Asset<Sprite>,
                Acceleration = this.Acceleration,
                Velocity = this.Velocity,
                MaxSpeed = this.MaxSpeed,
                Deceleration = this.Deceleration,
                Angle = this.Angle,
                originalMaxSpeed = this.MaxSpeed,
                RotationSpeed = this.RotationSpeed,
                ThrusterPower = this.ThrusterPower,
                Mass = this.Mass,
                Decelerate = this.Decelerate,
                Damage = this.Damage,
                Lifetime = this.Lifetime,
                lifetimeDuration = this.lifetimeDuration,
                ExplosionCluster = this.ExplosionCluster?.Clone() as ActorCluster,
                TrailCluster = this.TrailCluster?.Clone() as ActorCluster,
                TrailInterval = this.TrailInterval,
                timeSinceLastTrail = this.timeSinceLastTrail,
                Sound = this.Sound?.Clone() as Asset<Sound>,
                Price = this.Price,
                Range = this.Range,
                isArmed = this.isArmed,
                ArmingDelay = this.ArmingDelay,
                FriendOrFoe = this.FriendOrFoe,
                Description = this.Description,
                SoldInGroupsOf = this.SoldInGroupsOf,
                TechLevel = this.TechLevel,
                DamageType = this.DamageType,
                target = this.target
            };
            return clone;
        }
    }
}
