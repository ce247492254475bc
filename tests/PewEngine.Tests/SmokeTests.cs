using Microsoft.Xna.Framework;
using Xunit;

namespace PewEngine.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void LevelUpdatesAndDraws()
        {
            var level = World.NewLevel();
            var ship = World.NewShip("Player", new Vector2(0, -3000));
            level.SetPlayerShip(ship);
            System.Console.WriteLine("planets " + level.Scene.Planets.Count + " star " + level.Scene.Star.Name + " " + World.Home.Sector.StarCount());
            level.Update(World.Tick());
            var pixels = World.DrawFrame(ship.Position, level.Draw);
            Assert.Contains(pixels, p => p != Color.Black);
        }
    }
}
