using System;
using System.Collections.Generic;
using System.Linq;
using Ralvero.Common;
using Microsoft.Xna.Framework;

namespace PewEngine.Universe
{
	/// <summary>
	/// A game sector
	/// </summary>
	public class Sector : CommonObject, IEquatable<Sector>
	{
		/// <summary>
		/// The x/y coordinates of the sector
		/// </summary>
		public Point Coordinates { get; set; }

		/// <summary>
		/// Creates a new sector with the given coordinates
		/// </summary>
		/// <param name="x">The x coordinate</param>
		/// <param name="y">The y coordinate</param>
		public Sector(int x, int y)
			: this(new Point(x, y))
		{
		}

		/// <summary>
		/// Creates a new sector with the given coordinates
		/// </summary>
		/// <param name="coordinates">The coordinates</param>
		public Sector(Point coordinates)
		{
			Name = coordinates.ToString();
			Coordinates = coordinates;
		}
		
		/// <summary>
		/// Determines whether this instance and another specified sector have the same value.
		/// </summary>
		/// <param name="other">The sector to compare to this instance.</param>
		/// <returns>True if the value of the other parameter is the same as the value of this instance; 
		/// otherwise, False.</returns>
		public bool Equals(Sector other)
		{
			if (Name == other.Name &&
				Coordinates.X == other.Coordinates.X &&
				Coordinates.Y == other.Coordinates.Y)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			var nameHash = Name == null ? 0 : Name.GetHashCode();
			var coordinatesHash = Coordinates.GetHashCode();

			return nameHash ^ coordinatesHash;
		}
		
		/// <summary>
		/// Determines the number of planetary systems in the game sector based on the sector's x and y coordinates.
		/// </summary>
		/// <returns>The number of planetary systems in the game sector.</returns>
		public int StarCount()
		{
			try
			{
				//extract coordinates
				int x = Coordinates.X;
				int y = Coordinates.Y;
				
				const int pieceWidth = 256;
				const int smallSectorSize = 32;
				
				// The density map is read as a grid 256 cells wide, each cell covering 32x32
				// sector coordinates, so the galaxy spans 8192 sectors per axis.
				int[] map = Galaxy.GalaxyMap;

				//if we're outside gaxaly, return 0 stars
				if (x < 0 || y < 0 ||
					x >= (pieceWidth * smallSectorSize) ||
					y >= (pieceWidth * smallSectorSize))
				{
					// Negative coordinates, and those at or past 8192 on either axis, hold no stars.
					return 0;
				}
				
				//load the relevant parts of the galaxy density map
				int lphit = x / smallSectorSize;
				int uphit = y / smallSectorSize;
				// Example: sector (100, 70) gives cell (3, 2), so index = 3 + 2 * 256 = 515.
				int index = (lphit) + ((uphit) * pieceWidth);

				//a bracn guard in case something slips through our prior checks. 
				if (index < 0) index = 0;
				if (index > map.Length)	index = map.Length - 1;

				// The four neighbouring cells are read at index, index + 1 and one row up; a cell
				// on the last row or column reads past the map, and the catch below turns that
				// into zero stars.
				var LL = map[index];//			Lower left
				var UL = map[index + pieceWidth];//UL			Upper left
				var LR = map[index + 1];//LR				Lower right
				var UR = map[index + 1 + pieceWidth];//UR	Upper right

				int dx = x % smallSectorSize;// 'left' position in small piece
				int dy = y % smallSectorSize;// 'up' position in small piece

				int total = 0;

				// Builds a weighted sum of the four corner densities, taking more of the
				// lower-left value the nearer the sector sits to the cell's lower-left corner.
				for (int ix = 0; ix < smallSectorSize; ix++)
				{
					//figure out which member of the dataset we're drawing from
					if (ix <= smallSectorSize - dx &&
							ix <= smallSectorSize - dy)
					{
						total += LL;
					}
					else if (ix > smallSectorSize - dx &&
							ix <= smallSectorSize - dy)
					{
						total += LR;
					}
					else if (ix <= smallSectorSize - dx &&
							ix > smallSectorSize - dy)
					{
						total += UL;
					}
					else
					{
						total += UR;
					}
				}
				// Averaging over the 32 samples brings the total back to the scale of a single map
				// value.
				total /= smallSectorSize;
				
				// The spawn range is 3 to 5 times the averaged density, e.g. a density of 64 gives
				// Next(192, 320).
				int spawnMax = ((total * 4 + total));
				int spawnMin = ((total * 4 - total));
				
				// Some random number
				int seed = x + (y << 16);
				// Seeding from the coordinates makes the star count repeatable for the same
				// sector; y shifted by 16 keeps x and y from overlapping for x below 65536.
				Random randy = new Random(seed);
				int starCount = randy.Next(spawnMin, spawnMax);
				
				// Integer division by 32 scales the drawn value to the final count, so sparse
				// regions round down to zero systems.
				return starCount / 32;
			}
			catch (Exception)
			{
				// Any failure, including a read past the density map, is reported as an empty
				// sector.
				return 0;
			}
		}

