/*
 * Generates and moves a moon of a procedurally created planet. CreateMoon seeds a random generator
 * from the star's id and the moon's index. It then rolls orbit, period, temperature, size, mass
 * and population in a fixed order, and each step reads values set by the earlier ones, so
 * identical inputs reproduce the same moon. Update places the moon on a circular orbit around its
 * planet's current position, driven by total game time.
 */
namespace PewEngine.Universe
{
    using System;
    using Ralvero.Common;
    using Ralvero.Common.Asset;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;

    public class Moon : Actor<AnimationSet>
    {
        /// <summary>
        /// Name of the Moon, unless 
        /// </summary>
        [ContentSerializerIgnore]
        public string DisplayName
        {
            // A generated moon is named from its planet's display name plus its index, so moon 2
            // of "Alpha-1" is "Alpha-1-2". A loaded moon keeps Name.
            get { return this.Generated ? this.ParentPlanet.DisplayName + "-" + this.moonNumber : this.Name; }
        }

        [ContentSerializerIgnore]
        private bool Generated { get; set; }

        public long Population { get; set; }
        public int Mass { get; set; }
        public MoonSize Size { get; set; }
        public int Temperature { get; set; }
        public double OrbitalRadius { get; set; }
        public double OrbitalPeriod { get; set; }
        [ContentSerializerIgnore]
        public Planet ParentPlanet { get; set; }
        [ContentSerializerIgnore]
        public Store Store { get; set; }
        private Random Rnd { get; set; }

        [ContentSerializerIgnore]
        public double TimeElapsed { get; set; }

        private int moonNumber;

        private static readonly int[] MoonSizes = { 5, 15, 25 };
        private static readonly int[] MoonMaxPopulation = { 0, 25, 50 };
        private static readonly char[] MoonSuffix = { 'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k' };

        public static Moon CreateMoon(Planet planet)
        {
            var moon = new Moon();
            moon.ParentPlanet = planet;
            moon.Generated = true;
            // The index is the planet's satellite count before this moon is added. It is 0 for the
            // first moon, and later moons read the previous one at index-1.
            moon.moonNumber = moon.ParentPlanet.Satellites.Count;
            // Seeded with the star id plus the index, so regenerating with the same inputs repeats
            // every roll.
            moon.Rnd = new Random(planet.Parent.UniqueId + moon.moonNumber);
            // Order matters: period and temperature need the radius, and population needs both
            // size and temperature.
            moon.CalculateAndSetOrbitalRadius();
            moon.CalculateAndSetOrbitalPeriod();
            moon.CalculateAndSetMoonTemperature();
            moon.CalculateAndSetSizeAndMass();
            moon.CalculateAndSetPopulation();
            moon.Enabled = true;
            moon.Visible = true;
            return moon;
        }

        public override void Update(UpdateContext context)
        {
            this.TimeElapsed = context.GameTime.TotalGameTime.TotalHours;
            // The orbit angle in radians is the radius plus elapsed game hours, so moons start at
            // different phases and complete a turn about every 6.3 hours. The drawn distance is
            // OrbitalRadius/200000, so a radius of 30000 gives 0.15.
            double xOffset = Math.Cos(this.OrbitalRadius + this.TimeElapsed) * this.OrbitalRadius / 200000;
            double yOffset = Math.Sin(this.OrbitalRadius + this.TimeElapsed) * this.OrbitalRadius / 200000;
            this.Position = this.ParentPlanet.Position + new Vector2((float)xOffset, (float)yOffset);
        }

        private void CalculateAndSetOrbitalRadius()
        {
            double maxDistance = 50000;
            // Each moon's band starts 2000 to 9999 beyond the previous moon's radius, and the
            // outer border grows with the index in equal steps of 50000 divided by the list's
            // capacity.
            double previousMinimumDistance = moonNumber > 0 ? ParentPlanet.Satellites[moonNumber - 1].OrbitalRadius : 0;
            double minimumDistance = previousMinimumDistance + Rnd.Next(2000, 10000);
            double borderDistance = (maxDistance / ParentPlanet.Satellites.Capacity) * (moonNumber + 1);
            double randomBorder = (Rnd.NextDouble() * (borderDistance - minimumDistance)) + minimumDistance;
            // Two nested rolls pull the radius toward the minimum. With capacity 5, the first moon
            // and a gap of 6000, the border is 10000, randomBorder falls in [6000, 10000), and the
            // radius in [6000, randomBorder).
            this.OrbitalRadius = Rnd.NextDouble() * (randomBorder - minimumDistance) + minimumDistance;
        }

