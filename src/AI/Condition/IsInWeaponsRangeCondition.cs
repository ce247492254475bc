/*
 * Leaf condition that succeeds when the closest ship its Scanner reports lies within weapons range
 * of its ship.
 */
using System.Linq;
using PewEngine.Computers;
using PewEngine.Ships;

namespace PewEngine.AI.Condition
{
    using Ralvero.Common;
    using Ralvero.Common.AI;

    public class IsInWeaponsRangeCondition : LeafNode
    {
        private readonly Ship parent;

        public IsInWeaponsRangeCondition(Ship ship)
        {
            this.parent = ship;
        }

        public override void Execute(UpdateContext context)
        {
            Scanner scanner = this.parent.Computer.GetInstalledSoftwareOfType<Scanner>().DefaultIfEmpty(null).FirstOrDefault();

            Ship ship = scanner.GetClosestShipInRange();

            if (ship != null)
            {
                // Squared distance avoids a square root. The limit of 200000 corresponds to about
                // 447 units: a target 400 units away (160000) succeeds, and one 450 away (202500)
                // fails.
                var distance = (ship.Position - this.parent.Position).LengthSquared();

                if (distance < 200000)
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
