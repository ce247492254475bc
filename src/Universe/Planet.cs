/*
 * Generates and moves a planet that orbits a star in a procedurally built system. CreatePlanet
 * seeds a random generator from the star's id shifted right by the planet's index. It then runs a
 * fixed chain of rolls: orbit, period, base temperature, size and body type, atmosphere, an
 * atmosphere temperature boost, population, and finally the moons. Each step reads what the
 * earlier ones set. The moons come last because each Moon reads this planet's mass, its star and
 * its Satellites list. Update moves the planet on a circular orbit around the world origin, driven
 * by total game time.
 */
namespace PewEngine.Universe
{
    using System;
    using System.Collections.Generic;

    using Ralvero.Common;
    using Ralvero.Common.Asset;
    using Ralvero.Common.Camera;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;

    public class Planet : Actor<AnimationSet>, IDeepCloneable, IParallaxable, IContextDrawable, IContextUpdatable
    {
        ///<summary>
        /// Name of the planet, unless 
        /// </summary>
        [ContentSerializerIgnore]
        public string DisplayName
        {
            // A generated planet is named from its star's Name plus its index, so planet 1 of
            // "Alpha" is "Alpha-1". A loaded planet keeps Name.
            get { return this.Generated ? this.Parent.Name + "-" + this.planetNumber : this.Name; }
        }

        [ContentSerializerIgnore]
        private bool Generated { get; set; }

        public long Population { get; set; }
        public int Mass { get; set; }
        public int Temperature { get; set; }
        public double OrbitalRadius { get; set; }
        public double OrbitalPeriod { get; set; }
        public PlanetaryBody PlanetaryType { get; set; }
        public PlanetarySize Size { get; set; }
        public Atmosphere AtmosphereThickness { get; set; }
        [ContentSerializerIgnore]
        public Star Parent { get; set; }
        [ContentSerializerIgnore]
        public Store Store { get; set; }
        private Random Rnd { get; set; }

        [ContentSerializerIgnore]
        public double TimeElapsed { get; set; }

        public List<Moon> Satellites { get; set; }

        private int planetNumber;
        /// <summary>
        /// Mass bounds per size index; the largest index rolls between 250 and 9999.
        /// </summary>
        private static readonly int[] PlanetSizes = { 5, 25, 50, 100, 250, 10000 };
        /// <summary>
        /// Population caps per size index; indexes 0 and 5 allow no population.
        /// </summary>
        private static readonly int[] PlanetMaxPopulation = { 0, 50, 5000, 10000, 30000, 0 };

        public override void Update(UpdateContext context)
        {
            this.TimeElapsed = context.GameTime.TotalGameTime.TotalHours;
            // Same orbit model as Moon, but scaled by 1/20000 and centred on the origin rather
            // than on the star's position. A radius of 4e8 is drawn 20000 units out.
            double xOffset = Math.Cos(this.OrbitalRadius + this.TimeElapsed) * this.OrbitalRadius / 20000;
            double yOffset = Math.Sin(this.OrbitalRadius + this.TimeElapsed) * this.OrbitalRadius / 20000;
            this.Position = new Vector2((float)xOffset, (float)yOffset);
        }

        public static Planet CreatePlanet(Star system)
        {
            var planet = new Planet();
            planet.Parent = system;
            planet.Generated = true;
            // The index is the star's satellite count at creation. The orbit roll reads the planet
            // at index-1, so earlier planets must already be in that list.
            planet.planetNumber = planet.Parent.Satellites.Count;
            // The seed is UniqueId shifted right by the index, so id 40 gives seeds 40, 20 and 10
            // for planets 0, 1 and 2.
            planet.Rnd = new Random(planet.Parent.UniqueId >> planet.planetNumber);
            planet.CalculateAndSetOrbitalRadius();
            planet.CalculateAndSetOrbitalPeriod();
            planet.CalculateAndSetPlanetaryTemperature();
            planet.CalculateAndSetSizeAndMass();
            planet.CalculateAndSetAtmosphere();
            planet.RecalculateTemperatureBasedOnAtmosphere();
            planet.CalculateAndSetPopulation();
            // Moons are created last because each one reads Satellites.Capacity, Mass and Parent
            // from this planet.
            planet.CalculateAndSetSatellites();
            planet.Enabled = true;
            planet.Visible = true;
            return planet;
        }

