/*
 * A guided missile that, once armed, homes on the hottest enabled ship whose Temperature is above
 * TemperatureThreshold. The target is picked again on every armed update, and its shop text adds
 * the threshold to the common stats.
 */
using Ralvero.Common;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework.Content;
using PewEngine.Computers;
using PewEngine.Modules.Equipment;
using PewEngine.Ships;
using System.Linq;

namespace PewEngine.Projectiles
{
    public class InfraRedMissile : GuidedMissile
    {
        public float TemperatureThreshold { get; set; }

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
                sb.Append("Thrust power: " + this.ThrusterPower.ToString("#,###") + System.Environment.NewLine);
                sb.Append("Max velocity: " + MaxSpeed + System.Environment.NewLine);
                sb.Append("Temp. threshold: " + TemperatureThreshold + System.Environment.NewLine + System.Environment.NewLine);
                sb.Append(Description + System.Environment.NewLine);
                return sb;
            }
        }

        public override void Update(Ralvero.Common.UpdateContext context)
        {
            // base.Update runs first, so steering on this frame uses the target picked on the
            // previous update. On the update where arming first happens, a target is picked at
            // once but the missile does not turn toward it until the next update.
            base.Update(context);

            if (isArmed)
            {
                // A candidate must be strictly hotter than the threshold: with a threshold of 300
                // and ships at 300, 350 and 420, the 420 ship is picked. Every enabled ship is a
                // candidate, the launching one included. When no ship is above the threshold, the
                // target becomes null and steering stops changing Acceleration.
                target = Galaxy.Level.ShipPool.GetEnabledActors<Ship>().Where(
                    x => x.Temperature > TemperatureThreshold)
                    .OrderByDescending(y => y.Temperature)
                    .DefaultIfEmpty(null).FirstOrDefault();
            }
        }

        public override object Clone()
        {
            // Members are copied by hand, so a new property must be added here to carry over.
            // target and isArmed come along, so a clone taken in flight starts armed and on the
            // same target, while originalMaxSpeed takes the current MaxSpeed.
            var clone = new InfraRedMissile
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
                Sound = this.Sound?.Clone() as Ralvero.Common.Asset.Asset<Ralvero.Common.Asset.Sound>,
                Price = this.Price,
                TemperatureThreshold = this.TemperatureThreshold,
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
