/*
 * Leaf condition that reads the ship's hull values on every execution. The threshold fraction is
 * fixed when the node is built.
 */
using PewEngine.Ships;

namespace PewEngine.AI.Condition
{
    using Ralvero.Common;
    using Ralvero.Common.AI;

    /// <summary>
    /// Succeeds when remaining hull has fallen below a fraction, hullLimit, of the maximum hull,
    /// with a default of 0.2.
    /// </summary>
    public class IsShipNearDeathCondition : LeafNode
    {
        private readonly Ship parent;
        private float hullLimit = 0.20f;

        public IsShipNearDeathCondition(Ship ship)
        {
            this.parent = ship;
        }

        /// <summary>
        /// Only values above 1 throw; any other value is kept as given.
        /// </summary>
        public IsShipNearDeathCondition(Ship ship, float hullLimit) : this(ship)
        {
            if(hullLimit > 1f)
            {
                throw new System.ArgumentOutOfRangeException("IsShipNearDeathCondition hull limit must be between 0f and 1f!");
            }

            this.hullLimit = hullLimit;
        }

        public override void Execute(UpdateContext context)
        {
            // The comparison is strict. With HullMax 500 and the default 0.2 the bound is 100, so
            // 100 hull remaining fails and 99 succeeds.
            if (this.parent.HullRemaining < this.parent.HullMax * this.hullLimit)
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