        /// <summary>
        /// Roll for a orbital distance from sun
        /// </summary>
        private void CalculateAndSetOrbitalRadius()
        {
            double maxDistance = 1000000000;
            double previousMinimumDistance = this.planetNumber > 0 ? this.Parent.Satellites[this.planetNumber - 1].OrbitalRadius : 0;
            double minimumDistance = previousMinimumDistance + Rnd.Next(2000000, 10000000);
            double borderDistance = (maxDistance / Parent.Satellites.Capacity) * (this.planetNumber + 1);
            double randomBorder = (Rnd.NextDouble() * (borderDistance - minimumDistance)) + minimumDistance;
            // Same two-step roll as Moon, at planetary scale: gaps of 2e6 to 1e7 beyond the
            // previous planet, with a border of 1e9/capacity per index. With capacity 10, the
            // first planet and a gap of 5e6, the border is 1e8 and the radius falls in [5e6,
            // randomBorder).
            this.OrbitalRadius = Rnd.NextDouble() * (randomBorder - minimumDistance) + minimumDistance;
        }

        /// <summary>
        /// Orbital time around sun (days)
        /// </summary>
        private void CalculateAndSetOrbitalPeriod()
        {
            double muu = StarSystem.GravityConstant * this.Parent.Mass;
            double orbitalRadcubed = OrbitalRadius * OrbitalRadius * OrbitalRadius;
            // Kepler's third law in days, using the star's mass.
            OrbitalPeriod = 2 * Math.PI * (Math.Sqrt(orbitalRadcubed / muu)) / 3600 / 24; // period in days

        }

        /// <summary>
        /// Roll for a plaetary temperature, based on radiation and distance from a star.
        /// </summary>
        private void CalculateAndSetPlanetaryTemperature()
        {
            // Base equilibrium temperature; the atmosphere boost is added to it later.
            this.Temperature = Convert.ToInt32(this.Parent.Temperature * Math.Sqrt(this.Parent.Radius / (2 * this.OrbitalRadius)));
        }

        /// <summary>
        /// Roll for size and mass of this planet.
        /// </summary>
        private void CalculateAndSetSizeAndMass()
        {
            int arrayLenght = PlanetSizes.Length - 1;

            // Throws if PlanetSizes and PlanetarySize differ in count.
            if (arrayLenght != Enum.GetValues(typeof(PlanetarySize)).Length - 1)
            {
                throw new Exception("Planetary enumeration has a different amount of sizes defined than PlanetSize array!");
            }

            this.Size = (PlanetarySize)Rnd.Next(0, arrayLenght + 1);

            int minSize = (int)this.Size > 1 ? (int)this.Size - 1 : 0;
            // Size 3 rolls 50 to 99, size 1 rolls 5 to 24, and size 0 always gets 5.
            this.Mass = Rnd.Next(PlanetSizes[minSize], PlanetSizes[(int)this.Size]);

            switch (this.Size)
            {
                case PlanetarySize.XXSmall:
                    this.PlanetaryType = PlanetaryBody.Asteroid;
                    break;
                case PlanetarySize.Large:
                    this.PlanetaryType = PlanetaryBody.Gas;
                    break;
                default:
                    // Body type depends on the base temperature, which must already be set. The
                    // upper bound of Next is exclusive, so below 100 gives values 1 to 2, below
                    // 200 gives 1 to 4, below 350 gives 1 to 5, and anything hotter gives 1 to 3.
                    if (this.Temperature < 100)
                    {
                        this.PlanetaryType = (PlanetaryBody)(Rnd.Next(1, 3));
                    }
                    else if (this.Temperature < 200)
                    {
                        this.PlanetaryType = (PlanetaryBody)(Rnd.Next(1, 5));
                    }
                    else if (this.Temperature < 350)
                    {
                        this.PlanetaryType = (PlanetaryBody)(Rnd.Next(1, 6));
                    }
                    else
                    {
                        this.PlanetaryType = (PlanetaryBody)(Rnd.Next(1, 4));
                    }
                    break;
            }
        }

        /// <summary>
        /// Roll for thickness of atmosphere
        /// </summary>
        private void CalculateAndSetAtmosphere()
        {
            // Count of atmosphere values; the rolls below never reach the highest underlying
            // value.
            int arrayLength = Enum.GetValues(typeof(Atmosphere)).Length;

            switch (this.PlanetaryType)
            {
                case PlanetaryBody.Asteroid:
                case PlanetaryBody.Barren:
                    this.AtmosphereThickness = Atmosphere.Insubstantial;
                    break;
                case PlanetaryBody.Volcanic:
                    // Volcanic bodies may also roll value 0; with five values this is Next(0, 4),
                    // which gives 0 to 3.
                    this.AtmosphereThickness = (Atmosphere)(Rnd.Next(0, arrayLength - 1));
                    break;
                case PlanetaryBody.Toxic:
                case PlanetaryBody.Water:
                case PlanetaryBody.Terran:
                case PlanetaryBody.Terraformed:
                    // These types always roll at least value 1.
                    this.AtmosphereThickness = (Atmosphere)(Rnd.Next(1, arrayLength - 1));
                    break;
                case PlanetaryBody.Gas:
                    this.AtmosphereThickness = Atmosphere.Dense;
                    break;
                default:
                    this.AtmosphereThickness = Atmosphere.Insubstantial;
                    break;
            }
        }

