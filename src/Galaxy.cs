using Ralvero.Common;
using Microsoft.Xna.Framework;

namespace PewEngine
{
    /// <summary>
    /// Shared game-wide state; Level holds the pools that weapons, countermeasures and projectiles
    /// draw from.
    /// </summary>
    public static class Galaxy
    {
        public static bool IsInitialized;

        /// <summary>
        /// Size must be the square of the size of the galaxy, e.g. 100x100 = 10 000 sectors.
        /// </summary>
        public static int[] GalaxyMap { get; set; }

        public static string[] NameParts { get; set; }

        public static int SectorWidthPixels { get; set; }

        public static Point[] HomeSectors { get; set; }

        public static Level Level { get; set; }
    }
}
