/*
 * Tests how World's ships move and fire. It covers the four thrust directions and the dampener's
 * braking, the primary weapon's power cost, cooldown and shot lifetime, and which ammo the
 * launcher will load. Time moves forward through level.Update with World.Tick. The results come
 * from ship positions, the generator and the projectile pool.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Weapons;
using PewEngine.Projectiles;
using PewEngine.Ships;
using Ralvero.Common;
using Xunit;

namespace PewEngine.Tests
{
    public class FlightAndWeaponsTests
    {
        [Fact]
        public void ThrustersMoveTheShipTheWayItFacesAndTheDampenerBrakes()
        {
            var level = World.NewLevel();
            // Facing right; forward adds the engine's thrust, the other directions use the hull's.
            var thrust = new[] { new Vector2(5000, 0), new Vector2(-1000, 0), new Vector2(0, -1000), new Vector2(0, 1000) };
            // Four ships, 200 pixels apart on one line.
            var ships = Enumerable.Range(0, 4).Select(i => World.NewShip("S" + i, new Vector2(i * 200, -3000))).ToList();

            for (int i = 0; i < 4; i++)
            {
                ships[i].Angle = MathHelper.PiOver2;
                // Each ship gets a human controller with no key bindings.
                ships[i].AttachHumanController(new List<KeyBinding>());
                // Casting i to ThrustDirection relies on the enum order matching the thrust table:
                // Forward, Backward, Left, Right.
                ships[i].FireThrusters((ThrustDirection)i);
            }

            level.Update(World.Tick());

            for (int i = 0; i < 4; i++)
            {
                Vector2 moved = ships[i].Position - new Vector2(i * 200, -3000);
                Assert.Equal(thrust[i].X / 1430, moved.X, 3);
                Assert.Equal(thrust[i].Y / 1430, moved.Y, 3);
                // Firing thrusters warms every ship.
                Assert.True(ships[i].Temperature > 0);
            }

            float speed = ships[0].Velocity.Length();
            for (int i = 0; i < 20; i++)
            {
                level.Update(World.Tick());
            }

            // With no thrust for 20 frames, the dampener has cut the first ship's speed to between
            // 10% and 50% of what it was.
            Assert.InRange(ships[0].Velocity.Length(), 0.1f * speed, 0.5f * speed);
        }

        [Fact]
        public void PrimaryWeaponSpendsPowerKeepsItsCooldownAndLaunchesAShotThatExpires()
        {
            var level = World.NewLevel();
            var ship = World.NewShip("A", new Vector2(0, -3000));
            var generator = ship.GetActiveModules<Generator>()[0];
            // An idle shot in the pool neither counts down its lifetime nor goes off.
            var idle = level.ProjectilePool.GetFirstAvailableActor<Projectile>("Laser");
            idle.Update(World.Tick(600));
            idle.Update(World.Tick(600));
            Assert.Empty(level.EffectsPool.GetEnabledActors<ReusableAnimatedActor>());
            level.Update(World.Tick(200));

            ship.FirePrimaryWeapons();
            ship.FirePrimaryWeapons();
            // The second fire falls within the cooldown, so only one shot exists and only 5 power
            // is spent.
            var shot = Assert.Single(level.ProjectilePool.GetEnabledActors<Projectile>());
            Assert.Equal(95, generator.PowerAvailable);
            Assert.Equal(ship.Position, shot.Position);

            level.Update(World.Tick(200));
            // After 200 ms the shot has moved more than 5 pixels up.
            Assert.True(shot.Position.Y < -3005);

            generator.PowerAvailable = 4;
            ship.FirePrimaryWeapons();
            Assert.Single(level.ProjectilePool.GetEnabledActors<Projectile>());
            // With 4 power, less than the 5 a shot needs, firing does nothing.
            Assert.Equal(4, generator.PowerAvailable);

            level.Update(World.Tick(500));
            Assert.True(shot.Enabled);
            level.Update(World.Tick(500));
            // The shot is still enabled 700 ms after launch and gone by 1200.
            Assert.Empty(level.ProjectilePool.GetEnabledActors<Projectile>());
        }

        [Fact]
        public void LauncherTakesOnlyAllowedAmmoOneTypeAtATimeAndFiresIt()
        {
            var rocket = Ammo("Rocket");
            var flare = Ammo("Flare");
            var level = World.NewLevel(rocket, flare);
            var ship = World.NewShip("A", new Vector2(0, -3000), 0, rocket, flare);
            var launcher = ship.GetActiveModules<AmmoWeapon>()[0];

            // Slug is not among the launcher's allowed projectiles.
            Assert.False(launcher.LoadAmmo(Ammo("Slug")));
            Assert.True(launcher.LoadAmmo(rocket));
            Assert.True(launcher.LoadAmmo(rocket));
            // Flares are refused while rockets are loaded.
            Assert.False(launcher.LoadAmmo(flare));
            Assert.Equal(2, launcher.AmmoLoaded);
            Assert.Equal(1440, ship.MassTotal);

            level.Update(World.Tick(500));
            ship.FireSecondaryWeapons();
            ship.FireSecondaryWeapons();
            // The second fire falls within the cooldown, so only one rocket leaves.
            Assert.Equal(1, launcher.AmmoLoaded);
            level.Update(World.Tick(500));
            ship.FireSecondaryWeapons();
            Assert.Equal(0, launcher.AmmoLoaded);
            Assert.Equal(2, level.ProjectilePool.GetEnabledActors<AmmoProjectile>().Count(p => p.Name == "Rocket"));

            // Emptied, the launcher takes another allowed type.
            Assert.True(launcher.LoadAmmo(flare));
            level.Update(World.Tick(500));
            ship.FireSecondaryWeapons();
            Assert.Single(level.ProjectilePool.GetEnabledActors<AmmoProjectile>(), p => p.Name == "Flare");
        }

        /// <summary>
        /// Every test projectile has the same stats; only the name tells them apart.
        /// </summary>
        private static AmmoProjectile Ammo(string name)
        {
            return new AmmoProjectile
            {
                Name = name, Sprites = World.Sprite(4), Sound = World.Sound(), Damage = 20, Lifetime = 5000, MaxSpeed = 10,
                ThrusterPower = 100, Mass = 5, ExplosionCluster = World.Explosion(), TrailCluster = new ActorCluster()
            };
        }
    }
}
