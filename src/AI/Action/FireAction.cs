/*
 * Leaf action that fires its ship's primary weapons each time it executes. In the pirate tree it
 * runs after the facing and range checks.
 */
using PewEngine.Ships;

namespace PewEngine.AI.Action
{
    using Ralvero.Common;
    using Ralvero.Common.AI;

    public class FireAction : LeafNode
    {
        private readonly Ship parent;

        public FireAction(Ship ship)
        {
            this.parent = ship;
        }

        public override void Execute(UpdateContext context)
        {
            parent.FirePrimaryWeapons();
        }
    }
}