        /// <summary>
        /// Adds a warming boost that is capped by atmosphere thickness and fades with distance from
        /// the star.
        /// </summary>
        private void RecalculateTemperatureBasedOnAtmosphere()
        {
            float maxDistance = 1000000000;
            float capMax = 0;
            switch (this.AtmosphereThickness)
            {
                case Atmosphere.Insubstantial:
                    capMax = 15;
                    break;
                case Atmosphere.Thin:
                    capMax = 50;
                    break;
                case Atmosphere.Normal:
                    capMax = 100;
                    break;
                case Atmosphere.Thick:
                    capMax = 250;
                    break;
                case Atmosphere.Dense:
                    capMax = 500;
                    break;
                default:
                    break;
            }

            double effectDistance = this.OrbitalRadius / maxDistance;

            // The boost falls linearly from capMax at the star to 0 at 1e9 and is clamped at 0
            // beyond that; a capMax of 250 at radius 2e8 adds 200.
            float actualBoost = MathHelper.Clamp(capMax - (float)(capMax * effectDistance), 0, capMax);

            // The boost is truncated toward zero before it is added.
            this.Temperature += (int)(actualBoost);
        }

        /// <summary>
        /// Calculate and set the amount of people living on this planet.
        /// </summary>
        private void CalculateAndSetPopulation()
        {
            //Unclaimed space.
            if (this.Parent.System.Faction == Faction.None)
            {
                // Population keeps its default 0, and no terraforming happens.
                return;
            }

            // Only these four body types can be settled; every other type keeps population 0.
            if (this.PlanetaryType == PlanetaryBody.Barren || this.PlanetaryType == PlanetaryBody.Water || this.PlanetaryType == PlanetaryBody.Terran || this.PlanetaryType == PlanetaryBody.Toxic)
            {
                int maxPopulation = PlanetMaxPopulation[(int)this.Size];
                // Distance clamped to at least 1, as in Moon.
                float minDistanceToHomeSector = this.Parent.System.DistanceToHomeSector < 1 ? 1 : this.Parent.System.DistanceToHomeSector;
                long basepopulation = Convert.ToInt64(Rnd.Next(1, maxPopulation));

                // Earth-like settlement needs a Terran body; the other listed types fall through
                // to the TechLevel-gated check.
                if (this.Temperature > 223 && this.Temperature < 348 && this.PlanetaryType == PlanetaryBody.Terran) //Earth livable
                {
                    long populationtest = Convert.ToInt64((basepopulation * 1000000) / minDistanceToHomeSector);
                    populationtest = populationtest / 100 * 100 + (Rnd.Next(1, 99) * 100); //Make sure it's a nice number
                    this.Population = populationtest;
                }
                else if (this.Temperature > 173 && this.Temperature < 373 && this.Parent.System.TechLevel > 2) //Mars livable
                {
                    // A hundredth of the earth-like rate.
                    long populationtest = Convert.ToInt64((basepopulation * 10000) / minDistanceToHomeSector);
                    populationtest = populationtest / 100 * 100 + (Rnd.Next(1, 99) * 100); //Make sure it's a nice number
                    this.Population = populationtest;
                }

                // A Barren body can reach this only through the branch above, which needs a base
                // roughly 100 times the distance. Base 500 at distance 2 gives 2,500,000 plus 100
                // to 9800, which passes.
                if (this.Population > 1000000 && this.Parent.System.TechLevel > 6 && this.PlanetaryType == PlanetaryBody.Barren)
                {
                    //Scientist have finally discovered a primitive form of terraforming..
                    this.PlanetaryType = PlanetaryBody.Terraformed;
                    // After terraforming, the temperature is rerolled to between 263 and 317.
                    this.Temperature = Rnd.Next(263, 318);
                }
            }
        }

        /// <summary>
        /// Create a random amount of moons around this planet.
        /// </summary>
        private void CalculateAndSetSatellites()
        {
            // The list capacity doubles as the moon count, 0 to 5. Moon divides by this capacity,
            // and when it is 0 the loop never runs.
            Satellites = new List<Moon>(Rnd.Next(0, 6));

            // Adding up to the requested capacity does not grow the list, so Capacity stays at the
            // rolled count while moons are added.
            for (int i = 0; i < Satellites.Capacity; i++)
            {
                // Each moon takes its index from Satellites.Count, so moons are numbered 0, 1, 2
                // in creation order.
                Satellites.Add(Moon.CreateMoon(this));
            }
        }
    }
}
