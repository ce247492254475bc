using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralvero.Common;
using Ralvero.Common.Asset;
using Microsoft.Xna.Framework;
using PewEngine.Universe.Economy;

namespace PewEngine.Universe
{
	/// <summary>
	/// Star System
	/// </summary>
	public class StarSystem : Actor<Sprite>
	{
		public bool Generated { get; set; }
		public int Index { get; set; } //The index in sector
		public int UniqueId { get; set; }

		[Microsoft.Xna.Framework.Content.ContentSerializerIgnore]
		public float DistanceToHomeSector { get; set; } //fastest distance to a homesector

		public Sector ParentSector { get; set; }
		public Star Star { get; set; }

		public Color DrawColor
		{
			// Factions without a colour listed here are drawn white when populated.
			get
			{
				//Populated System
				if (Population > 0)
				{
					switch (Faction)
					{
						case Faction.Faction1:
							return Color.Red;
						case Faction.Faction2:
							return Color.Turquoise;
						case Faction.Faction3:
							return Color.Orange;
						default:
							return Color.White;
					}
				}
				//Uncolonized system
				return Color.DarkOliveGreen;
			}
		}

		///<summary>
		/// A seeded <see cref="Random">random</see> generator, ensuring the same result when the generator is seeded with the same number.
		///</summary>
		public Random Rnd { get; set; }

		/// <summary>
		/// The <see cref="SectorEconomy">economy</see> to expect in this system.
		/// </summary>
		public SectorEconomy EconomyType { get; set; }

		/// <summary>
		/// A list of <see cref="Goods">goods</see> this system is importing in bulk.
		/// </summary>
		public List<Goods> MajorImports
		{
			// Returns null for a system with no economy, like the other trade lists below.
			get { return TradeGoods.GetMajorImports(EconomyType); }
		}

		/// <summary>
		/// A list of <see cref="Goods">goods</see> this system is importing in small amounts.
		/// </summary>
		public List<Goods> MinorImports
		{
			get { return TradeGoods.GetMinorImports(EconomyType); }
		}

		/// <summary>
		/// A list of <see cref="Goods">goods</see> this system is exporting in bulk.
		/// </summary>
		public List<Goods> MajorExports
		{
			get { return TradeGoods.GetMajorExports(EconomyType); }
		}

		/// <summary>
		/// A list of <see cref="Goods">goods</see> this system is exporting in small amounts.
		/// </summary>
		public List<Goods> MinorExports
		{
			get { return TradeGoods.GetMinorExports(EconomyType); }
		}

		/// <summary>
		/// A list of <see cref="Goods">goods</see> this system would like to import, that are also illegal here.
		/// </summary>
		public List<Goods> IllegalGoods { get; set; }

		/// <summary>
		/// The tech level of this system. Limits production and range of product.
		/// </summary>
		public int TechLevel { get; set; }

		/// <summary>
		/// Any <see cref="Faction">faction controlling</see> this system. 
		/// </summary>
		public Faction Faction { get; set; }

		/// <summary>
		/// The sum of <see cref="Planet.Population">planetary populations</see> in this system. 
		/// </summary>
		public long Population
		{
			get
			{
				long totalPopulation = 0;
				// Counts planet populations plus those of each planet's moons; requires Star to be
				// set first.
				foreach (var planet in Star.Satellites)
				{
					totalPopulation += planet.Population;
					totalPopulation += planet.Satellites.Sum(moon => moon.Population);
				}
				return totalPopulation;
			}
		}
		
		public static readonly double GravityConstant = 0.0012;

		internal void GenerateAndSetFaction()
		{
			if (Galaxy.IsInitialized == false)
			{
				throw new Exception("The galaxy has not been initialized yet!");
			}

			var faction = Faction.None;
			// Starting at the maximum lets the first home sector always win the comparison.
			DistanceToHomeSector = float.MaxValue; //the random will aggregate in lowe distances, so we need to fill with the max possible value
			int id = 1;
			foreach (var homeSector in Galaxy.HomeSectors)
			{
				var thisd = Vector2.DistanceSquared(new Vector2(homeSector.X, homeSector.Y), new Vector2(ParentSector.Coordinates.X, ParentSector.Coordinates.Y));
				if (DistanceToHomeSector > thisd)
				{
					// Factions are numbered by home-sector order starting at Faction1, so the list
					// must hold no more than nine entries to stay inside the named factions.
					faction = (Faction) id;
					DistanceToHomeSector = thisd;
				}
				id++; //increment id count
			}
			
			//gen faction
			if (DistanceToHomeSector > 100)
			{
				Faction = Faction.None;
				return;
			}
			
			if (DistanceToHomeSector > 30)
			{
				Faction = Faction.Independent;
				return;
			}

			Faction = faction;
		}
		
