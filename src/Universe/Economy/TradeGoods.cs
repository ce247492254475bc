using System.Collections.Generic;
using System.Linq;

namespace PewEngine.Universe.Economy
{
	public static class TradeGoods
	{
		/// <summary>
		/// Must be filled by InitializeTradeGoods before any lookup, or the lookups throw on null.
		/// </summary>
		static List<Goods> goods;

		/// <summary>
		/// Returns a generated list with goods this basic <see cref="SectorEconomy"/> may export in bulk.
		/// </summary>
		/// <param name="sectorEconomy">The <see cref="SectorEconomy"/> this sector needs to export in bulk.</param>
		/// <returns>A new list with goods that is exported in bulk from the given economy.</returns>
		public static List<Goods> GetMajorExports(SectorEconomy sectorEconomy)
		{
			// No economy yields null rather than an empty list, so callers must check.
			if (sectorEconomy == SectorEconomy.None)
			{
				return null;
			}

			return goods.FindAll((goods) => ContainsEnum(goods.MajorExport, sectorEconomy));
		}

		/// <summary>
		/// Returns a generated list with goods this basic <see cref="SectorEconomy"/> may export.
		/// </summary>
		/// <param name="sectorEconomy">The <see cref="SectorEconomy"/> this sector needs to export.</param>
		/// <returns>A new list with goods that is exported from the given economy.</returns>
		public static List<Goods> GetMinorExports(SectorEconomy sectorEconomy)
		{
			if (sectorEconomy == SectorEconomy.None)
			{
				return null;
			}

			return goods.FindAll((goods) => ContainsEnum(goods.MinorExport, sectorEconomy));
		}

		/// <summary>
		/// Returns a generated list with goods this basic <see cref="SectorEconomy"/> need to import in bulk.
		/// </summary>
		/// <param name="sectorEconomy">The <see cref="SectorEconomy"/> this sector needs to import in bulk.</param>
		/// <returns>A new list with goods that needs to be imported in bulk for the given economy.</returns>
		public static List<Goods> GetMajorImports(SectorEconomy sectorEconomy)
		{
			if (sectorEconomy == SectorEconomy.None)
			{
				return null;
			}

			return goods.FindAll((goods) => ContainsEnum(goods.MajorImport, sectorEconomy));
		}

		/// <summary>
		/// Returns a generated list with goods this basic <see cref="SectorEconomy"/> need to import.
		/// </summary>
		/// <param name="sectorEconomy">The <see cref="SectorEconomy"/> this sector needs to import.</param>
		/// <returns>A new list with goods that needs to be imported for the given economy.</returns>
		public static List<Goods> GetMinorImports(SectorEconomy sectorEconomy)
		{
			if (sectorEconomy == SectorEconomy.None)
			{
				return null;
			}

			return goods.FindAll((goods) => ContainsEnum(goods.MinorImport, sectorEconomy));
		}

		public static void InitializeTradeGoods(List<Goods> tradeGoods)
		{
			// Copies the list so later changes to the caller's list do not affect the catalogue.
			goods = new List<Goods>(tradeGoods);
		}

		static bool ContainsEnum(SectorEconomy[] searchArray, SectorEconomy match)
		{
			// Each goods entry must have all four economy arrays set, since a null array throws
			// here.
			foreach (var element in searchArray)
			{
				if (element == match)
					return true;
			}
			return false;
		}
		
		public static Goods GetGoodsByName(string name)
		{
			// Returns null when no goods has that name; the first match wins on duplicates.
			return goods.Find((goods) => goods.Name == name);
		}
		
		public static List<Goods> GetAllGoods()
		{
			// A copy, so callers can change the returned list without altering the catalogue.
			return new List<Goods>(goods);
		}
	}
}
