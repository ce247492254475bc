/*
 * Builds a minimap of what surrounds the parent ship each frame and answers closest-object queries
 * from that scan. Update clears the dot lists and, when enabled, runs one pass each for ships,
 * planets, cargo containers, the star and guided missiles. Each pass keeps objects whose true
 * squared distance is under Range squared, scales the seen offset into minimap units, and records
 * an entry plus a screen dot. Draw paints the minimap and all dots with one reused MapDot sprite.
 * A nearby enabled Jammer shifts seen positions at random, which moves both the dots and the
 * closest-object order.
 */
using System.Collections.Generic;
using System.Linq;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework;
using PewEngine.Modules;
using PewEngine.Modules.Equipment;
using PewEngine.Projectiles;
using PewEngine.Ships;
using PewEngine.Universe;
using PewEngine.Universe.Economy;
using System;
namespace PewEngine.Computers
{
    public class Scanner : Software, IDeepCloneable
    {
        /// <summary>
        /// Scan radius in world units; objects strictly inside it are kept. It also sets the
        /// minimap scale at Range / 100 world units per minimap unit, so the edge of range maps 100
        /// units from the minimap centre. Range * Range is an int product and stays exact only
        /// while Range is at most 46340.
        /// </summary>
        public int Range { get; set; }
        /// <summary>
        /// Its AssetContainer.Position is the minimap centre: the parent ship's green dot is drawn
        /// there, and every other dot is offset from it.
        /// </summary>
        public Asset<Sprite> Minimap { get; set; }
        /// <summary>
        /// A single sprite reused for every dot; Draw sets Color and Position before each Draw
        /// call, so all dots share its remaining settings.
        /// </summary>
        public Asset<Sprite> MapDot { get; set; }

        /// <summary>
        /// Each entry holds the squared offset from the parent ship in minimap units, used for
        /// "closest" queries and taken before the minimap's own position is added, the seen
        /// (possibly scrambled) position, and the object itself.
        /// </summary>
        private List<ScannerObjectPositions> shipsInRange;
        /// <summary>
        /// Same entry layout as shipsInRange, for planets, cargo containers and guided missiles;
        /// each list is cleared and refilled only by its own Update pass.
        /// </summary>
        private List<ScannerObjectPositions> planetsInRange;
        private List<ScannerObjectPositions> containersInRange;
        internal List<ScannerObjectPositions> missilesInRange;

        /// <summary>
        /// Screen positions of the dots, each being the minimap offset plus the minimap centre;
        /// they are cleared on every Update, even when disabled, so no stale dots are drawn.
        /// </summary>
        private List<Vector2> shipDotPositions;
        private List<Vector2> planetDotPositions;
        private List<Vector2> containerDotPositions;
        private List<Vector2> missileDotPositions;
        private Vector2 starDotPosition;
        /// <summary>
        /// Used only by ScramblePosition.
        /// </summary>
        private Random rnd;

        /// <summary>
        /// Holds the level's star while it is within range and null otherwise; Draw uses it to
        /// decide whether the yellow star dot is shown.
        /// </summary>
        private Star starInRange;

        /// <summary>
        /// Starts with empty lists and with Enabled and Visible both true; Clone also runs this
        /// constructor, and its initializer then overwrites these defaults.
        /// </summary>
        public Scanner()
            : base()
        {
            shipsInRange = new List<ScannerObjectPositions>();
            planetsInRange = new List<ScannerObjectPositions>();
            containersInRange = new List<ScannerObjectPositions>();
            missilesInRange = new List<ScannerObjectPositions>();
            shipDotPositions = new List<Vector2>();
            planetDotPositions = new List<Vector2>();
            containerDotPositions = new List<Vector2>();
            missileDotPositions = new List<Vector2>();

            Enabled = true;
            Visible = true;
            rnd = new Random();
        }

