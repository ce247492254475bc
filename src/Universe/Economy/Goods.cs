/*
 * Holds a tradable good's price band and the sector economies importing or exporting it in major
 * or minor amounts; TradeGoods filters on these arrays.
 */
using System;
using Ralvero.Common;

namespace PewEngine.Universe.Economy
{
	public class Goods : CommonObject
	{
		public float PriceAverage { get; set; }
		public float PriceHigh { get; set; }
		public float PriceLow { get; set; }

		public SectorEconomy[] MajorExport { get; set; }
		public SectorEconomy[] MinorExport { get; set; }
		public SectorEconomy[] MajorImport { get; set; }
		public SectorEconomy[] MinorImport { get; set; }

		public Goods()
		{
			
		}

		/// <summary>
		/// Requires low &lt; average &lt; high strictly: low 5, average 10, high 10 throws since
		/// high is not above average. Imports come before exports in the parameters.
		/// </summary>
		public Goods(string name, float average, float low, float high, SectorEconomy[] majorImports, SectorEconomy[] minorImports, SectorEconomy[] majorExports, SectorEconomy[] minorExports)
		{
			if (low >= average) {
				throw new ArgumentException("Error creating goods " + name + "! PriceLow can not be more than PriceAverage!");
			} else if (high <= average) {
				throw new ArgumentException("Error creating goods " + name + "! PriceHigh can not be less than PriceAverage!");
			}
			
			Name = name;
			PriceAverage = average;
			PriceLow = low;
			PriceHigh = high;
			MajorImport = majorImports;
			MinorImport = minorImports;
			MajorExport = majorExports;
			MinorExport = minorExports;
		}
	}
}
