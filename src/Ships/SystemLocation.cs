/*
 * Names a star system by its sector grid coordinates and its index within that sector. Sector and
 * System are computed on each read rather than stored: a new Sector is built from Coordinates, and
 * System asks it for the system at SystemIndex.
 */
using Ralvero.Common;
using Microsoft.Xna.Framework;
using PewEngine.Universe;

namespace PewEngine.Ships
{
    public class SystemLocation
    {
        public Point Coordinates { get; private set; }
        public Sector Sector
        {
            get 
            {
                // Builds a new Sector on every read, so System creates one for the check and
                // another for the lookup.
                return new Sector(Coordinates);
            }
        }
        public int SystemIndex { get; private set; }
        public StarSystem System
        {
            get 
            {
                if (Sector != null)
                {
                    return Sector.GetSystem(SystemIndex);
                }
                return null;
            }
        }

        public SystemLocation(Point sectorCoordinates, int systemIndex)
        {
            this.Coordinates = sectorCoordinates;
            this.SystemIndex = systemIndex;
        }
    }
}