        /// <summary>
        /// Draws only for a ship flown by a HumanController. The order sets the layering: minimap,
        /// own green dot at the centre, then red ships, blue planets, bisque containers, the yellow
        /// star and orange missiles, with each later kind drawn over the earlier ones.
        /// </summary>
        public override void Draw(DrawContext context)
        {
            if (Visible &&
                ParentComputer.ParentShip != null &&
                ParentComputer.ParentShip.Controller is HumanController)
            {
                Minimap.AssetContainer.Draw(context);

                MapDot.AssetContainer.Position = Minimap.AssetContainer.Position;
                MapDot.AssetContainer.Color = Color.Green;
                MapDot.AssetContainer.Draw(context);

                foreach (var shipDot in shipDotPositions)
                {
                    MapDot.AssetContainer.Color = Color.Red;
                    MapDot.AssetContainer.Position = shipDot;
                    MapDot.AssetContainer.Draw(context);
                }

                foreach (var planetDot in planetDotPositions)
                {
                    MapDot.AssetContainer.Color = Color.CornflowerBlue;
                    MapDot.AssetContainer.Position = planetDot;
                    MapDot.AssetContainer.Draw(context);
                }

                foreach (var containerDot in containerDotPositions)
                {
                    MapDot.AssetContainer.Color = Color.Bisque;
                    MapDot.AssetContainer.Position = containerDot;
                    MapDot.AssetContainer.Draw(context);
                }

                if (starInRange != null)
                {
                    MapDot.AssetContainer.Color = Color.Yellow;
                    MapDot.AssetContainer.Position = starDotPosition;
                    MapDot.AssetContainer.Draw(context);
                }

                foreach (var missileDot in missileDotPositions)
                {
                    MapDot.AssetContainer.Color = Color.Orange;
                    MapDot.AssetContainer.Position = missileDot;
                    MapDot.AssetContainer.Draw(context);
                }
            }
        }

        /// <summary>
        /// Needs ParentComputer.ParentShip and Galaxy.Level to be set, since every pass reads them
        /// without a null check. The *InRange lists are cleared only inside the passes, so while
        /// Enabled is false the GetClosest methods keep returning the last scan's results.
        /// </summary>
        public override void Update(UpdateContext context)
        {
            shipDotPositions.Clear();
            planetDotPositions.Clear();
            containerDotPositions.Clear();
            missileDotPositions.Clear();
            starDotPosition = Vector2.Zero;

            if (Enabled)
            {
                UpdateShipsInRange();
                UpdatePlanetsInRange();
                UpdateCargoContainersInRange();
                UpdateStarInRange();
                UpdateMissilesInRange();
            }
        }

        /// <summary>
        /// Adds a whole-number offset from -1000 to 999 world units on each axis; at Range 5000
        /// that moves a dot by up to 20 minimap units per axis. The range test uses the true
        /// position, so a scrambled dot can land outside the 100-unit radius.
        /// </summary>
        private Vector2 ScramblePosition(Vector2 position)
        {
            var x = rnd.Next(-1000, 1000);
            var y = rnd.Next(-1000, 1000);

            return new Vector2(x, y) + position;
        }

        private void UpdateShipsInRange()
        {
            shipsInRange.Clear();
            // Jamming is decided once for the whole ship pass, whereas the planet, container,
            // missile and star passes ask again for each object in range.
            var isJammed = CheckForJamming();
            var ships = Galaxy.Level.ShipPool.GetEnabledActors<Ship>();
            foreach (var ship in ships)
            {
                var distance = Vector2.DistanceSquared(ParentComputer.ParentShip.Position, ship.Position);

                // The parent ship is skipped so it never shows as a red dot or as its own closest
                // ship; its own dot is the green one at the minimap centre.
                if (distance < Range * Range && ship != ParentComputer.ParentShip)
                {
                    var shipPosition = isJammed ? ScramblePosition(ship.Position) : ship.Position;
                    // Range 5000 gives a scale of 50, so a ship 2500 units away lands 50 units
                    // from the minimap centre.
                    var relPos = (shipPosition - ParentComputer.ParentShip.Position) / (Range / 100f);
                    shipsInRange.Add(new ScannerObjectPositions(relPos.LengthSquared(), shipPosition, ship));
                    relPos += Minimap.AssetContainer.Position;
                    shipDotPositions.Add(relPos);
                }
            }
        }

