/*
 * Checks that each sector always generates the same systems, and that populated and empty systems
 * get different names, factions and economies. Also checks that system lookup rejects bad indices
 * and an uninitialized galaxy, and that trade goods can be found by economy and by name. Systems
 * are compared through Describe, so two sectors generated separately can be compared by value.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using PewEngine.Universe;
using PewEngine.Universe.Economy;
using Xunit;

namespace PewEngine.Tests
{
    public class GalaxyAndTradeTests
    {
        [Fact]
        public void SectorGeneratesRepeatableNamedSystems()
        {
            // System lookup throws while Galaxy.IsInitialized is false, so every test initializes
            // the galaxy first.
            World.InitializeGalaxy();
            var sector = World.Home.Sector;
            var systems = sector.GetAllSystems();

            Assert.InRange(sector.StarCount(), 1, 20);
            Assert.Equal(sector.StarCount(), systems.Count);
            // Each index is regenerated from a fresh Sector(10, 10) and must describe the same as
            // the home list, so generation depends only on the coordinates and the index.
            Assert.Equal(systems.Select(Describe), Enumerable.Range(0, systems.Count).Select(i => Describe(new Sector(10, 10).GetSystem(i))));
            Assert.Equal(Describe(systems[0]), Describe(World.Home.System));
            // Other coordinates must give a different first system.
            Assert.NotEqual(Describe(systems[0]), Describe(new Sector(12, 10).GetSystem(0)));

            var populated = systems.Where(s => s.Population > 0).ToList();
            var empty = systems.Where(s => s.Population == 0).ToList();
            Assert.NotEmpty(populated);
            Assert.NotEmpty(empty);
            Assert.All(populated, s =>
            {
                // Each populated name is one capitalised syllable followed by exactly two
                // lower-case ones, for example Bor + eth + al.
                Assert.Matches("^(Al|Bor|Cen|Dra|Eth)(al|bor|cen|dra|eth){2}$", s.Star.Name);
                Assert.Equal(Faction.Faction1, s.Faction);
                Assert.NotEqual(SectorEconomy.None, s.EconomyType);
                Assert.InRange(s.TechLevel, 1, 10);
            });
            Assert.All(empty, s =>
            {
                // Empty systems get a catalogue-style name: four capitals, a dash and four digits.
                Assert.Matches("^[A-Z]{4}-[0-9]{4}$", s.Star.Name);
                Assert.Equal(Faction.None, s.Faction);
                Assert.Equal(SectorEconomy.None, s.EconomyType);
            });
            // Every system position must lie inside the 1000 by 1000 square whose corner is at
            // 10000, 10000.
            Assert.All(systems, s => Assert.True(new Rectangle(10000, 10000, 1000, 1000).Contains(s.Position)));
            Assert.Contains(systems, s => s.Star.Satellites.Any(p => p.Satellites.Count > 0));
            var dwarfs = systems.Where(s => s.Star.Type == StarClass.MType).ToList();
            Assert.NotEmpty(dwarfs);
            // Every M-type star must weigh less than the upper mass bound of the K-type class.
            Assert.All(dwarfs, s => Assert.True(s.Star.Mass < StarClassification.GetStarTypeClassification(StarClass.KType).MassMax));
        }

        [Fact]
        public void SystemLookupRefusesBadIndicesAndAnUninitializedGalaxy()
        {
            World.InitializeGalaxy();
            var sector = new Sector(10, 10);
            int count = sector.StarCount();

            Assert.Equal(count - 1, sector.GetSystem(count - 1).Index);
            // The valid indices run from 0 to count - 1, so count itself is out of range.
            Assert.Throws<IndexOutOfRangeException>(() => sector.GetSystem(count));
            // This sector holds no stars, so even index 0 is out of range.
            Assert.Equal(0, new Sector(8192, 10).StarCount());
            Assert.Throws<IndexOutOfRangeException>(() => new Sector(8192, 10).GetSystem(0));

            // IsInitialized is static and shared by all tests, so the finally block restores it
            // even if the assertion fails. xUnit's Throws matches the exact exception type, so the
            // lookup must throw a plain Exception.
            Galaxy.IsInitialized = false;
            try
            {
                Assert.Throws<Exception>(() => sector.GetSystem(0));
            }
            finally
            {
                Galaxy.IsInitialized = true;
            }
        }

        [Fact]
        public void TradeGoodsAreLookedUpByEconomyAndNameAndGiveSystemsTheirTrade()
        {
            World.InitializeGalaxy();

            Assert.Equal(new[] { World.Ore }, TradeGoods.GetMajorImports(SectorEconomy.Manufacturing));
            Assert.Equal(new[] { World.Grain }, TradeGoods.GetMinorImports(SectorEconomy.Research));
            Assert.Equal(new[] { World.Grain }, TradeGoods.GetMajorExports(SectorEconomy.Agriculture));
            Assert.Empty(TradeGoods.GetMinorExports(SectorEconomy.Mining));
            // The name lookup returns the same World.Grain instance, and null for an unknown name.
            Assert.Same(World.Grain, TradeGoods.GetGoodsByName("Grain"));
            Assert.Null(TradeGoods.GetGoodsByName("Spice"));

            var system = World.Home.System;
            // A system's import and export lists follow its EconomyType, so assigning a new type
            // changes them at once.
            system.EconomyType = SectorEconomy.Mining;
            Assert.Equal(new[] { World.Grain }, system.MajorImports);
            Assert.Equal(new[] { World.Ore }, system.MajorExports);
            Assert.Empty(system.MinorImports);

            system.EconomyType = SectorEconomy.None;
            // With no economy the lists are null, not empty like Mining's minor imports.
            Assert.Null(system.MajorImports);
            Assert.Null(system.MinorExports);
        }

        [Fact]
        public void GoodsRefuseInconsistentPrices()
        {
            var none = new SectorEconomy[0];

            // The constructor rejects both of these price triples with ArgumentException.
            Assert.Throws<ArgumentException>(() => new Goods("Ore", 10, 10, 20, none, none, none, none));
            Assert.Throws<ArgumentException>(() => new Goods("Ore", 10, 5, 10, none, none, none, none));
        }

        /// <summary>
        /// Builds a value fingerprint from the star, faction, tech level, population, economy,
        /// position and every planet with its moons. Two systems describe alike only if all of
        /// these match.
        /// </summary>
        private static string Describe(StarSystem s)
        {
            var planets = s.Star.Satellites.Select(p => p.DisplayName + ":" + p.PlanetaryType + ":" + p.OrbitalRadius + ":" + p.Population + ":" + string.Join(",", p.Satellites.Select(m => m.DisplayName + m.Size + m.Temperature)));
            return string.Join("|", s.Star.Name, s.Star.Type, s.Star.Temperature, s.Faction, s.TechLevel, s.Population, s.EconomyType, s.Position, string.Join(";", planets));
        }
    }
}
