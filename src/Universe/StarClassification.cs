/*
 * Holds per-spectral-class ranges of mass, radius and surface temperature, and picks a random
 * class by weighted rarity. GetRandomType draws a class from the caller's seeded Random.
 * GetStarTypeClassification then looks up that class's ranges in a lazily built shared list, which
 * Star uses to roll mass, radius and temperature.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PewEngine.Universe
{
	///<summary>
	/// Starclassification https://en.wikipedia.org/wiki/Stellar_classification
	///</summary>
	public struct StarClassification
	{
		/// <summary>
		/// The spectral class for the star
		/// </summary>
		public StarClass Type { get; set; }

		/// <summary>
		/// The mass in kilograms
		/// </summary>
		public double MassMin { get;set; }

		/// <summary>
		/// The mass in kilograms
		/// </summary>
		public double MassMax { get; set; }

		/// <summary>
		/// The surface temperature in Kelvins
		/// </summary>
		public int TempMin { get; set; }

		/// <summary>
		/// The surface temperature in Kelvins
		/// </summary>
		public int TempMax { get; set; }

		/// <summary>
		/// The radius in meters
		/// </summary>
		public double RadiusMin { get; set; }
		/// <summary>
		/// The radius in meters
		/// </summary>
		public double RadiusMax { get; set; }

		/// <summary>
		/// Relative weights in StarClass order, O through M; they sum to 98981, so O is drawn once
		/// in 98981 draws and M about 76% of the time.
		/// </summary>
		private static readonly int[] rarity = new[]
			{
				1,
				125,
				625,
				3030,
				7700,
				12500,
				75000 
			};

		/// <summary>
		/// Walks the running total of weights and returns the first class whose cumulative bound
		/// exceeds the draw; this relies on enum values 0 to 6 matching the array order.
		/// </summary>
		internal static StarClass GetRandomType(Random rnd)
		{
			var randomRarity = rnd.Next(0, rarity.Sum());
			var index = 0;
			for (int i = 0; i < rarity.Length; i++)
			{
				index += rarity[i];
				// Example: a draw of 500 is not below 1 or 126 but is below 751, so index 2,
				// AType, is returned.
				if (randomRarity < index)
					return (StarClass) i;
			}
			// The last cumulative bound equals the sum and the draw is always below it, so the
			// loop returns first.
			throw new Exception("Couldn't pick star classification. Shouldn't ever happen.");
		}

		private static List<StarClassification> classifications;

		public static List<StarClassification> ClassificationParameters
		{
			get
			{
				// Built on first access and then reused; the returned list is the shared instance,
				// so changes to it affect every later lookup.
				if (classifications == null)
				{
					classifications = new List<StarClassification>();
					classifications.Add(
						new StarClassification
							{
								Type = StarClass.OType,
								MassMin = 3.58038e+31,
								MassMax = 2.98365e+32,
								TempMin = 30001,
								TempMax = 52000,
								RadiusMin = 4.6e+06,
								RadiusMax = 2.09e+07
							});

					classifications.Add(
						new StarClassification
							{
								Type = StarClass.BType,
								MassMin = 3.9782e+30,
								MassMax = 3.18256e+31,
								TempMin = 10001,
								TempMax = 30000,
								RadiusMin = 1.25e+06,
								RadiusMax = 4.6e+06
							});

					classifications.Add(
						new StarClassification
							{
								Type = StarClass.AType,
								MassMin = 2.7847e+30,
								MassMax = 4.1771e+30,
								TempMin = 7601,
								TempMax = 10000,
								RadiusMin = 975000d,
								RadiusMax = 1.25e+06
							});

					classifications.Add(
						new StarClassification
							{
								Type = StarClass.FType,
								MassMin = 1.9891e+30,
								MassMax = 2.7847e+30,
								TempMin = 6001,
								TempMax = 7600,
								RadiusMin = 801000d,
								RadiusMax = 975000d
							});

					classifications.Add(
						new StarClassification
							{
								Type = StarClass.GType,
								MassMin = 1.5912e+30,
								MassMax = 2.3859e+30,
								TempMin = 5201,
								TempMax = 6000,
								RadiusMin = 668000d,
								RadiusMax = 801000d
							});

					classifications.Add(
						new StarClassification
							{
								Type = StarClass.KType,
								MassMin = 1.1934e+30,
								MassMax = 1.7901e+30,
								TempMin = 3501,
								TempMax = 5200,
								RadiusMin = 348000d,
								RadiusMax = 668000d
							});

					classifications.Add(
						new StarClassification
							{
								Type = StarClass.MType,
								MassMin = 5.9673e+29,
								MassMax = 1.59128e+30,
								TempMin = 2500,
								TempMax = 3500,
								RadiusMin = 348000d,
								RadiusMax = 487000d
							});
				}
				return classifications;
			}
		}
		
		public static StarClassification GetStarTypeClassification(StarClass type)
		{
			// List.Find returns a default struct with zero ranges when nothing matches; each of
			// the seven classes has one entry here.
			return ClassificationParameters.Find(t => t.Type == type);
		}
	}
}
