/*
 * Leaf action that turns its ship towards the closest cargo container its scanner reports, then
 * thrusts forward.
 */
using System;
using System.Linq;
using PewEngine.Computers;
using PewEngine.Ships;
using PewEngine.Universe.Economy;

namespace PewEngine.AI.Action
{
    using Ralvero.Common;
    using Ralvero.Common.AI;
    using Ralvero.Common.Asset;

    public class NavigateTowardsClosestLootAction : LeafNode
    {
        private readonly Ship parent;

        public NavigateTowardsClosestLootAction(Ship parentShip)
        {
            this.parent = parentShip;
        }

        public override void Execute(UpdateContext context)
        {
            // Takes the first installed software whose Name contains "Scanner". If that entry is
            // not a Scanner, the cast gives null and rotation is skipped.
            var scanner = this.parent.Computer.GetInstalledSoftware().FirstOrDefault(s => s.Name.Contains("Scanner")) as Scanner;

            if (scanner != null)
            {
                CargoContainer closestContainer = scanner.GetClosestCargoContainerInRange();
                this.parent.RotateTowardsActor(closestContainer);
            }

            // Thrust is applied on every execution, with or without a scanner, so the ship keeps
            // moving along its current heading.
            this.parent.FireThrusters(ThrustDirection.Forward);
        }
    }
}
