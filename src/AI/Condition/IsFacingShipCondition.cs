/*
 * Leaf condition that succeeds when its ship's heading points within 0.2 radians of the closest
 * ship its Scanner reports.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using PewEngine.Computers;
using PewEngine.Ships;

namespace PewEngine.AI.Condition
{
    using Ralvero.Common;
    using Ralvero.Common.AI;
    using Ralvero.Common.Asset;

    public class IsFacingShipCondition : LeafNode
    {
        private readonly Ship parent;

        public IsFacingShipCondition(Ship ship)
        {
            this.parent = ship;
        }

        public override void Execute(UpdateContext context)
        {
            Scanner scanner = this.parent.Computer.GetInstalledSoftwareOfType<Scanner>().DefaultIfEmpty(null).FirstOrDefault();

            Ship ship = scanner.GetClosestShipInRange();

            if (ship != null)
            {
                // Bearing is measured from the negative Y axis, with positive angles towards
                // positive X. A target at lower Y (dx 0, parent.Y - ship.Y = 100) gives Atan2(0,
                // 100) = 0, and one straight to positive X gives π/2.
                var angleToShip = (float)System.Math.Atan2(ship.Position.X - this.parent.Position.X, this.parent.Position.Y - ship.Position.Y);
                var angleWrapped = MathHelper.WrapAngle(parent.Angle);
                // The difference is wrapped too, so headings of 3.1 and -3.1 differ by about 0.08.
                var angleDifference = System.Math.Abs(MathHelper.WrapAngle(angleWrapped - angleToShip));

                // 0.2 radians is about 11.5 degrees either side of the target bearing.
                if (angleDifference < 0.2)
                {
                    this.Status = NodeState.Success;
                }
                else
                {
                    this.Status = NodeState.Failure;                
                }
            }
        }
    }
}
