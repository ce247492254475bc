/*
 * Leaf condition that succeeds when the first installed software whose Name contains "Scanner" is
 * a Scanner and reports a closest planet in range. Every other case fails.
 */
using System.Linq;
using PewEngine.Computers;
using PewEngine.Ships;

namespace PewEngine.AI.Condition
{
    using Ralvero.Common;
    using Ralvero.Common.AI;

    public class IsThereNearbyPlanet : LeafNode
    {
        private readonly Ship parent;

        public IsThereNearbyPlanet(Ship ship)
        {
            this.parent = ship;
        }

        public override void Execute(UpdateContext context)
        {
            // A name match that is not a Scanner becomes null through the cast, which is treated
            // the same as having no scanner.
            var scanner = this.parent.Computer.GetInstalledSoftware().FirstOrDefault(software => software.Name.Contains("Scanner")) as Scanner;

            if (scanner != null)
            {
                if (scanner.GetClosestPlanetInRange() != null)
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