		internal void GenerateAndSetTechLevel()
		{
			// Distances under 1, including a system inside a home sector, are raised to 1 to avoid
			// dividing by zero or blowing up the range.
			var dist = DistanceToHomeSector < 1 ? 1 : DistanceToHomeSector;

			var lowest = (int) (8 / dist);
			var highest = (int) (75 / dist);
			highest = highest > 10 ? 10 : highest;

			// Next excludes its upper bound, so tech ranges from 8/dist to 9 at most; far away
			// both bounds reach 0 and the level is 0.
			TechLevel = Rnd.Next(lowest, highest);
		}

		internal void GenerateAndSetLocation()
		{
			if (Galaxy.IsInitialized == false)
			{
				throw new Exception("The galaxy has not been initialized yet!");
			}
			
			int sectorX = ParentSector.Coordinates.X * Galaxy.SectorWidthPixels;
			int sectorY = ParentSector.Coordinates.Y * Galaxy.SectorWidthPixels;
			// The nested draws keep the position repeatable from the system's seed; the exact
			// values are only mixed further below.
			int xPos = Rnd.Next(Rnd.Next(232, 56000), Galaxy.SectorWidthPixels * 10000);
			int yPos = Rnd.Next(Rnd.Next(430, 56000), Galaxy.SectorWidthPixels * 10000);
			
			//Make it look all random
			yPos = yPos + (xPos << 14);
			// The shifts can overflow and go negative, which Math.Abs below folds back into range.
			xPos = xPos + (yPos << 14);

			//Mirror the position upon ourselves, so we stay within the sector.
			sectorX += Math.Abs(yPos % Galaxy.SectorWidthPixels);
			// The remainder keeps each offset within 0 to SectorWidthPixels - 1, so the system
			// lies inside its own sector's pixel area.
			sectorY += Math.Abs(xPos % Galaxy.SectorWidthPixels);

			Position = new Vector2(sectorX, sectorY);
		}

		internal void GenerateAndSetEconomy()
		{
			//We'll only generate economy if it's a populated system
			if (Population > 0)
			{
				if (TechLevel > 8)
				{ //9 or 10, we only allow manufacturing
					EconomyType = SectorEconomy.Manufacturing;
					return;
				}

				if (TechLevel > 5)
				{ //6, 7 or 8, we allow any economy
					// Next(1, 6) picks among Agriculture through Tourism, excluding None.
					EconomyType = (SectorEconomy)Rnd.Next(1, 6);
					return;
				}

				if (TechLevel > 2)
				{ //3, 4 or 5, we allow mining, research or tourism
					// Next(3, 6) picks Mining, Research or Tourism.
					EconomyType = (SectorEconomy)Rnd.Next(3, 6);
					return;
				}

				//2 or lower, we only allow research.
				EconomyType = SectorEconomy.Research;
				return;
			}
			//Not populated? You don't sir, have an economy! :D
			EconomyType = SectorEconomy.None;
		}

		internal void GenerateAndSetPopulatedSystemName()
		{
			if (Galaxy.IsInitialized == false)
			{
				throw new Exception("The galaxy has not been initialized yet!");
			}
			// A fresh generator seeded from the id keeps the name independent of how many draws
			// earlier steps used.
			var rnd = new Random(UniqueId);
			int count = Galaxy.NameParts.Length;
			string systemName = Galaxy.NameParts[rnd.Next(0, count)] + Galaxy.NameParts[rnd.Next(0, count)] + Galaxy.NameParts[rnd.Next(0, count)];
			
			//Sanity check, in case the magic above didn't work.
			if (string.IsNullOrEmpty(systemName))
			{
				Star.Name = string.Empty;
				return;
			}
			// Only the first letter is capitalised; the rest stays as the name parts give it.
			Star.Name = char.ToUpper(systemName[0]) + systemName.Substring(1);
		}

		internal void GenerateAndSetScientificSystemName()
		{
			int id = UniqueId;
			int i = 0;
			
			#region Generate a named string (AAAA-0000)
			// Four base-26 letters from the low part of the id, least significant first, then the
			// remaining quotient padded to four digits; a large id gives more than four digits.
			var sb = new StringBuilder("AAAA-", 9);
			sb[i] = (char)(65 + (id % 26));				//Chars 0-3
			i++;
			id /= 26;

			sb[i] = (char)(65 + (id % 26));
			i++;
			id /= 26;

			sb[i] = (char)(65 + (id % 26));
			i++;
			id /= 26;

			sb[i] = (char)(65 + (id % 26));
			i++;
			id /= 26;

			sb.Append(id.ToString("0000"));				//Chars 5-8
			#endregion
			
			Star.Name = sb.ToString();
		}
	}
}
