/*
 * Checks the pirate behaviour by building levels and ships through World and stepping level.Update
 * with World.Tick until a shot appears or a fixed number of frames pass. Each enabled projectile
 * is traced back through its weapon and mount to the ship that fired it. Pirates and plain ships
 * are placed at chosen coordinates so that the nearest ship, the bearing and the distance decide
 * what the tree does. The last test runs AIGenerator's tree once by hand and walks its Selector
 * nodes to read a single condition's status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using PewEngine.AI;
using PewEngine.AI.Condition;
using PewEngine.Projectiles;
using PewEngine.Ships;
using PewEngine.Universe.Economy;
using Ralvero.Common.AI;
using Xunit;

namespace PewEngine.Tests
{
    /// <summary>
    /// The pirate behaviour tree that AttachAIController gives a ship.
    /// </summary>
    public class AITests
    {
        [Fact]
        public void PirateTurnsTowardsClosesOnAndFiresAtTheNearestShipOnceFacingIt()
        {
            var level = World.NewLevel();
            var pirate = Pirate("Pirate", new Vector2(0, -3000));
            var victim = World.NewShip("Victim", new Vector2(300, -3000));
            // The decoy is 2000 pixels away, against the victim's 300, so the victim is the
            // nearest ship.
            World.NewShip("Decoy", new Vector2(-2000, -3000));
            Projectile shot = null;

            // Stops at the first shot or after 30 frames. SingleOrDefault throws if two shots are
            // enabled at once.
            for (int i = 0; i < 30 && shot == null; i++)
            {
                level.Update(World.Tick());
                shot = level.ProjectilePool.GetEnabledActors<Projectile>().SingleOrDefault();
            }

            Assert.NotNull(shot);
            Assert.Same(pirate, shot.ParentWeapon.ParentMount.ParentShip);
            // Atan2(dx, -dy) measures from straight up and grows clockwise, so a victim directly
            // to the right gives π/2, matching the ship's Angle.
            var bearing = Math.Atan2(victim.Position.X - pirate.Position.X, pirate.Position.Y - victim.Position.Y);
            Assert.InRange(Math.Abs(bearing - pirate.Angle), 0, 0.2);
            // The pirate must have closed from 300 pixels to under 250 before firing.
            Assert.True(Vector2.Distance(pirate.Position, victim.Position) < 250);
        }

        [Fact]
        public void PirateFacingStraightDownFiresAtAShipJustPastThatBearing()
        {
            var level = World.NewLevel();
            var pirate = Pirate("Pirate", new Vector2(0, -3000));
            World.NewShip("Victim", new Vector2(-15, -2700));
            // The pirate can barely turn, so it has to fire from where it already points: π -
            // 0.05, just short of straight down. Atan2(-15, -300) puts the victim at about -π +
            // 0.05, which is π + 0.05 once wrapped. The two bearings differ by 0.1 only across the
            // wrap at π.
            pirate.RotationSpeed = 0.001f;
            pirate.Angle = MathHelper.Pi - 0.05f;

            level.Update(World.Tick(500));
            level.Update(World.Tick());

            Assert.Same(pirate, Assert.Single(level.ProjectilePool.GetEnabledActors<Projectile>()).ParentWeapon.ParentMount.ParentShip);
        }

        [Fact]
        public void PirateHoldsFireOutOfRangeOrNearDeathAndCollectsLootWhenNoShipIsNear()
        {
            var level = World.NewLevel();
            var distant = Pirate("Distant", new Vector2(-10000, -3000));
            var target = World.NewShip("Target", new Vector2(-10000, -4000));
            var dying = Pirate("Dying", new Vector2(10000, -3000));
            World.NewShip("Victim", new Vector2(10000, -3200));
            // 10 hull is well under the near-death limit, where 19 counts and 20 does not.
            dying.HullRemaining = 10;
            var looter = Pirate("Looter", new Vector2(0, -10000));
            World.Container(level, new Vector2(300, -10000), World.Ore);
            var blind = Pirate("Blind", new Vector2(-10000, 10000));
            // Uninstalling every program leaves this pirate with no scanner at all.
            blind.Computer.GetInstalledSoftware().ToList().ForEach(blind.Computer.UninstallSoftware);

            for (int i = 0; i < 45; i++)
            {
                level.Update(World.Tick());
                // Checked on every one of the 45 frames: no pirate fires even once.
                Assert.Empty(level.ProjectilePool.GetEnabledActors<Projectile>());
            }

            // The pirate started 1000 pixels away and has closed in without firing.
            Assert.InRange(Vector2.Distance(distant.Position, target.Position), 450, 900);
            // The looter, with no ship near it, has picked up the container 300 pixels away.
            Assert.Equal(1, looter.GetGoodsCargoAmount(World.Ore));
        }

        [Fact]
        public void NearDeathPirateTriesItsRepairAndEscapeBranch()
        {
            World.NewLevel();
            var dying = World.NewShip("Dying", new Vector2(0, -3000));
            dying.HullRemaining = 10;
            // Builds the tree by hand for a ship with no AI attached, then runs it for one tick.
            var root = AIGenerator.CreatePirateAI(dying);

            root.Run(World.Tick());

            // The branch looked for a hull repair system, and the ship has none.
            Assert.Equal(NodeState.Failure, Nodes(root).OfType<IsAutoHullRepairInstalledCondition>().Single().Status);
        }

        private static IEnumerable<BehaviorNode> Nodes(BehaviorNode node)
        {
            // Walks depth first in pre-order and descends only into Selector children; children of
            // any other node type are not visited.
            return new[] { node }.Concat((node as Selector)?.ChildNodes.SelectMany(Nodes) ?? Enumerable.Empty<BehaviorNode>());
        }

        private static Ship Pirate(string name, Vector2 position)
        {
            var ship = World.NewShip(name, position);
            ship.AttachAIController();
            return ship;
        }
    }
}
