/*
 * Leaf condition that succeeds when the ship has free cargo capacity and its scanner reports a
 * cargo container in range.
 */
using System.Linq;
using PewEngine.Computers;
using PewEngine.Ships;

namespace PewEngine.AI.Condition
{
    using Ralvero.Common;
    using Ralvero.Common.AI;

    public class IsLootCloseCondition : LeafNode
    {
        private readonly Ship parent;

        public IsLootCloseCondition(Ship ship)
        {
            this.parent = ship;
        }

        public override void Execute(UpdateContext context)
        {
            var scanner = this.parent.Computer.GetInstalledSoftware().FirstOrDefault(software => software.Name.Contains("Scanner")) as Scanner;

            // A hold with CargoCapacityAvailable of 0 or less fails even when a container is
            // nearby. In that case the loot chain in the pirate tree stops at this check.
            if (scanner != null && parent.CargoCapacityAvailable > 0)
            {
                if (scanner.GetClosestCargoContainerInRange() != null)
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
