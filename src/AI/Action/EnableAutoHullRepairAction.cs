/*
 * Leaf action that switches on the first active HullRepairSystem of its ship. In the pirate tree
 * it follows IsAutoHullRepairInstalledCondition in the same sequence, and that condition checks
 * that such a module is active.
 */
using System.Linq;
using PewEngine.Modules.Equipment;
using PewEngine.Ships;

namespace PewEngine.AI.Action
{
    using Ralvero.Common;
    using Ralvero.Common.AI;

    public class EnableAutoHullRepairAction : LeafNode
    {
        private readonly Ship parent;

        public EnableAutoHullRepairAction(Ship ship)
        {
            this.parent = ship;
        }

        public override void Execute(UpdateContext context)
        {
            var repairer = this.parent.GetActiveModules<HullRepairSystem>().First();

            if (repairer != null)
            {
                repairer.Enabled = true;
            }
        }
    }
}