        private void CalculateAndSetOrbitalPeriod()
        {
            double muu = StarSystem.GravityConstant * this.ParentPlanet.Mass;
            double orbitalRadcubed = this.OrbitalRadius * this.OrbitalRadius * this.OrbitalRadius;
            // Kepler's third law, T = 2π√(r³/μ), converted from seconds to days.
            this.OrbitalPeriod = 2 * Math.PI * (Math.Sqrt(orbitalRadcubed / muu)) / 3600 / 24; // period in days
        }

        private void CalculateAndSetMoonTemperature()
        {
            // Equilibrium temperature T_star·√(R/2r); a star of 6000 with R/(2r) = 0.25 gives
            // 3000.
            this.Temperature = Convert.ToInt32(this.ParentPlanet.Parent.Temperature * Math.Sqrt(this.ParentPlanet.Parent.Radius / (2 * this.OrbitalRadius)));
        }

        /// <summary>
        /// Roll for size and mass of this moon.
        /// </summary>
        private void CalculateAndSetSizeAndMass()
        {
            int arrayLenght = MoonSizes.Length - 1;
            // Throws if MoonSizes and the MoonSize enum differ in count.
            if (arrayLenght != Enum.GetValues(typeof(MoonSize)).Length - 1)
            {
                throw new Exception("Moon enumeration has a different amount of sizes defined than PlanetSize array!");
            }

            this.Size = (MoonSize)Rnd.Next(0, arrayLenght + 1);

            int minSize = (int)this.Size > 1 ? (int)this.Size - 1 : 0;
            // Mass is rolled below the upper bound of the size class: size 2 gives 15 to 24, size
            // 1 gives 5 to 14, and size 0 calls Next(5, 5), which always returns 5.
            this.Mass = Rnd.Next(MoonSizes[minSize], MoonSizes[(int)this.Size]);
        }

        /// <summary>
        /// Calculate and set the amount of people living on this moon.
        /// </summary>
        private void CalculateAndSetPopulation()
        {
            // Size 0 has a cap of zero, so it gets no population and keeps the default 0.
            int maxPopulation = MoonMaxPopulation[(int)this.Size];
            if (maxPopulation > 0)
            {
                // Clamped to at least 1, so a home-sector distance below 1 can neither divide by
                // zero nor inflate the result.
                float minDistanceToHomeSector = this.ParentPlanet.Parent.System.DistanceToHomeSector < 1
                                                    ? 1
                                                    : this.ParentPlanet.Parent.System.DistanceToHomeSector;
                long basepopulation = Convert.ToInt64(Rnd.Next(1, maxPopulation));

                if (this.Temperature > 223 && this.Temperature < 348) //Earth livable
                {
                    long populationtest = Convert.ToInt64((basepopulation * 1000000) / minDistanceToHomeSector);
                    // Rounds down to hundreds and adds 100 to 9800: base 10 at distance 4 gives
                    // 2,500,000, which becomes at most 2,509,800.
                    populationtest = populationtest / 100 * 100 + (Rnd.Next(1, 99) * 100); //Make sure it's a nice number
                    this.Population = populationtest;
                }
                else if (this.Temperature > 173 && this.Temperature < 373 && this.ParentPlanet.Parent.System.TechLevel > 2) //Mars livable
                {
                    // Moons outside the earth-like range are settled only when TechLevel is above
                    // 2, at a hundredth of the earth-like rate.
                    long populationtest = Convert.ToInt64((basepopulation * 10000) / minDistanceToHomeSector);
                    populationtest = populationtest / 100 * 100 + (Rnd.Next(1, 99) * 100); //Make sure it's a nice number
                    this.Population = populationtest;
                }
            }
        }
    }
}
