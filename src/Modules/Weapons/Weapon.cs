/*
 * Implements a module that fires pooled projectiles when it has power, its cooldown has elapsed
 * and a free projectile of its current level exists. Fire picks a generator from the parent ship,
 * takes a projectile from the level's pool, resets and launches it, and records heat. Update
 * advances the shot timer and the heat signature only while the weapon is enabled. Level selects
 * which entry of Projectile is fired and described.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralvero.Common;
using PewEngine.Projectiles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Ralvero.Common.Asset;
using PewEngine.Modules.Equipment;

namespace PewEngine.Modules.Weapons
{
    public class Weapon : Module, IDeepCloneable, ITemperatureModule, IContextUpdatable
    {
        /// <summary>
        /// Milliseconds since the last successful shot, advanced in Update; a shot is allowed once
        /// it reaches CoolDown.
        /// </summary>
        protected int lastShotElapsedTime;

        /// <summary>
        /// All levels of ammunition the weapon can shoot
        /// </summary>
        public List<Asset<Projectile>> Projectile { get; set; }

        /// <summary>
        /// Miliseconds
        /// </summary>
        public int CoolDown { get; set; }

        public WeaponTrigger Trigger { get; set; }

        public int Level { get; set; }

        public int PowerRequired { get; set; }

        public override StringBuilder StatsAndDescription
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(Name);
                sb.AppendLine("Price: " + Price);
                // Damage figures come from the projectile at the current Level, so Level must be a
                // valid index into Projectile.
                sb.AppendLine("Damage: " + Projectile[Level].AssetContainer.Damage);
                sb.AppendLine("Damage type: " + Projectile[Level].AssetContainer.DamageType);
                sb.AppendLine("Rate of fire: " + (1000 / CoolDown) + "/s");
                sb.AppendLine("Power required: " + PowerRequired + "/s");
                sb.AppendLine("Spread: " + Spread.ToString("N0") + " degrees");
                sb.AppendLine("Category: " + Trigger);
                sb.AppendLine("Mass: " + MassTotal);
                sb.AppendLine();
                sb.AppendLine(Description);
                return sb;
            }
        }

        public float Spread { get; set; }

        public HeatSignature Heat { get; set; }

        public Weapon()
        {
            lastShotElapsedTime = 0;
        }

        internal virtual bool Fire()
        {
            bool fired = false;

            // The first active generator holding at least PowerRequired is used. If none
            // qualifies, powerSource is null and the shot fails.
            Generator powerSource = ParentMount.ParentShip.GetActiveModules<Generator>()
                .Where(eq => eq.PowerAvailable >= PowerRequired)
                .DefaultIfEmpty(null)
                .FirstOrDefault();

            if (powerSource != null && lastShotElapsedTime >= CoolDown)
            {
                // Fails quietly when the pool has no free projectile with this name. In that case
                // no power or heat is spent and the timer keeps running.
                Projectile bullet = Galaxy.Level.ProjectilePool.GetFirstAvailableActor<Projectile>(Projectile[Level].AssetContainer.Name);

                if (bullet != null)
                {
                    // The heat only rises in the next Heat.Update, which Update runs after the
                    // shot.
                    Heat.WarmUp();
                    powerSource.PowerAvailable -= PowerRequired;

                    // Reset clears the state left over from the projectile's previous flight
                    // before Fire sets its new angle, position, velocity and owner.
                    bullet.Reset();
                    bullet.Fire(this);

                    // The firing sound plays only for ships that are on screen.
                    if (Sound != null && ParentMount.ParentShip.OnScreen)
                    {
                        Sound.AssetContainer.Play();
                    }

                    // Resetting the timer enforces the cooldown: with CoolDown 250 and 16 ms
                    // frames, the next shot is possible after 16 updates.
                    lastShotElapsedTime = 0;
                    fired = true;
                }
            }

            return fired;
        }

        public override void Update(UpdateContext context)
        {
            // A disabled weapon neither cools down nor advances its shot timer, so it keeps its
            // last heat and timer values.
            if (Enabled)
            {
                base.Update(context);
                lastShotElapsedTime += (int)context.GameTime.ElapsedGameTime.TotalMilliseconds;
                Heat.Update(context);
            }
        }

        /// <summary>
        /// The weapon itself draws nothing.
        /// </summary>
        public override void Draw(DrawContext context)
        {
        }

        /// <summary>
        /// lastShotElapsedTime is not copied, so a clone starts at 0 and must wait a full CoolDown
        /// of updates before its first shot.
        /// </summary>
        public override object Clone()
        {
            Weapon clone = new Weapon();
            clone.Name = Name;
            clone.Enabled = Enabled;
            clone.Visible = Visible;
            clone.Mass = Mass;
            clone.ParentMount = ParentMount;
            clone.Price = Price;
            clone.Sprites = Sprites.Clone() as Asset<Sprite>;
            clone.CoolDown = CoolDown;
            clone.Trigger = Trigger;
            clone.Level = Level;
            clone.PowerRequired = PowerRequired;
            clone.Spread = Spread;
            clone.Projectile = new List<Asset<Projectile>>();
            foreach(Asset<Projectile> p in Projectile)
            {
                clone.Projectile.Add(p.Clone() as Asset<Projectile>);
            }

            clone.Sound = Sound?.Clone() as Asset<Sound>;
            clone.Heat = Heat.Clone() as HeatSignature;
            clone.Description = Description;
            return clone;
        }
    }
}
