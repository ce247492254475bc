/*
 * Leaf condition that succeeds when its ship has at least one active HullRepairSystem, and fails
 * otherwise.
 */
using PewEngine.Modules;

namespace PewEngine.AI.Condition
{
    using Ralvero.Common;
    using Ralvero.Common.AI;
    using Ships;

    public class IsAutoHullRepairInstalledCondition : LeafNode
    {
        private readonly Ship parent;

        public IsAutoHullRepairInstalledCondition(Ship ship)
        {
            this.parent = ship;
        }

        public override void Execute(UpdateContext context)
        {
            // Only modules returned by GetActiveModules are counted, so zero of them gives
            // Failure.
            var hasHullRepairSystem = parent.GetActiveModules<Modules.Equipment.HullRepairSystem>().Count > 0;

            if (hasHullRepairSystem)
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
