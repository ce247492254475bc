/*
 * A guided missile that takes its targets from the first Scanner installed on the launching ship's
 * computer. Whenever it has no target and ReTargets is set, it picks the closest ship that scanner
 * reports, then runs the shared guided-missile update.
 */
using System.Linq;
using Microsoft.Xna.Framework.Content;
using PewEngine.Ships;
using PewEngine.Computers;
using Ralvero.Common;
using Ralvero.Common.Asset;

namespace PewEngine.Projectiles
{
    public class AdvancedActiveMissile : GuidedMissile
    {
        public string ScannerPath { get; set; }

        [ContentSerializerIgnore]
        public Scanner Scanner { get; private set; }

        public bool ReTargets{ get; set; }

        public void SetTarget(Ship target)
        {
            this.target = target;
        }

        public override void Update(Ralvero.Common.UpdateContext context)
        {
            // The launching ship's scanner picks the target.
            if (this.ParentWeapon != null)
                Scanner = this.ParentWeapon.ParentMount.ParentShip.Computer.GetInstalledSoftwareOfType<Scanner>().FirstOrDefault();

            if (this.target == null && this.ReTargets)
                target = Scanner.GetClosestShipInRange();

            base.Update(context);
        }

        /// <summary>
        /// Copies keep this type, so a pool filled from this template holds advanced missiles.
        /// </summary>
        public override object Clone()
        {
            // MemberwiseClone copies every field shallowly, target and Scanner included. The
            // assets and clusters below are cloned so copies do not share them, and
            // originalMaxSpeed takes the current MaxSpeed.
            var clone = (AdvancedActiveMissile)this.MemberwiseClone();
            clone.originalMaxSpeed = this.MaxSpeed;
            clone.Sprites = this.Sprites.Clone() as Asset<Sprite>;
            clone.Sound = this.Sound?.Clone() as Asset<Sound>;
            clone.ExplosionCluster = this.ExplosionCluster?.Clone() as ActorCluster;
            clone.TrailCluster = this.TrailCluster?.Clone() as ActorCluster;
            return clone;
        }
    }
}
