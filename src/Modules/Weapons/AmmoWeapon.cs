/*
 * Extends the weapon with a magazine that must be filled one round at a time, with a single
 * ammunition type, before it can shoot. LoadAmmo accepts a round only if its name matches one of
 * the weapon's projectile assets and matches any type already loaded. Fire then selects the
 * projectile level for that type, lets the base weapon shoot, and spends a round on success.
 * Carried rounds add to the reported mass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework.Content;
using PewEngine.Projectiles;

namespace PewEngine.Modules.Weapons
{
    public class AmmoWeapon : Weapon
    {
        /// <summary>
        /// The ammo type currently in the magazine. It is null when the magazine is empty, which
        /// lets LoadAmmo accept any allowed type.
        /// </summary>
        private AmmoProjectile loadedAmmoType;
        /// <summary>
        /// Rounds currently loaded, between 0 and AmmoCapacity.
        /// </summary>
        private int ammoAmount;

        public int AmmoCapacity { get; set; }

        public int AmmoLoaded { get { return ammoAmount; } }

        /// <summary>
        /// Free room in the magazine: capacity 10 with 7 loaded gives 3.
        /// </summary>
        public int AmmoAvailable { get { return (AmmoCapacity - ammoAmount); } }

        public override int MassTotal { get
        {
            int ammoMass = 0;

            if(loadedAmmoType != null)
            {
                // Each loaded round adds the ammo type's own mass, so 30 rounds of mass 2 add 60
                // to the base mass.
                ammoMass = loadedAmmoType.Mass * ammoAmount;
            }

            return base.MassTotal + ammoMass;
        }
        }

        [ContentSerializerIgnore]
        public List<string> AllowableAmmoTypes
        {
            get
            {
                List<string> types = new List<string>();
                // Rebuilt on every read from the names of the projectile assets that have a loaded
                // container; entries without a container are skipped.
                Projectile.Where(x => x.AssetContainer != null).ToList().ForEach(y => types.Add(y.AssetContainer.Name));
                return types;
            }
        }

        public override StringBuilder StatsAndDescription
        {
            get
            {
                StringBuilder info = new StringBuilder();

                StringBuilder ammoTypes = new StringBuilder();
                ammoTypes.Append("Ammo type(s):");
                ammoTypes.AppendLine(Environment.NewLine + string.Join(", ", AllowableAmmoTypes));

                info.AppendLine(Name);
                info.AppendLine("Price: " + Price);
                info.AppendLine(ammoTypes.ToString());
                info.AppendLine("Max ammo: " + AmmoCapacity);
                // This is integer division, so a CoolDown of 300 ms shows 3/s.
                info.AppendLine("Rate of fire: " + (1000 /CoolDown) + "/s");
                info.AppendLine("Power required: " + PowerRequired + "/s");
                info.AppendLine("Spread: " + Spread.ToString("N0") + " degrees");
                info.AppendLine("Category: " + Trigger);
                info.AppendLine("Mass: " + MassTotal);
                info.AppendLine();
                info.AppendLine(Description);
                return info;
            }
        }

        internal override bool Fire()
        {
            bool fired = false;

            if (AmmoLoaded > 0)
            {
                // Level is pointed at the projectile entry whose asset name matches the loaded
                // type, so the base Fire pulls that kind of projectile from the pool. LoadAmmo
                // only accepts names present in this list, so the lookup finds a match.
                Level = Projectile.IndexOf(Projectile.Find(x => x.AssetContainer.Name == loadedAmmoType.Name));
                fired = base.Fire();

                if (fired)
                {
                    // A round is spent only if the base weapon actually fired, not when power,
                    // cooldown or a free pooled projectile was lacking.
                    ammoAmount--;
                }

                // An empty magazine forgets its type, so a different ammo can be loaded next.
                if (ammoAmount < 1)
                {
                    loadedAmmoType = null;
                }
            }

            return fired;
        }

        /// <summary>
        /// Tries to load ammo
        /// </summary>
        /// <param name="ammo">The desired ammo type to load</param>
        /// <returns>True if the ammo was allowable, the weapon wasn't previously loaded with
        /// another ammo type and it had room for another round</returns>
        public bool LoadAmmo(AmmoProjectile ammo)
        {
            // Adds exactly one round per call, so filling an empty magazine takes AmmoCapacity
            // successful calls.
            if (AllowableAmmoTypes.Contains(ammo.Name))
            {
                // A different type is refused while any round of the current type remains, and any
                // round is refused once AmmoAvailable is 0.
                if ((loadedAmmoType == null || loadedAmmoType.Name == ammo.Name) && AmmoAvailable > 0)
                {
                    loadedAmmoType = ammo;
                    ammoAmount++;
                    return true;
                }
            }

            return false;
        }

        public override object Clone()
        {
            AmmoWeapon clone = new AmmoWeapon();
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
            foreach (Asset<Projectile> p in Projectile)
            {
                clone.Projectile.Add(p.Clone() as Asset<Projectile>);
            }

            clone.Sound = Sound?.Clone() as Asset<Sound>;
            // The loaded ammo object is shared by reference with the original, while the heat
            // signature and each projectile asset are cloned.
            clone.loadedAmmoType = loadedAmmoType;
            clone.ammoAmount = ammoAmount;
            clone.AmmoCapacity = AmmoCapacity;
            clone.Heat = Heat.Clone() as HeatSignature;
            clone.Description = Description;
            return clone;
        }
    }
}
