/*
 * Checks ship fitting: installing and removing modules at mount points, the ship totals derived
 * from what is fitted, the text each store item gives about itself, and cloning. The ship from
 * World.NewShip starts at 1430 mass with 5000 thrust, 100 power, cargo 2 and fuel 100, and mounts
 * 5 and 6 start empty. Totals are re-read after every change: capacities count only enabled
 * modules, mass counts every installed module, and jump range is 10000 divided by total mass. The
 * clone test then runs the original and the clone side by side to show that they share no state.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using PewEngine.Computers;
using PewEngine.Modules;
using PewEngine.Modules.Engines;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Weapons;
using PewEngine.Projectiles;
using PewEngine.Ships;
using Xunit;

namespace PewEngine.Tests
{
    public class ShipFittingTests
    {
        [Fact]
        public void MountsTakeAndReleaseModulesAndTheShipTotalsFollow()
        {
            World.NewLevel();
            var ship = World.NewShip("A", new Vector2(0, -3000));

            // Jump range is 10000 / MassTotal, so 1430 mass gives 10000 / 1430, and 1480 after
            // adding 50 gives 10000 / 1480.
            Assert.Equal(1430, ship.MassTotal);
            Assert.Equal(5000, ship.TotalThrusterPower);
            Assert.Equal(10000f / 1430, ship.JumpRange);
            Assert.Equal(100, ship.PowerMax);
            Assert.Equal(2, ship.CargoCapacityTotal);
            Assert.Equal(100, ship.FuelCapacityTotal);

            var hold = new ExtensionCargo { Name = "Hold", Capacity = 3, Mass = 30 };
            ship.MountPoints[5].InstallModule(hold);
            ship.MountPoints[6].InstallModule(new ExtensionFuel { Name = "Tank", Capacity = 50, Mass = 20 });
            // Mount 6 already holds the tank, and installing into an occupied mount throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => ship.MountPoints[6].InstallModule(new ExtensionFuel()));
            Assert.Equal(1480, ship.MassTotal);
            Assert.Equal(5, ship.CargoCapacityTotal);
            Assert.Equal(150, ship.FuelCapacityTotal);
            Assert.Equal(10000f / 1480, ship.JumpRange);

            // A disabled module still weighs but adds no capacity.
            hold.Enabled = false;
            Assert.Equal(2, ship.CargoCapacityTotal);
            Assert.Equal(1480, ship.MassTotal);

            var engine = ship.MountPoints[0].Module;
            ship.MountPoints[0].UninstallModule();
            Assert.False(ship.MountPoints[0].IsOccupied);
            Assert.False(engine.Enabled);
            // Removing the engine takes away 4000 thrust and 200 mass: 5000 to 1000, and 1480 to
            // 1280.
            Assert.Equal(1000, ship.TotalThrusterPower);
            Assert.Equal(1280, ship.MassTotal);

            ship.MountPoints[0].InstallModule(engine);
            // Reinstalling sets the engine's ParentMount, whose ParentShip is the ship again, and
            // its thrust counts once more.
            Assert.Same(ship, engine.ParentMount.ParentShip);
            Assert.Equal(5000, ship.TotalThrusterPower);
        }

        [Fact]
        public void EveryStoreItemDescribesItself()
        {
            World.NewLevel();
            var rocket = World.Missile<InfraRedMissile>("Rocket");
            var ship = World.NewShip("A", new Vector2(0, -3000), 20, rocket);
            var launcher = ship.GetActiveModules<AmmoWeapon>()[0];
            launcher.LoadAmmo(rocket);
            launcher.LoadAmmo(rocket);

            // Every fitted module, the ship itself and a standalone instance of each other item
            // type are checked with the same rules.
            var items = ship.MountPoints.Where(m => m.IsOccupied).Select(m => (IStoreItem)m.Module).Concat(new IStoreItem[]
            {
                ship, rocket, new AmmoProjectile { Name = "Shell", Mass = 2 }, new ExtensionCargo { Name = "Hold", Mass = 30 }, new ExtensionFuel { Name = "Tank", Mass = 20 },
                new HullRepairSystem { Name = "Repair", Mass = 10 }, new CoolingSystem<Engine> { Name = "Cooler", Mass = 15 },
                new ElectronicCounterMeasure { Name = "ECM", Mass = 5, CoolDown = 1500 }, new Jammer { Name = "Jammer", Mass = 6 },
                new Scanner { Name = "Scanner" }, new InertialDampener { Name = "Dampener" },
                World.Missile<AntiRadiationMissile>("ARM"), World.Missile<AdvancedActiveMissile>("AAM")
            }).ToList();

            foreach (var item in items)
            {
                item.Price = 250;
                item.Description = "About " + item.Name;
                string text = item.StatsAndDescription.ToString();

                // The text starts with the item's name on a line of its own, then holds the price
                // and the description.
                Assert.StartsWith(item.Name + Environment.NewLine, text);
                Assert.Contains("Price: 250", text);
                Assert.Contains("About " + item.Name, text);

                if (item is Module)
                {
                    // Modules print their MassTotal, not just their own Mass.
                    Assert.Contains("Mass: " + ((Module)item).MassTotal, text);
                }
            }

            Assert.Contains("Mass: 100", launcher.StatsAndDescription.ToString());
            // The launcher's text shows a mass of 100 and names its loaded ammo.
            Assert.Contains("Rocket", launcher.StatsAndDescription.ToString());
            Assert.Contains("Hull: 100", ship.StatsAndDescription.ToString());
            var engine = ship.GetActiveModules<Engine>()[0];
            engine.JumpChargeTime = 2000;
            // JumpChargeTime is given in milliseconds and shown in seconds, so 2000 reads as 2s.
            Assert.Contains("Jump charge time: 2s", engine.StatsAndDescription.ToString());
        }

        [Fact]
        public void CloneIsAnIndependentShipWithTheSameFitting()
        {
            World.NewLevel();
            var rocket = World.Missile<InfraRedMissile>("Rocket");
            var ship = World.NewShip("A", new Vector2(0, -3000), 20, rocket);
            ship.GetActiveModules<AmmoWeapon>()[0].LoadAmmo(rocket);
            ship.TechLevel = 3;
            ship.CrewRequirement = 2;
            // The extra hold raises cargo capacity from 2 to 3, which Ore, Grain and Ore then
            // fill.
            ship.MountPoints[5].InstallModule(new ExtensionCargo { Name = "Hold", Capacity = 1, Mass = 30, Sprites = World.Sprite(4) });
            ship.LoadCargo(World.Ore);
            ship.LoadCargo(World.Grain);
            ship.LoadCargo(World.Ore);
            ship.MountPoints[6].InstallModule(new Jammer { Name = "Jammer", Sprites = World.Sprite(4), Sound = World.Sound(), Lifetime = 1000, PowerRequired = 25 });
            World.Mount(ship, Slot.Equipment, new ElectronicCounterMeasure { Name = "ECM", Sprites = World.Sprite(4), Sound = World.Sound(), PowerRequired = 10 });
            World.Mount(ship, Slot.Equipment, new CoolingSystem<Engine> { Name = "Cooler", Sprites = World.Sprite(4), Sound = World.Sound(), PowerRequired = 30 });

            // Optional parts left out: the gun and its shot have no sound or clusters, the engine no flame.
            var gun = ship.GetActiveModules<Weapon>()[0];
            var shot = gun.Projectile[0].AssetContainer;
            gun.Sound = shot.Sound = null;
            shot.ExplosionCluster = shot.TrailCluster = null;
            ((Engine)ship.MountPoints[0].Module).ThrustSprite = null;

            var mountCopy = (MountPoint)ship.MountPoints[0].Clone();
            // A cloned mount's module points back to the copy, not to the original mount.
            Assert.Same(mountCopy, mountCopy.Module.ParentMount);
            var clone = (Ship)ship.Clone();

            Assert.Equal(ship.MassTotal, clone.MassTotal);
            Assert.Equal(ship.StatsAndDescription.ToString(), clone.StatsAndDescription.ToString());
            Assert.Equal(new[] { 3, 2 }, new[] { clone.TechLevel, clone.CrewRequirement });
            // The clone keeps both the extra capacity and the loaded cargo, two units of Ore.
            Assert.Equal(3, clone.CargoCapacityTotal);
            Assert.Equal(2, clone.GetGoodsCargoAmount(World.Ore));
            Assert.Equal(new[] { "Scanner", "Dampener" }, clone.Computer.GetInstalledSoftware().Select(s => s.Name));
            // Software is copied in installation order, and each copy belongs to the clone's
            // computer.
            Assert.All(clone.Computer.GetInstalledSoftware(), s => Assert.Same(clone.Computer, s.ParentComputer));
            Assert.All(clone.MountPoints.Where(m => m.IsOccupied), m =>
            {
                Assert.Same(clone, m.Module.ParentMount.ParentShip);
                // Every fitted module in the clone is its own instance, absent from the original's
                // mounts.
                Assert.DoesNotContain(m.Module, ship.MountPoints.Select(x => x.Module));
            });

            foreach (var fitted in new[] { ship, clone })
            {
                fitted.GetActiveModules<Jammer>()[0].Activate();
                fitted.GetActiveModules<ElectronicCounterMeasure>()[0].Activate();
                // Jammer and ECM draw their PowerRequired once on activation. The cooler draws 30
                // per second, so a 100 ms update costs 3.
                fitted.GetActiveModules<CoolingSystem<Engine>>()[0].Update(World.Tick(100));
            }

            // Each generator: 100, less 25 for the jammer, 10 for the ECM and 3 for 0.1 s of cooling.
            Assert.Equal(62, ship.PowerAvailable, 3);
            Assert.Equal(62, clone.PowerAvailable, 3);

            // Only the clone is updated, fired and stripped of its engine, so any change on the
            // original would mean shared state.
            clone.Update(World.Tick(200));
            clone.FirePrimaryWeapons();
            clone.MountPoints[0].UninstallModule();

            // The clone recharges 2, cools for 6 and fires for 5; the original keeps its power.
            Assert.Equal(53, clone.PowerAvailable, 3);
            Assert.Equal(62, ship.PowerAvailable, 3);
            Assert.Equal(5000, ship.TotalThrusterPower);
            // The original keeps its engine thrust and its cargo after the clone's changes.
            Assert.Equal(2, ship.GetGoodsCargoAmount(World.Ore));
        }
    }
}
