/*
 * Checks the scanner, the missile warning and the navigational aid. Each test builds a level
 * through World, moves it on one or more ticks, then draws a frame with World.DrawFrame centred on
 * a ship and reads colours out of the pixel array. Only a ship given a human controller by Human
 * draws its computer. Frames of any other ship stay black, which is why most players are wrapped
 * in Human. Warning and Aid register their fonts under fixed names in SessionContext.Fonts before
 * the software that names them is installed. At and Count index the frame as rows 800 pixels wide.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using PewEngine.Computers;
using PewEngine.Modules;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Weapons;
using PewEngine.Projectiles;
using PewEngine.Ships;
using PewEngine.Universe.Economy;
using Ralvero.Common;
using Xunit;

namespace PewEngine.Tests
{
    /// <summary>
    /// Scanner, missile warning and navigational aid: what they find and what they draw on the HUD.
    /// </summary>
    public class HudTests
    {
        /// <summary>
        /// Screen position given to the minimap; the player's own green dot is drawn here.
        /// </summary>
        private static readonly Vector2 Map = new Vector2(200, 200);

        [Fact]
        public void ScannerFindsTheClosestThingsInRangeAndDrawsTheirDotsForTheHumanPlayer()
        {
            // The level is built with a missile type so that its projectile pool holds guided
            // missiles to take.
            var level = World.NewLevel(World.Laser(), World.Missile<AdvancedActiveMissile>("AAM"));
            var player = Human(World.NewShip("Player", new Vector2(3000, 0)));
            var near = World.NewShip("Near", new Vector2(3000, -1000));
            World.NewShip("Far", new Vector2(1500, 0));
            var container = World.Container(level, new Vector2(3500, 0), World.Ore);
            World.Container(level, new Vector2(3000, 4000), World.Ore);
            var missile = level.ProjectilePool.GetFirstAvailableActor<GuidedMissile>();
            missile.Position = new Vector2(2000, 0);
            missile.Enabled = true;
            var scanner = player.Computer.GetInstalledSoftwareOfType<Scanner>()[0];
            scanner.Minimap.AssetContainer.Position = Map;

            // The scanner's lookups are only filled in by an update, so the level is ticked once
            // before any query.
            level.Update(World.Tick());

            var planet = level.Scene.Planets.OrderBy(p => Vector2.Distance(p.Position, player.Position)).First();
            // Near is 1000 units away and Far is 1500, so the closest ship is Near.
            Assert.Same(near, scanner.GetClosestShipInRange());
            Assert.Same(planet, scanner.GetClosestPlanetInRange());
            // The container 500 units away wins over the one 4000 units away.
            Assert.Same(container, scanner.GetClosestCargoContainerInRange());
            Assert.Same(missile, scanner.GetClosestMissileInRange());

            // Range 5000 draws one pixel for every 50 units.
            var pixels = DrawHud(player);
            // Dots are offset from Map by the distance divided by 50. For example, Near at (0,
            // -1000) from the player gives (0, -20) in red, and the missile at -1000 on x gives
            // -20 in orange.
            Assert.Equal(Color.Green, At(pixels, Map));
            Assert.Equal(Color.Red, At(pixels, Map + new Vector2(0, -20)));
            Assert.Equal(Color.Bisque, At(pixels, Map + new Vector2(10, 0)));
            Assert.Equal(Color.Orange, At(pixels, Map + new Vector2(-20, 0)));
            // The yellow dot at -60 matches a body 3000 units left of the player, which is the
            // origin.
            Assert.Equal(Color.Yellow, At(pixels, Map + new Vector2(-60, 0)));
            Assert.Equal(Color.CornflowerBlue, At(pixels, Map + (planet.Position - player.Position) / 50));
            // Near has no human controller, so its frame draws nothing at all.
            Assert.DoesNotContain(DrawHud(near), p => p != Color.Black);
        }

        [Fact]
        public void ScannerIgnoresItsOwnShipAndThingsOutOfRangeAndANearbyJammerScramblesIt()
        {
            var level = World.NewLevel(World.Laser(), World.Missile<AdvancedActiveMissile>("AAM"));
            var player = Human(World.NewShip("Player", new Vector2(0, 30000)));
            var other = World.NewShip("Other", new Vector2(0, 25000));
            World.Container(level, new Vector2(5000, 30000), World.Ore);
            var missile = level.ProjectilePool.GetFirstAvailableActor<GuidedMissile>();
            missile.Position = new Vector2(-5000, 30000);
            missile.Enabled = true;
            var scanner = player.Computer.GetInstalledSoftwareOfType<Scanner>()[0];
            scanner.Minimap.AssetContainer.Position = Map;

            // Every object is exactly 5000 units from the player, and the assertions below show
            // that this distance counts as out of range.
            level.Update(World.Tick());

            Assert.Null(scanner.GetClosestShipInRange());
            Assert.Null(scanner.GetClosestPlanetInRange());
            Assert.Null(scanner.GetClosestCargoContainerInRange());
            Assert.Null(scanner.GetClosestMissileInRange());

            // Moving Other to 1000 units away brings it into range, so it shows as a red dot at
            // (0, -20).
            other.Position = new Vector2(0, 29000);
            level.Update(World.Tick());
            Assert.Equal(Color.Red, At(DrawHud(player), Map + new Vector2(0, -20)));

            var jammer = new Jammer { Name = "Jammer", Range = 2000, Lifetime = 10000, CoolDown = 10000, PowerRequired = 10 };
            // The jammer goes into Other's first free equipment mount; with a range of 2000 it
            // reaches the player 1000 units away.
            other.MountPoints.First(m => m.AllowableType == Slot.Equipment && !m.IsOccupied).InstallModule(jammer);
            jammer.Activate();
            var seen = new List<Color>();

            // Three frames are sampled, and at least one must lack the red dot in its true place.
            for (int i = 0; i < 3; i++)
            {
                level.Update(World.Tick());
                seen.Add(At(DrawHud(player), Map + new Vector2(0, -20)));
            }

            Assert.Contains(seen, c => c != Color.Red);
        }

        [Fact]
        public void MissileWarningShowsAndSoundsWhileAMissileInScannerRangeTargetsTheShip()
        {
            var aam = World.Missile<AdvancedActiveMissile>("AAM");
            var level = World.NewLevel(World.Laser(), aam);
            var player = Human(World.NewShip("Player", new Vector2(0, -3000)));
            var warning = Warning(player);
            var enemy = World.NewShip("Enemy", new Vector2(0, -2000), 0, aam);
            enemy.GetActiveModules<AmmoWeapon>()[0].LoadAmmo(aam);
            // A half-second tick comes before firing, as it does in the Launch helper in
            // MissileTests.
            level.Update(World.Tick(500));
            enemy.FireSecondaryWeapons();
            var missile = level.ProjectilePool.GetEnabledActors<AdvancedActiveMissile>().Single();

            // The fired missile targets nothing yet, so neither the warning nor its alarm comes
            // on.
            level.Update(World.Tick());
            Assert.False(warning.Visible);
            Assert.False(warning.AlarmSound.AssetContainer.IsPlaying);

            missile.SetTarget(player);
            level.Update(World.Tick());
            Assert.True(warning.Visible);
            Assert.True(warning.AlarmSound.AssetContainer.IsPlaying);
            // While a missile targets the ship, the warning text is drawn in red in the band just
            // above the screen centre.
            Assert.True(Count(DrawHud(player), new Rectangle(300, 150, 200, 20), Color.Red) > 0);

            // Reset clears the missile's target, so both the warning and its red text go away on
            // the next update.
            missile.Reset();
            level.Update(World.Tick());
            Assert.False(warning.Visible);
            Assert.Equal(0, Count(DrawHud(player), new Rectangle(300, 150, 200, 20), Color.Red));
        }

        [Fact]
        public void MissileWarningStaysQuietForAMissileOutOfScannerRangeOrWithoutAScanner()
        {
            var level = World.NewLevel(World.Laser(), World.Missile<AdvancedActiveMissile>("AAM"));
            // Warning.Visible is checked without any drawing here, so this ship needs no human
            // controller.
            var player = World.NewShip("Player", new Vector2(0, -3000));
            var warning = Warning(player);
            var missile = level.ProjectilePool.GetFirstAvailableActor<AdvancedActiveMissile>();
            missile.Position = new Vector2(0, -9000);
            missile.Enabled = true;
            missile.SetTarget(player);

            // The targeting missile is 6000 units away, beyond scanner range, so the warning stays
            // off.
            level.Update(World.Tick());
            Assert.False(warning.Visible);

            missile.Position = new Vector2(0, -3500);
            // At 500 units the missile would be in range, but without a scanner the warning never
            // sees it.
            player.Computer.UninstallSoftware(player.Computer.GetInstalledSoftwareOfType<Scanner>()[0]);
            level.Update(World.Tick());
            Assert.False(warning.Visible);
            Assert.False(warning.AlarmSound.AssetContainer.IsPlaying);
        }

        [Fact]
        public void NavigationalAidLabelsOtherShipsContainersAndPlanetsAndWarnsNearTheStar()
        {
            var level = World.NewLevel();
            // Planet positions are only set once the level has updated, so it ticks before
            // Planets[0] is read.
            level.Update(World.Tick());
            var planet = level.Scene.Planets[0];
            var player = Human(World.NewShip("Player", planet.Position - new Vector2(200, 0)));
            var pirate = World.NewShip("Pirate", player.Position - new Vector2(200, 100));
            pirate.Computer.InstallSoftware(Aid(false));
            World.Container(level, player.Position + new Vector2(0, 100), World.Ore);
            // The minimap is hidden so that its dots do not cover the label pixels sampled below.
            player.Computer.GetInstalledSoftwareOfType<Scanner>()[0].Visible = false;
            player.Computer.InstallSoftware(Aid(false));

            // Labels start right of and below their sprites; the player's own ship gets none.
            var pixels = World.DrawFrame(player.Position, c => { level.Draw(c); Hud(player, c); });
            // With the player at screen centre (400, 240), the pirate at (-200, -100) has its
            // label at (230, 154), the container 100 below at (412, 346), and the planet 200 right
            // at (640, 254).
            Assert.Equal(Color.White, At(pixels, new Vector2(230, 154)));
            Assert.Equal(Color.White, At(pixels, new Vector2(412, 346)));
            Assert.Equal(Color.White, At(pixels, new Vector2(640, 254)));
            Assert.Equal(Color.Black, At(pixels, new Vector2(430, 254)));
            // The star is far beyond StarWarningDistance of 300, so no red warning is drawn.
            Assert.Equal(0, Count(pixels, new Rectangle(0, 0, 800, 480), Color.Red));

            // Only the human player's computer draws.
            player.Position = pirate.Position = new Vector2(0, -250);
            Assert.True(Count(DrawHud(player), new Rectangle(300, 150, 200, 20), Color.Red) > 0);
            Assert.DoesNotContain(DrawHud(pirate), p => p != Color.Black);
        }

        [Fact]
        public void NavigationalAidPinsOffScreenPlanetLabelsToTheScreenEdgesOnlyWhenAsked()
        {
            var level = World.NewLevel();
            level.Update(World.Tick());
            var player = Human(World.NewShip("Player", new Vector2(0, -3000)));
            player.Computer.GetInstalledSoftwareOfType<Scanner>()[0].Visible = false;
            player.Computer.InstallSoftware(Aid(false));
            // Every planet is off screen, and this aid does not pin labels to the edges, so
            // nothing is drawn.
            Assert.DoesNotContain(DrawHud(player), p => p != Color.Black);

            player.Computer.InstallSoftware(Aid(true));
            var pixels = DrawHud(player);
            var inside = Count(pixels, new Rectangle(100, 100, 600, 280), Color.White);
            // A second aid with edge pinning draws extra white outside the central 600 by 280
            // area, in the 100-pixel border.
            Assert.True(Count(pixels, new Rectangle(0, 0, 800, 480), Color.White) > inside);
        }

        private static Ship Human(Ship ship)
        {
            // An empty key binding list is enough to make the ship human-controlled, which is what
            // lets its computer draw.
            ship.AttachHumanController(new List<KeyBinding>());
            return ship;
        }

        private static MissileWarningSystem Warning(Ship ship)
        {
            // The warning names its font "Hud", so that key is filled in before the software is
            // built.
            SessionContext.Fonts["Hud"] = World.Font();
            var warning = new MissileWarningSystem { Name = "Warning", FontName = "Hud", WarningMessageLine1 = "MISSILE", WarningMessageLine2 = "LOCKED", AlarmSound = World.Sound() };
            ship.Computer.InstallSoftware(warning);
            return warning;
        }

        private static NavigationalAid Aid(bool edges)
        {
            SessionContext.Fonts["Label"] = World.Font();
            SessionContext.Fonts["Warn"] = World.Font();
            return new NavigationalAid
            {
                Name = "Nav", LabelFontName = "Label", WarningFontName = "Warn", StarWarningDistance = 300,
                WarningMessageLine1 = "STAR PROXIMITY", WarningMessageLine2 = "TURN AWAY", ShowStartportLabelsAtEdges = edges
            };
        }

        private static void Hud(Ship ship, DrawContext context)
        {
            // The computer draws through the context's SpriteBatch, so its drawing is wrapped in
            // Begin and End.
            context.SpriteBatch.Begin();
            ship.Computer.Draw(context);
            context.SpriteBatch.End();
        }

        private static Color[] DrawHud(Ship ship)
        {
            return World.DrawFrame(ship.Position, c => Hud(ship, c));
        }

        private static Color At(Color[] pixels, Vector2 position)
        {
            // Row-major index into an 800-pixel-wide frame; fractional coordinates are truncated.
            return pixels[(int)position.Y * 800 + (int)position.X];
        }

        private static int Count(Color[] pixels, Rectangle area, Color color)
        {
            // Counts, row by row over the rectangle, the pixels that exactly equal the colour.
            return Enumerable.Range(area.Top, area.Height).Sum(y => Enumerable.Range(area.Left, area.Width).Count(x => pixels[y * 800 + x] == color));
        }
    }
}
