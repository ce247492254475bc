/*
 * Covers damage and equipment: shots and the star hurting hulls, shields, destruction with dropped
 * cargo, generator recharge and hull repair, cooling, ECM, jammers, interference and the
 * near-death condition. Each test builds a fresh level and ships through World, places them by
 * hand, advances time with level.Update(World.Tick(ms)) and reads results from the ship, its
 * modules and the level's pools. Extra modules go into mount point 5 of World's ships.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using PewEngine.AI.Condition;
using PewEngine.Computers;
using PewEngine.Modules.Engines;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Weapons;
using PewEngine.Projectiles;
using PewEngine.Ships;
using PewEngine.Universe.Economy;
using Ralvero.Common;
using Ralvero.Common.AI;
using Xunit;

namespace PewEngine.Tests
{
    public class DamageAndEquipmentTests
    {
        [Fact]
        public void ShotThatMeetsAShipIsSpentAndHurtsIt()
        {
            var level = World.NewLevel();
            var shooter = World.NewShip("A", new Vector2(0, -3000));
            // B sits 60 pixels directly above A.
            var target = World.NewShip("B", new Vector2(0, -3060));
            level.Update(World.Tick(200));

            shooter.FirePrimaryWeapons();
            for (int i = 0; i < 6; i++)
            {
                level.Update(World.Tick());
            }

            // B's hull falls from 100 to 90 while A is untouched.
            Assert.Equal(90, target.HullRemaining);
            Assert.Equal(100, shooter.HullRemaining);
            // The shot is spent on the hit and leaves the pool.
            Assert.Empty(level.ProjectilePool.GetEnabledActors<Projectile>());
        }

        [Fact]
        public void ShieldsAbsorbFirstPassTheExcessAndRechargeOnlyAfterTheirCooldown()
        {
            var level = World.NewLevel();
            var ship = World.NewShip("A", new Vector2(0, -3000), 20);
            var shield = ship.GetActiveModules<Shield>()[0];

            // Hull damage skips the shield: hull 100 to 95, shield still 20.
            ship.TakeDamage(5, ship.Position, Damage.Hull);
            Assert.Equal(95, ship.HullRemaining);
            Assert.Equal(20, shield.HealthAvailable);

            // The default type takes 15 from the shield first, leaving 5.
            ship.TakeDamage(15);
            Assert.Equal(95, ship.HullRemaining);
            Assert.Equal(5, shield.HealthAvailable);

            // Of 25, the shield takes its last 5 and the hull takes 20: 95 to 75.
            ship.TakeDamage(25);
            Assert.Equal(75, ship.HullRemaining);
            Assert.Equal(0, shield.HealthAvailable);

            // Shield-only damage against an empty shield does not spill over onto the hull.
            ship.TakeDamage(50, ship.Position, Damage.Shields);
            Assert.Equal(75, ship.HullRemaining);

            // Cooldown 500 ms, then 10 per second.
            level.Update(World.Tick(400));
            // After 800 ms the cooldown is over, yet nothing has been recharged yet.
            level.Update(World.Tick(400));
            Assert.Equal(0, shield.HealthAvailable);
            level.Update(World.Tick(400));
            // Only the third tick's full 400 ms counts: 10 × 0.4 = 4.
            Assert.Equal(4, shield.HealthAvailable, 3);
        }

        [Fact]
        public void ShipAtZeroHullExplodesDropsItsCargoAndIsReset()
        {
            var level = World.NewLevel();
            var ship = World.NewShip("A", new Vector2(0, -3000));
            ship.LoadCargo(World.Ore);
            ship.LoadCargo(World.Grain);

            ship.TakeDamage(99);
            // 99 damage leaves the ship alive; the next single point destroys it.
            Assert.True(ship.Enabled);
            ship.TakeDamage(1);

            Assert.False(ship.Enabled);
            // A destroyed ship is reset to the origin with empty cargo.
            Assert.Equal(Vector2.Zero, ship.Position);
            Assert.Equal(0, ship.GetGoodsCargoAmount(World.Ore));
            Assert.Single(level.EffectsPool.GetEnabledActors<ReusableAnimatedActor>());
            var containers = level.CargoContainerPool.GetEnabledActors<CargoContainer>();
            // One container per type of goods, sorted by name so the drop order does not matter.
            Assert.Equal(new[] { "Grain", "Ore" }, containers.Select(c => c.Goods.Name).OrderBy(n => n));
            // The containers land within 50 pixels of where the ship was.
            Assert.All(containers, c => Assert.InRange(Vector2.Distance(c.Position, new Vector2(0, -3000)), 0, 50));
        }

        [Fact]
        public void StarBurnsShipsAndSwallowsShotsAndCargo()
        {
            var level = World.NewLevel();
            var shooter = World.NewShip("A", new Vector2(0, 200));
            // B sits 16 pixels from the origin on each axis, and A is 200 pixels below it.
            var victim = World.NewShip("B", new Vector2(-16, -16));
            victim.LoadCargo(World.Ore);

            level.Update(World.Tick(200));
            Assert.False(victim.Enabled);
            Assert.True(victim.HullRemaining <= 0);
            // B's ore does not survive as a container.
            Assert.Empty(level.CargoContainerPool.GetEnabledActors<CargoContainer>());

            shooter.FirePrimaryWeapons();
            for (int i = 0; i < 15; i++)
            {
                level.Update(World.Tick());
            }

            Assert.Empty(level.ProjectilePool.GetEnabledActors<Projectile>());
            // After 15 frames no shot remains, and A is unharmed.
            Assert.Equal(100, shooter.HullRemaining);
        }

        [Fact]
        public void GeneratorRechargesAndHullRepairMendsTheHullWithItsPower()
        {
            var level = World.NewLevel();
            var ship = World.NewShip("A", new Vector2(0, -3000));
            ship.MountPoints[5].InstallModule(new HullRepairSystem { Name = "Repair", RepairRate = 10, PowerRequired = 4 });
            var generator = ship.GetActiveModules<Generator>()[0];

            ship.TakeDamage(50);
            generator.PowerAvailable = 50;
            // Half a second repairs 5 hull at RepairRate 10, and power ends at 53.
            level.Update(World.Tick(500));
            Assert.Equal(55, ship.HullRemaining, 3);
            Assert.Equal(53, generator.PowerAvailable, 3);

            ship.HullRemaining = 99;
            generator.PowerAvailable = 99;
            level.Update(World.Tick(500));
            // Hull stops at 100, not 104.
            Assert.Equal(100, ship.HullRemaining);
            // Recharge stops at PowerMax before the repair draws its share.
            Assert.Equal(98, generator.PowerAvailable, 3);
        }

        [Fact]
        public void CoolingSystemCoolsOnlyItsModuleType()
        {
            var level = World.NewLevel();
            var ship = World.NewShip("A", new Vector2(0, -3000));
            ship.MountPoints[5].InstallModule(new CoolingSystem<Engine> { Name = "Cooler", CoolingCapacity = 1000, PowerRequired = 1 });
            level.Update(World.Tick(200));

            ship.FireThrusters(ThrustDirection.Forward);
            ship.FirePrimaryWeapons();
            level.Update(World.Tick(100));

            // The engine ends cold while the ship still reads 20, so the cooler leaves the
            // weapon's heat alone.
            Assert.Equal(0, ship.GetActiveModules<Engine>()[0].Heat.Temperature);
            Assert.Equal(20, ship.Temperature, 3);
            // Recharged to 100, less 0.2 for cooling, 5 for the shot, then 1 more and less 0.1.
            Assert.Equal(95.7, ship.GetActiveModules<Generator>()[0].PowerAvailable, 3);
        }

        [Fact]
        public void EcmDestroysGuidedMissilesWithinRangeOfItsShip()
        {
            var missile = World.Missile<InfraRedMissile>("IR");
            var level = World.NewLevel(missile);
            var ship = World.NewShip("A", new Vector2(0, -3000));
            // B is 200 pixels from A, inside the ECM's range of 300; C is 1000 pixels away,
            // outside it.
            var near = World.NewShip("B", new Vector2(0, -3200), 0, missile);
            var far = World.NewShip("C", new Vector2(0, -4000), 0, missile);
            var ecm = new ElectronicCounterMeasure { Name = "ECM", Range = 300, PowerRequired = 10, CoolDown = 1000 };
            ship.MountPoints[5].InstallModule(ecm);
            near.GetActiveModules<AmmoWeapon>()[0].LoadAmmo(missile);
            far.GetActiveModules<AmmoWeapon>()[0].LoadAmmo(missile);
            level.Update(World.Tick(500));
            near.FireSecondaryWeapons();
            far.FireSecondaryWeapons();

            ecm.Activate();
            level.Update(World.Tick());
            // The second Activate falls within the 1000 ms cooldown.
            ecm.Activate();

            var left = Assert.Single(level.ProjectilePool.GetEnabledActors<GuidedMissile>());
            Assert.True(left.Position.Y < -3900);
            // Power shows only one 10-unit charge, so the second Activate drew nothing.
            Assert.InRange(ship.PowerAvailable, 90, 91);
        }

        [Fact]
        public void ActiveJammerScramblesScannersWithinItsRange()
        {
            var level = World.NewLevel();
            var ship = World.NewShip("A", new Vector2(0, -3000));
            var jamming = World.NewShip("X", new Vector2(2000, -3000));
            World.NewShip("Y", new Vector2(-2100, -3000));
            var jammer = new Jammer { Name = "Jammer", Range = 2500, Lifetime = 100000, PowerRequired = 5 };
            jamming.MountPoints[5].InstallModule(jammer);
            var scanner = ship.Computer.GetInstalledSoftwareOfType<Scanner>()[0];
            level.Update(World.Tick());

            // Y is farther from A than X, so without jamming the scanner always names X.
            Assert.Equal(new[] { "X" }, ClosestShips(level, scanner));
            jammer.Activate();
            Assert.Equal(new[] { "X", "Y" }, ClosestShips(level, scanner));
            // At 1500 the jammer no longer reaches A, which is 2000 pixels away.
            jammer.Range = 1500;
            Assert.Equal(new[] { "X" }, ClosestShips(level, scanner));

            // The jamming ship's own scanner is not scrambled by its jammer.
            World.NewShip("Z", new Vector2(4100, -3000));
            // X's scanner sees A at 2000 and Z at 2100 and always reports A.
            Assert.Equal(new[] { "A" }, ClosestShips(level, jamming.Computer.GetInstalledSoftwareOfType<Scanner>()[0]));
        }

        [Fact]
        public void InterferenceReachesItsWholeRangeUntilItsLifetimeEnds()
        {
            var interference = new Interference(new Vector2(100, 100), 100, 50);

            // Distance exactly 100 is in range, as is (160, 160) at about 84.9. Distance 101 is
            // not.
            Assert.True(interference.IsInRange(new Vector2(100, 200)));
            Assert.True(interference.IsInRange(new Vector2(160, 160)));
            Assert.False(interference.IsInRange(new Vector2(100, 201)));

            interference.Update(World.Tick(30));
            Assert.True(interference.Enabled);
            interference.Update(World.Tick(30));
            // Still enabled after 30 ms, disabled after 60: the lifetime of 50 falls between.
            Assert.False(interference.Enabled);
        }

        [Fact]
        public void ShipIsNearDeathBelowItsLimitOfMaximumHull()
        {
            World.NewLevel();
            var ship = World.NewShip("A", new Vector2(0, -3000));

            // A fresh ship has 100 hull. The default limit makes 19 near death and 20 not, a
            // fraction of 0.5 moves the limit to 50, and a fraction above 1 is rejected in the
            // constructor.
            ship.HullRemaining = 19;
            Assert.Equal(NodeState.Success, new IsShipNearDeathCondition(ship).Run(World.Tick()));
            ship.HullRemaining = 20;
            Assert.Equal(NodeState.Failure, new IsShipNearDeathCondition(ship).Run(World.Tick()));
            Assert.Equal(NodeState.Success, new IsShipNearDeathCondition(ship, 0.5f).Run(World.Tick()));
            Assert.Throws<ArgumentOutOfRangeException>(() => new IsShipNearDeathCondition(ship, 1.5f));
        }

        /// <summary>
        /// Runs 40 ticks and collects the distinct names the scanner reports as closest. More than
        /// one name means the scanner was scrambled.
        /// </summary>
        private static string[] ClosestShips(Level level, Scanner scanner)
        {
            return Enumerable.Range(0, 40).Select(i =>
            {
                level.Update(World.Tick());
                return scanner.GetClosestShipInRange().Name;
            }).Distinct().OrderBy(n => n).ToArray();
        }
    }
}
