/*
 * Checks the level: it keeps one player ship, it moves and draws its pools and scene, actors
 * collide with the star, and bodies orbit over time. Positions after one tick are compared with
 * the starting position plus one velocity step. Frames are read with the camera's ship at the
 * screen centre (400, 240) and one world unit per pixel. At builds an update context at a chosen
 * total game time, and Turn measures the angle swept between two positions.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using PewEngine.Projectiles;
using PewEngine.Ships;
using PewEngine.Universe.Economy;
using Ralvero.Common;
using Xunit;

namespace PewEngine.Tests
{
    /// <summary>
    /// The level: its player ship, the update and draw of its pools and scene, and the collisions
    /// between them.
    /// </summary>
    public class LevelTests
    {
        [Fact]
        public void LevelKeepsOnePlayerShipAndUpdatesAndDrawsItsPoolsAndScene()
        {
            var level = World.NewLevel();
            Player(level, "First", new Vector2(-100, -200));
            var second = Player(level, "Second", new Vector2(0, -200));
            // The second SetPlayerShip call replaces the first, and only the new player ship stays
            // enabled in the ship pool.
            Assert.Same(second, level.PlayerShip);
            Assert.Equal(new[] { second }, level.ShipPool.GetEnabledActors<Ship>());

            second.Velocity = new Vector2(0, -5);
            var container = World.Container(level, new Vector2(100, -200), World.Ore);
            container.Velocity = new Vector2(0, 2);
            var laser = level.ProjectilePool.GetFirstAvailableActor<Projectile>();
            laser.Position = new Vector2(-100, -150);
            laser.Velocity = new Vector2(3, 0);
            laser.Enabled = laser.Visible = true;

            // One tick adds one velocity step: the ship goes from -200 to -205 in y, the container
            // from -200 to -198, and the laser from -100 to -97 in x.
            level.Update(World.Tick());

            Assert.Equal(-205, second.Position.Y);
            Assert.Equal(-198, container.Position.Y);
            Assert.Equal(-97, laser.Position.X);

            // Camera on the player: star 205 below, container 100 right, laser, but not the first ship.
            var pixels = World.DrawFrame(second.Position, level.Draw);
            Assert.NotEqual(Color.Black, pixels[240 * 800 + 400]);
            Assert.NotEqual(Color.Black, pixels[(240 + 205) * 800 + 400]);
            Assert.NotEqual(Color.Black, pixels[(240 + 7) * 800 + 500]);
            Assert.NotEqual(Color.Black, pixels[(240 + 55) * 800 + 303]);
            Assert.Equal(Color.Black, pixels[240 * 800 + 300]);
        }

        [Fact]
        public void CollisionsSkipDisabledActorsAndTheStarTakesOnlyWhatTouchesItsDisc()
        {
            var level = World.NewLevel();
            var ship = World.NewShip("Ship", new Vector2(0, -3000));
            var corner = World.Container(level, new Vector2(30, 30), World.Ore);
            var grazing = World.Container(level, new Vector2(0, 34), World.Ore);
            // This container is disabled, so even though it sits on the ship it is neither
            // collected nor collided.
            World.Container(level, ship.Position, World.Ore).Enabled = false;

            level.Update(World.Tick());

            Assert.Equal(0, ship.GetGoodsCargoAmount(World.Ore));
            // The star only takes what touches its disc. The corner container is about 42.4 units
            // from the origin and survives, while the one 34 units straight below is taken.
            Assert.True(corner.Enabled);
            Assert.False(grazing.Enabled);
        }

        [Fact]
        public void PlanetsAndMoonsMoveAlongTheirOrbits()
        {
            var level = World.NewLevel();
            // Takes the planet whose farthest moon has the largest orbit, and that moon.
            var planet = level.Scene.Planets.Where(p => p.Satellites.Count > 0).OrderBy(p => p.Satellites.Max(m => m.OrbitalRadius)).Last();
            var moon = planet.Satellites.Last();

            level.Update(At(1));
            var planetBefore = planet.Position;
            var moonBefore = moon.Position - planet.Position;
            level.Update(At(2));
            var moonAfter = moon.Position - planet.Position;

            // One hour of game time turns every body one radian along its orbit.
            Assert.Equal(planet.OrbitalRadius / 20000, planet.Position.Length(), 0.5);
            Assert.Equal(1, Turn(planetBefore, planet.Position), 0.001);
            Assert.Equal(moon.OrbitalRadius / 200000, moonAfter.Length(), 0.01);
            Assert.Equal(1, Turn(moonBefore, moonAfter), 0.1);
        }

        private static Ship Player(Level level, string name, Vector2 position)
        {
            var ship = World.NewShip(name, position);
            // The ship is removed from the pool before SetPlayerShip, so the ship pool does not
            // end up holding it twice.
            level.ShipPool.RemoveActorFromPool(ship);
            level.SetPlayerShip(ship);
            return ship;
        }

        private static UpdateContext At(int hours)
        {
            // GameTime carries the total elapsed time, which is what sets the orbital positions;
            // each update covers a 20 ms step.
            return new UpdateContext { GameTime = new GameTime(TimeSpan.FromHours(hours), TimeSpan.FromMilliseconds(20)) };
        }

        private static double Turn(Vector2 from, Vector2 to)
        {
            // WrapAngle keeps the difference within -π to π, so a turn that crosses the ±π seam
            // still measures as small.
            return MathHelper.WrapAngle((float)(Math.Atan2(to.Y, to.X) - Math.Atan2(from.Y, from.X)));
        }
    }
}
