/*
 * Exercises a ship's cargo hold, fuel tank, jump drive, human key controls and the store against a
 * level built fresh by World in each test. Ships change only when time is driven forward with
 * Level.Update, so effects such as container pickup, jump arrival or key handling are asserted
 * after one or more ticks. Run repeats 20 ms ticks with the given keys held, and Install places a
 * module in the first free equipment mount. Horn is a minimal key-bindable equipment module used
 * to check that module key bindings fire only on a ship with a human controller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PewEngine.Modules;
using PewEngine.Modules.Engines;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Weapons;
using PewEngine.Projectiles;
using PewEngine.Ships;
using PewEngine.Universe;
using PewEngine.Universe.Economy;
using Ralvero.Common;
using Xunit;

namespace PewEngine.Tests
{
    /// <summary>
    /// Cargo and fuel, jumping, human control and the store.
    /// </summary>
    public class ShipTests
    {
        [Fact]
        public void CargoLoadsUnloadsCountsAndIsCollectedFromTouchedContainersAndFuelLoadsAndUnloads()
        {
            var level = World.NewLevel();
            var ship = World.NewShip("Hauler", new Vector2(0, -3000));
            // NewShip gives every ship CargoCapacity 2, so one ore and one grain fill the hold;
            // unloading the grain leaves one ore.
            ship.LoadCargo(World.Ore);
            ship.LoadCargo(World.Grain);
            ship.UnloadCargo(World.Grain);
            Assert.Equal(1, ship.GetGoodsCargoAmount(World.Ore));
            Assert.Equal(0, ship.GetGoodsCargoAmount(World.Grain));

            // The container floats 18 units from the ship, close enough that one update brings it
            // aboard; ore rises from 1 to 2 and the container is disabled.
            var container = World.Container(level, ship.Position + new Vector2(18, 0), World.Ore);
            level.Update(World.Tick());
            Assert.Equal(2, ship.GetGoodsCargoAmount(World.Ore));
            Assert.False(container.Enabled);

            // The tank starts full at 100, so two unloads and one load leave 100 - 2 + 1 = 99.
            ship.UnloadFuel();
            ship.UnloadFuel();
            ship.LoadFuel();
            Assert.Equal(99, ship.Fuel);
        }

        [Fact]
        public void AFullHoldOrAShipWithoutCargoBayLeavesContainersAndFuelStopsAtCapacity()
        {
            var level = World.NewLevel();
            var full = World.NewShip("Full", new Vector2(0, -3000));
            // Two ore already fill the two-unit hold, so neither this grain load nor the grain
            // container below finds room.
            full.LoadCargo(World.Ore);
            full.LoadCargo(World.Ore);
            full.LoadCargo(World.Grain);
            var bayless = World.NewShip("Bayless", new Vector2(0, -2000));
            bayless.HasCargoBay = false;
            // Both containers sit exactly on their ships, so only the full hold and the missing
            // bay keep them from being collected.
            var left = World.Container(level, full.Position, World.Grain);
            var ignored = World.Container(level, bayless.Position, World.Grain);

            level.Update(World.Tick());

            Assert.Equal(0, full.GetGoodsCargoAmount(World.Grain));
            Assert.Equal(0, bayless.GetGoodsCargoAmount(World.Grain));
            Assert.True(left.Enabled && ignored.Enabled);
            // The tank is already at its capacity of 100, so loading does not raise it.
            full.LoadFuel();
            Assert.Equal(100, full.Fuel);
        }

        [Fact]
        public void JumpChargesThroughShipUpdatesThenLandsInTheDestinationSystem()
        {
            var level = World.NewLevel();
            var ship = World.NewShip("Jumper", new Vector2(0, -3000));
            // The AI pirate and the enabled laser stand for the other actors in the system, which
            // an arrival is expected to disable.
            var pirate = World.NewShip("Pirate", new Vector2(0, -4000));
            pirate.AttachAIController();
            var laser = level.ProjectilePool.GetFirstAvailableActor<Projectile>();
            laser.Position = new Vector2(2000, -3000);
            laser.Enabled = true;
            // Same coordinates as Home but 1 instead of 0 as the second argument, so a different
            // location from Home.
            var destination = new SystemLocation(World.Home.Coordinates, 1);

            // The engine charges for 100 ms.
            ship.InitializeJump(destination);
            // Four 20 ms ticks add up to 80 ms, short of the charge, so the ship is still home and
            // the other actors are still active.
            Run(level, 4);
            Assert.Same(World.Home, ship.Location);
            Assert.True(pirate.Enabled && laser.Enabled);

            // The fifth tick completes the 100 ms charge: the scene switches to the destination's
            // star, a jump point appears on the ship's position, and other ships and projectiles
            // are disabled while the jumping ship stays enabled.
            Run(level, 1);
            Assert.Same(destination, ship.Location);
            Assert.Equal(destination.System.Star.Name, level.Scene.Star.Name);
            Assert.Contains(level.JumpPointPool.GetEnabledActors<JumpPoint>(), p => p.Destination == destination && p.Position == ship.Position);
            Assert.False(pirate.Enabled);
            Assert.False(laser.Enabled);
            Assert.True(ship.Enabled);
        }

        [Fact]
        public void AbortedJumpsAndJumpsWithoutEngineOrToTheCurrentSystemNeverHappen()
        {
            var level = World.NewLevel();
            var aborted = World.NewShip("Aborted", new Vector2(0, -3000));
            var engineless = World.NewShip("Engineless", new Vector2(0, -2000));
            // Without an engine there is no jump charge, so this jump never lands.
            engineless.MountPoints.First(m => m.Module is Engine).UninstallModule();
            var staying = World.NewShip("Staying", new Vector2(0, -1000));
            var destination = new SystemLocation(World.Home.Coordinates, 1);

            aborted.InitializeJump(destination);
            // The abort comes after 40 ms, before the 100 ms charge completes.
            Run(level, 2);
            aborted.AbortJump();
            engineless.InitializeJump(destination);
            staying.InitializeJump(staying.Location);
            // Ten ticks are 200 ms, twice the charge time, so any of these jumps that could land
            // would have done so.
            Run(level, 10);

            Assert.All(new[] { aborted, engineless, staying }, s => Assert.Same(World.Home, s.Location));
            Assert.Equal(World.Home.System.Star.Name, level.Scene.Star.Name);
            Assert.Empty(level.JumpPointPool.GetEnabledActors<JumpPoint>());
        }

        [Fact]
        public void HumanKeyBindingsDriveTheShipAndKeyBindableModulesAnswerOnlyOnHumanShips()
        {
            var level = World.NewLevel();
            var player = World.NewShip("Player", new Vector2(0, -3000));
            player.AttachHumanController(new List<KeyBinding>
            {
                new KeyBinding(Keys.Up, () => player.FireThrusters(ThrustDirection.Forward)),
                new KeyBinding(Keys.Space, player.FirePrimaryWeapons)
            });
            var other = World.NewShip("Other", new Vector2(3000, -3000));
            var playerHorn = Install(player, new Horn());
            var otherHorn = Install(other, new Horn());

            // One 200 ms tick with no keys held neither moves the player nor fires.
            level.Update(World.Tick(200));
            Assert.Equal(new Vector2(0, -3000), player.Position);
            Assert.Empty(level.ProjectilePool.GetEnabledActors<Projectile>());

            // Two ticks holding Up, Space and H: thrust moves the ship toward negative Y, only one
            // shot leaves because the gun's 200 ms cooldown outlasts 40 ms, the player's horn
            // honks once per update, and the other ship's horn stays silent because that ship has
            // no human controller.
            Run(level, 2, Keys.Up, Keys.Space, Keys.H);
            Assert.True(player.Position.Y < -3000);
            Assert.Single(level.ProjectilePool.GetEnabledActors<Projectile>());
            Assert.Equal(2, playerHorn.Honks);
            Assert.Equal(0, otherHorn.Honks);

            // Once no key is held, the thrust from the previous ticks is no longer applied.
            Run(level, 1);
            Assert.Equal(Vector2.Zero, player.Acceleration);
        }

        [Fact]
        public void StoreTakesAShipsWeaponAndSellsItAnother()
        {
            World.NewLevel();
            var ship = World.NewShip("Customer", new Vector2(0, -3000));
            var gun = World.Gun();
            var store = new Store { Weapons = new List<Weapon> { gun } };
            // NewShip mounts the gun before the launcher, so the first weapon mount holds the gun.
            var mount = ship.MountPoints.First(m => m.Module is Weapon);
            var old = (Weapon)mount.Module;

            // Selling takes the weapon off its mount, leaving the mount empty and old without a
            // parent mount.
            store.SellWeapon(old);
            Assert.False(mount.IsOccupied);
            // Buying takes the gun out of the store list and installing it ties it to this ship,
            // so the list ends as old then spare.
            mount.InstallModule(store.BuyWeapon(gun));
            var spare = World.Gun();
            store.SellWeapon(spare);

            Assert.Equal(new[] { old, spare }, store.Weapons);
            Assert.Same(ship, gun.ParentMount.ParentShip);
            Assert.Null(old.ParentMount);
        }

        /// <summary>
        /// Each update is a 20 ms tick with the same keys held throughout.
        /// </summary>
        private static void Run(Level level, int updates, params Keys[] keys)
        {
            for (int i = 0; i < updates; i++)
            {
                level.Update(World.Tick(20, keys));
            }
        }

        private static T Install<T>(Ship ship, T module) where T : Module
        {
            // NewShip leaves two empty equipment mounts after the generator; with none free, First
            // throws InvalidOperationException.
            ship.MountPoints.First(m => m.AllowableType == Slot.Equipment && !m.IsOccupied).InstallModule(module);
            return module;
        }

        /// <summary>
        /// A module with a key of its own, as games supply them.
        /// </summary>
        private class Horn : Equipment, IKeyBindable
        {
            public Horn()
            {
                // Each time the H binding fires, Honks rises by one.
                this.KeyBindings = new List<KeyBinding> { new KeyBinding(Keys.H, () => this.Honks++) };
            }

            public int Honks { get; private set; }

            public List<KeyBinding> KeyBindings { get; private set; }

            public override StringBuilder StatsAndDescription
            {
                // The stats are only the module's name.
                get { return new StringBuilder(this.Name); }
            }
        }
    }
}
