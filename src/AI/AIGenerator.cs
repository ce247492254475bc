/*
 * Assembles a behaviour tree for one pirate ship from the condition and action leaf nodes in
 * PewEngine.AI. Every leaf holds the same Ship, so they all read and steer that one ship.
 * Composite selectors from Ralvero.Common.AI group the leaves: sequences put checks before
 * actions, a concurrent node groups the near-death reactions, and a random node holds exploration.
 * The caller receives only the root and drives the whole tree through it.
 */
using PewEngine.AI.Action;
using PewEngine.AI.Condition;
using PewEngine.Ships;

namespace PewEngine.AI
{
    using Ralvero.Common.AI;

    public static class AIGenerator
    {
        /// <summary>
        /// Builds the pirate behaviour tree. The root tries the near-death branch, then main
        /// (fight or loot), then exploration, in that priority order.
        /// </summary>
        public static PrioritySelector CreatePirateAI(Ship parentShip)
        {
            PrioritySelector root = new PrioritySelector();

            #region main
            PrioritySelector main = new PrioritySelector();

            main.ChildNodes.Add(new IsShipNearDeathCondition(parentShip));

            // Attack chain, in child order: a ship is in scanner range, steer and thrust towards
            // it, then check heading and distance. FireAction is added last, so it comes after
            // both checks.
            SequenceSelector shootEmAI = new SequenceSelector();
            main.ChildNodes.Add(shootEmAI);

            shootEmAI.ChildNodes.Add(new AreShipsCloseCondition(parentShip));
            shootEmAI.ChildNodes.Add(new NavigateTowardsClosestShipAction(parentShip));
            shootEmAI.ChildNodes.Add(new IsFacingShipCondition(parentShip));
            shootEmAI.ChildNodes.Add(new IsInWeaponsRangeCondition(parentShip));
            shootEmAI.ChildNodes.Add(new FireAction(parentShip));

            // Loot chain: a cargo container is in range and the hold has free space, then steer
            // towards the closest container.
            SequenceSelector lootAI = new SequenceSelector();
            main.ChildNodes.Add(lootAI);

            lootAI.ChildNodes.Add(new IsLootCloseCondition(parentShip));
            lootAI.ChildNodes.Add(new NavigateTowardsClosestLootAction(parentShip));
            #endregion

            #region near death
            SequenceSelector nearDeathAI = new SequenceSelector();
            nearDeathAI.ChildNodes.Add(new IsShipNearDeathCondition(parentShip));

            // Hull repair and escape sit side by side under this concurrent node, after the
            // near-death check in the enclosing sequence.
            ConcurrentSelector pirateDuringDeath = new ConcurrentSelector();
            nearDeathAI.ChildNodes.Add(pirateDuringDeath);

            SequenceSelector fireRedAlert = new SequenceSelector();
            pirateDuringDeath.ChildNodes.Add(fireRedAlert);

            fireRedAlert.ChildNodes.Add(new IsAutoHullRepairInstalledCondition(parentShip));
            fireRedAlert.ChildNodes.Add(new EnableAutoHullRepairAction(parentShip));

            PrioritySelector getAway = new PrioritySelector();
            pirateDuringDeath.ChildNodes.Add(getAway);

            var runAwayFromPlanetCond = new SequenceSelector();
            runAwayFromPlanetCond.ChildNodes.Add(new IsThereNearbyPlanet(parentShip));
            getAway.ChildNodes.Add(runAwayFromPlanetCond);

            var getAwayIgnoreStuff = new SequenceSelector();
            getAway.ChildNodes.Add(getAwayIgnoreStuff);
            #endregion

            #region exploration
            RandomSelector exploreCore = new RandomSelector();

            SequenceSelector exploreNearPlanet = new SequenceSelector();
            exploreNearPlanet.ChildNodes.Add(new IsThereNearbyPlanet(parentShip));
            exploreCore.ChildNodes.Add(exploreNearPlanet);
            #endregion

            root.ChildNodes.Add(nearDeathAI);
            root.ChildNodes.Add(main);
            root.ChildNodes.Add(exploreCore);

            return root;
        }
    }
}
