/*
 * Leaf condition that succeeds when its ship has a Scanner installed and that scanner reports a
 * closest ship in range. Every other case fails.
 */
using System.Linq;
using PewEngine.Computers;
using PewEngine.Ships;

namespace PewEngine.AI.Condition
{
    using Ralvero.Common;
    using Ralvero.Common.AI;

    public class AreShipsCloseCondition : LeafNode
    {
        private readonly Ship parent;

        public AreShipsCloseCondition(Ship ship)
        {
            this.parent = ship;
        }

        public override void Execute(UpdateContext context)
        {
            // DefaultIfEmpty(null) followed by FirstOrDefault yields null when no Scanner is
            // installed, and the check below turns that into Failure.
            Scanner scanner = this.parent.Computer.GetInstalledSoftwareOfType<Scanner>().DefaultIfEmpty(null).FirstOrDefault();
            
            if (scanner != null)
            {
                Ship ship = scanner.GetClosestShipInRange();

                if (ship != null)
                {
                    this.Status = NodeState.Success;
                }
                else
                {
                    this.Status = NodeState.Failure;
                }
            }
            else
            {
                this.Status = NodeState.Failure;
            }
        }
    }
}
