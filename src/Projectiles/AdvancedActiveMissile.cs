using System.Linq;
using Microsoft.Xna.Framework.Content;
using PewEngine.Ships;
using PewEngine.Computers;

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

            // A target is only looked up while none is held, so an existing target is never
            // swapped for a closer ship.
            if (this.target == null && this.ReTargets)
                target = Scanner.GetClosestShipInRange();

            // The target is chosen before the base update, so a newly found ship is steered toward
            // in the same frame.
            base.Update(context);
        }
    }
}