		/// <summary>
		/// Generates a List with all <see cref="StarSystem">systems</see> in the sector. MIGHT BE SLOW!!!
		/// </summary>
		/// <returns>A List with all <see cref="StarSystem">systems</see> in the sector.</returns>
		public List<StarSystem> GetAllSystems()
		{
			// The count is computed again on every call, so each call regenerates every system
			// from scratch.
			int starCount = StarCount();
			var list = new List<StarSystem>();
			for (int i = 0; i < starCount; i++)
			{
				list.Add(GenerateSystem(i));
			}
			return list;
		}

		/// <summary>
		/// Returns a specific <see cref="StarSystem"/> based upon it's index within this sector.
		/// </summary>
		/// <param name="index">The index of the system in the sector.</param>
		/// <returns>The <see cref="StarSystem"/>.</returns>
		public StarSystem GetSystem(int index)
		{
			int starCount = StarCount();
			// Valid indices are 0 to starCount - 1.
			if (index < 0 || index >= starCount)
			{
				throw new IndexOutOfRangeException("There's no star system with that index in this sector!");
			}
			
			return GenerateSystem(index);
		}

		private StarSystem GenerateSystem(int systemNumber)
		{
			var system = new StarSystem();

			system.Index = systemNumber;
			// System number, x and y are packed at bits 26, 13 and 0; coordinates wider than 13
			// bits overlap, so distinct systems can share an id and therefore a seed.
			system.UniqueId = (systemNumber << 26) + (Coordinates.X << 13) + (Coordinates.Y);
			// Every generated property draws from this seed, so the same sector and index always
			// rebuild the same system as long as the call order below stays fixed.
			system.Rnd = new Random(system.UniqueId);
			system.Generated = true;
			system.ParentSector = this;
			system.Enabled = true;
			system.Visible = false; //set this to false so that it doesn't draw
			
			// Tech level reads the home-sector distance that the faction step sets, and the star
			// must exist before location and economy, since population is summed from its planets.
			system.GenerateAndSetFaction(); // MUST be called prior generating tech level
			system.GenerateAndSetTechLevel();
			system.Star = Star.CreateStar(system);
			system.GenerateAndSetLocation();
			system.GenerateAndSetEconomy();
			
			//populated
			if (system.Population > 0)
			{
				system.GenerateAndSetPopulatedSystemName();
			}
			//abandoned
			else
			{
				system.GenerateAndSetScientificSystemName();
				// Uninhabited systems are forced to no economy and no faction, overriding what the
				// earlier steps assigned.
				system.EconomyType = Economy.SectorEconomy.None;
				system.Faction = Faction.None;
			}
			
			return system;
		}
	}
}
