/*
 * Drives a computer-controlled ship by ticking a behavior tree that is built for that ship once,
 * at construction. Update only advances the tree; this class's code never reads Enabled, Path,
 * Monies or the stored temperment.
 */
using PewEngine.AI;

namespace PewEngine.Ships
{
    using System.Collections.Generic;

    using Ralvero.Common;
    using Ralvero.Common.AI;
    using Ralvero.Common.Asset;

    using Microsoft.Xna.Framework;
    using PewEngine.Modules.Equipment;

    class AIController : IShipController, IContextUpdatable
    {
        public List<Vector2> Path { get; set; }

        private BehaviorTree behaviorTree;

        public Ship Parent { get; set; }

        public bool Enabled { get; set; }

        public float Monies { get; set; }

        private Temperment temperment;

        public AIController(Ship aiShip)
        {
            Parent = aiShip;
            // The tree always comes from CreatePirateAI, whatever temperment is passed, and it is
            // built for Parent, which is set just above.
            behaviorTree = new BehaviorTree(AIGenerator.CreatePirateAI(Parent));
            this.temperment = Temperment.Neutral;
        }

        public AIController(Ship aiShip, Temperment temperment) : this(aiShip)
        {
            // Runs after the chained constructor and replaces its Neutral default.
            this.temperment = temperment;
        }

        public void Update(UpdateContext context)
        {
            behaviorTree.Update(context);
        }
    }
}
