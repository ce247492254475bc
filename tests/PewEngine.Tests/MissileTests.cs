/*
 * Checks how each guided missile type picks its target. Launch puts a launcher at (0, -3000)
 * loaded with the given number of rounds, ticks the level for 500 ms and fires. FlyUntil then
 * advances the level one tick at a time, up to 250 ticks, until a hit has happened. Every hit
 * takes 30 hull, so a ship at 70 was hit once and one at 40 twice. Targets sit on the launcher's
 * line at -3000, so a missile must actually turn to reach them.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using PewEngine.Modules.Weapons;
using PewEngine.Projectiles;
using PewEngine.Ships;
using Xunit;

namespace PewEngine.Tests
{
    public class MissileTests
    {
        [Fact]
        public void InfraRedMissileArmsAfterItsDelayThenHomesOnTheHottestShipOverItsThreshold()
        {
            var missile = World.Missile<InfraRedMissile>("IR");
            missile.TemperatureThreshold = 10;
            var level = World.NewLevel(missile);
            var warm = World.NewShip("Warm", new Vector2(-200, -3000));
            var hot = World.NewShip("Hot", new Vector2(300, -3000));
            // With MaxSpeed at 0, firing thrusters heats the ships without moving them, so only
            // their temperatures change.
            warm.MaxSpeed = hot.MaxSpeed = 0;
            var launcher = Launch(level, missile, 1);
            var fired = Assert.Single(level.ProjectilePool.GetEnabledActors<InfraRedMissile>());

            for (int i = 0; i < 250 && hot.HullRemaining == 100; i++)
            {
                hot.FireThrusters(ThrustDirection.Forward);
                // Warm heats only during the first five ticks, while Hot keeps heating on every
                // tick.
                if (i < 5)
                {
                    warm.FireThrusters(ThrustDirection.Forward);
                }

                level.Update(World.Tick());
                if (i == 4)
                {
                    // 100 ms flown, the arming delay not yet passed: still straight ahead.
                    Assert.Equal(0, fired.Angle);
                    // Warm is already over the threshold of 10, so the missile must choose by
                    // heat, not just by the threshold.
                    Assert.True(warm.Temperature > 10);
                }
            }

            // Hot takes one 30-point hit; Warm and the launcher stay at full hull.
            Assert.Equal(70, hot.HullRemaining);
            Assert.Equal(100, warm.HullRemaining);
            Assert.Equal(100, launcher.HullRemaining);
        }

        [Fact]
        public void AntiRadiationMissileHomesOnTheClosestOtherShip()
        {
            var missile = World.Missile<AntiRadiationMissile>("ARM");
            missile.Range = 1000;
            // With FriendOrFoe set, Near at 300 units is chosen over Far at 500.
            missile.FriendOrFoe = true;
            var level = World.NewLevel(missile);
            var near = World.NewShip("Near", new Vector2(300, -3000));
            var far = World.NewShip("Far", new Vector2(-500, -3000));
            var launcher = Launch(level, missile, 1);

            FlyUntil(level, () => near.HullRemaining < 100 || far.HullRemaining < 100);

            Assert.Equal(70, near.HullRemaining);
            Assert.Equal(100, far.HullRemaining);
            Assert.Equal(100, launcher.HullRemaining);
        }

        [Fact]
        public void AntiRadiationMissileWithoutFriendOrFoeSkipsSilentShipsOutsideItsRange()
        {
            var missile = World.Missile<AntiRadiationMissile>("ARM");
            // A range of only 30 reaches no target, so targets are picked by what they emit.
            missile.Range = 30;
            var level = World.NewLevel(missile);
            var near = World.NewShip("Near", new Vector2(300, -3000));
            var quiet = World.NewShip("Quiet", new Vector2(-200, -3000));
            var launcher = World.NewShip("Launcher", new Vector2(0, -3000), 0, missile);
            foreach (var silent in new[] { quiet, launcher })
            {
                // ToList copies the installed software first, because uninstalling while
                // enumerating the live collection would change it mid-loop.
                silent.Computer.GetInstalledSoftware().ToList().ForEach(silent.Computer.UninstallSoftware);
            }

            launcher.GetActiveModules<AmmoWeapon>()[0].LoadAmmo(missile);
            level.Update(World.Tick(500));
            launcher.FireSecondaryWeapons();
            FlyUntil(level, () => near.HullRemaining < 100 || quiet.HullRemaining < 100 || launcher.HullRemaining < 100);

            // Near still has software and is hit from 300 units. Quiet is closer but silent, and
            // the silent launcher is skipped as well.
            Assert.Equal(new[] { 70f, 100f, 100f }, new[] { near.HullRemaining, quiet.HullRemaining, launcher.HullRemaining });
        }

        [Fact]
        public void AdvancedActiveMissileRetargetsThroughTheLaunchersScannerOrKeepsItsSetTarget()
        {
            var missile = World.Missile<AdvancedActiveMissile>("AAM");
            missile.ReTargets = true;
            var level = World.NewLevel(missile);
            var near = World.NewShip("Near", new Vector2(300, -3000));
            var far = World.NewShip("Far", new Vector2(-500, -3000));
            var launcher = Launch(level, missile, 3);

            FlyUntil(level, () => near.HullRemaining < 100 || far.HullRemaining < 100);
            Assert.Equal(70, near.HullRemaining);
            Assert.Equal(100, far.HullRemaining);

            // The missile taken from the pool again has forgotten its last target.
            near.Position = new Vector2(300, 20000);
            level.Update(World.Tick(500));
            launcher.FireSecondaryWeapons();
            FlyUntil(level, () => far.HullRemaining < 100);
            Assert.Equal(70, far.HullRemaining);

            near.Position = new Vector2(300, -3000);
            level.Update(World.Tick(500));
            launcher.FireSecondaryWeapons();
            // An explicit SetTarget(Far) holds even though Near is closer and ReTargets is on.
            Assert.Single(level.ProjectilePool.GetEnabledActors<AdvancedActiveMissile>()).SetTarget(far);
            FlyUntil(level, () => far.HullRemaining < 70);

            // Far takes a second hit (70 to 40), and Near is untouched.
            Assert.Equal(40, far.HullRemaining);
            Assert.Equal(70, near.HullRemaining);
        }

        private static Ship Launch(Level level, GuidedMissile missile, int rounds)
        {
            var ship = World.NewShip("Launcher", new Vector2(0, -3000), 0, missile);
            for (int i = 0; i < rounds; i++)
            {
                // Each LoadAmmo call adds one round to the ship's first ammo weapon.
                ship.GetActiveModules<AmmoWeapon>()[0].LoadAmmo(missile);
            }

            level.Update(World.Tick(500));
            ship.FireSecondaryWeapons();
            return ship;
        }

        private static void FlyUntil(Level level, Func<bool> done)
        {
            // The 250-tick cap ends a loop whose condition never comes true, and the assertions
            // that follow then fail.
            for (int i = 0; i < 250 && !done(); i++)
            {
                level.Update(World.Tick());
            }
        }
    }
}