        private void UpdatePlanetsInRange()
        {
            planetsInRange.Clear();

            var planets = Galaxy.Level.Scene.Planets;
            // Planets come straight from the scene rather than from a pool, so every planet is
            // tested, not only enabled ones.
            foreach (var planet in planets)
            {
                var distance = Vector2.DistanceSquared(ParentComputer.ParentShip.Position, planet.Position);

                if (distance < Range * Range)
                {
                    var planetPosition = CheckForJamming() ? ScramblePosition(planet.Position) : planet.Position;
                    // With Range 2000 the scale is 20, so a planet 1000 world units to the right
                    // of the ship lands at the minimap centre plus (50, 0).
                    var relPos = (planetPosition - ParentComputer.ParentShip.Position) / (Range / 100f);
                    planetsInRange.Add(new ScannerObjectPositions(relPos.LengthSquared(), planetPosition, planet));
                    relPos += Minimap.AssetContainer.Position;
                    planetDotPositions.Add(relPos);
                }
            }
        }

        private void UpdateCargoContainersInRange()
        {
            containersInRange.Clear();

            // Only enabled containers from the cargo pool are scanned.
            var containers = Galaxy.Level.CargoContainerPool.GetEnabledActors<CargoContainer>();
            foreach (var container in containers)
            {
                var distance = Vector2.DistanceSquared(ParentComputer.ParentShip.Position, container.Position);

                if (distance < Range * Range)
                {
                    var containerPosition = CheckForJamming() ? ScramblePosition(container.Position) : container.Position;
                    var relPos = (containerPosition - ParentComputer.ParentShip.Position) / (Range / 100f);
                    containersInRange.Add(new ScannerObjectPositions(relPos.LengthSquared(), containerPosition, container));
                    relPos += Minimap.AssetContainer.Position;
                    containerDotPositions.Add(relPos);
                }
            }
        }

        private void UpdateMissilesInRange()
        {
            missilesInRange.Clear();

            var missiles = Galaxy.Level.ProjectilePool.GetEnabledActors<GuidedMissile>();
            foreach (var missile in missiles)
            {
                var distance = Vector2.DistanceSquared(ParentComputer.ParentShip.Position, missile.Position);

                // Missiles get no owner test, so the parent ship's own missiles are listed too.
                if (distance < Range * Range)
                {
                    var missilePosition = CheckForJamming() ? ScramblePosition(missile.Position) : missile.Position;
                    var relPos = (missilePosition - ParentComputer.ParentShip.Position) / (Range / 100f);
                    missilesInRange.Add(new ScannerObjectPositions(relPos.LengthSquared(), missilePosition, missile));
                    relPos += Minimap.AssetContainer.Position;
                    missileDotPositions.Add(relPos);
                }
            }
        }

        /// <summary>
        /// Checks only the scene's single star. Its dot goes into starDotPosition and no
        /// ScannerObjectPositions entry is made, so there is no closest-star query.
        /// </summary>
        private void UpdateStarInRange()
        {
            starInRange = null;

            var distance = Vector2.DistanceSquared(ParentComputer.ParentShip.Position, Galaxy.Level.Scene.Star.Position);

            if (distance < Range * Range)
            {
                var starPosition = CheckForJamming() ? ScramblePosition(Galaxy.Level.Scene.Star.Position) : Galaxy.Level.Scene.Star.Position;

                var relPos = (starPosition - ParentComputer.ParentShip.Position) / (Range / 100f);
                relPos += Minimap.AssetContainer.Position;
                starDotPosition = relPos;
                starInRange = Galaxy.Level.Scene.Star;
            }
        }

