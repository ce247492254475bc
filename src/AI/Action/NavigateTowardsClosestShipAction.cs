/*
 * Leaf action that turns its ship towards the closest ship in scanner range, when there is one,
 * and thrusts forward.
 */
using System;
using System.Linq;
using PewEngine.Computers;
using PewEngine.Ships;

namespace PewEngine.AI.Action
{
    using Ralvero.Common;
    using Ralvero.Common.AI;
    using Ralvero.Common.Asset;

    public class NavigateTowardsClosestShipAction : LeafNode
    {
        private readonly Ship parent;

        public NavigateTowardsClosestShipAction(Ship parentShip)
        {
            this.parent = parentShip;
        }

        public override void Execute(UpdateContext context)
        {
            // Uses the same name-based lookup as the loot action, so a first match that is not a
            // Scanner becomes null.
            var scanner = this.parent.Computer.GetInstalledSoftware().FirstOrDefault(s => s.Name.Contains("Scanner")) as Scanner;
            
            if (scanner != null)
            {
                Ship ship = scanner.GetClosestShipInRange();
                
                if (ship != null)
                {
                    this.parent.RotateTowardsActor(ship);
                }
            }

            // Runs whatever the lookups above found, so with no target the ship still moves
            // forward along its current heading.
            this.parent.FireThrusters(ThrustDirection.Forward);
        }
    }
}