        /// <summary>
        /// Only the nearest other ship carrying an enabled Jammer is considered; a farther jammer
        /// with a longer reach is ignored.
        /// </summary>
        private bool CheckForJamming()
        {
            //look for active jammers in range
            var ship = Galaxy.Level.ShipPool.GetEnabledActors<Ship>().FindAll(other => other != ParentComputer.ParentShip && other.MountPoints.Any(mount => mount.IsOccupied && mount.Module is Jammer && mount.Module.Enabled))
                                             .OrderBy(other => Vector2.DistanceSquared(ParentComputer.ParentShip.Position, other.Position))
                                             .DefaultIfEmpty(null)
                                             .First();

            // ship is null when no other ship carries an enabled Jammer, because
            // DefaultIfEmpty(null) lets First return null instead of throwing.
            if (ship != null)
            {
                // The first enabled Jammer is the one that picked this ship.
                var jammer = ship.MountPoints.Find(x => x.Module is Jammer && x.Module.Enabled).Module as Jammer;
                // Only a ship strictly inside the jammer's reach counts: with jammer Range 3000
                // and the ship 2500 away, 9,000,000 > 6,250,000 and the scanner is jammed; at
                // exactly 3000 it is not.
                if (jammer.Range * jammer.Range > Vector2.DistanceSquared(ParentComputer.ParentShip.Position, ship.Position))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null when the last scan found no other ships; the ordering is rebuilt from the
        /// current list on each call.
        /// </summary>
        public Ship GetClosestShipInRange()
        {
            var ships = shipsInRange.OrderBy(element => element.Distance);
            if (ships != null)
            {
                if (ships.Count() < 1)
                {
                    return null;
                }
            }

            // Distance is the squared offset from the parent ship in minimap units, which orders
            // the same way as world distance when no jamming is on.
            return ships.First().Object as Ship;
        }

        /// <summary>
        /// Works like GetClosestShipInRange for planets: null when none was in range, otherwise the
        /// entry with the smallest squared minimap offset.
        /// </summary>
        public Planet GetClosestPlanetInRange()
        {
            var planets = planetsInRange.OrderBy(element => element.Distance);

            if (planets.Count() < 1)
            {
                return null;
            }

            return planets.First().Object as Planet;
        }

        public CargoContainer GetClosestCargoContainerInRange()
        {
            var containers = containersInRange.OrderBy(element => element.Distance);

            if (containers.Count() < 1)
            {
                return null;
            }

            return containers.First().Object as CargoContainer;
        }

        /// <summary>
        /// Reads missilesInRange, which also holds missiles the parent ship fired, so the closest
        /// one may be its own.
        /// </summary>
        public GuidedMissile GetClosestMissileInRange()
        {
            var missiles = missilesInRange.OrderBy(element => element.Distance);

            if (missiles.Count() < 1)
            {
                return null;
            }

            return missiles.First().Object as GuidedMissile;
        }

        /// <summary>
        /// Copies the dot and entry lists into new lists holding the same entries, clones the
        /// sprite assets, and shares ParentComputer and starInRange with the original, so the copy
        /// shows the original's last scan until its own next Update.
        /// </summary>
        public override object Clone()
        {
            return new Scanner
            {
                shipDotPositions = shipDotPositions.ToList(),
                planetDotPositions = planetDotPositions.ToList(),
                containerDotPositions = containerDotPositions.ToList(),
                missileDotPositions = missileDotPositions.ToList(),
                starDotPosition = starDotPosition,
                Enabled = Enabled,
                MapDot = MapDot.Clone() as Asset<Sprite>,
                Minimap = Minimap.Clone() as Asset<Sprite>,
                Name = Name,
                ParentComputer = ParentComputer,
                Price = Price,
                Range = Range,
                Visible = Visible,
                planetsInRange = planetsInRange.ToList(),
                shipsInRange = shipsInRange.ToList(),
                starInRange = starInRange,
                containersInRange = containersInRange.ToList(),
                missilesInRange = missilesInRange.ToList()
            };
        }
    }
}
