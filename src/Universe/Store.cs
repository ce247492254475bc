using System.Collections.Generic;
using System.Linq;
using Ralvero.Common;

using PewEngine.Modules.Weapons;
using PewEngine.Modules.Equipment;
using PewEngine.Modules.Engines;
using PewEngine.Ships;

namespace PewEngine.Universe
{
	public class Store : CommonObject
	{
		/// <summary>
		/// A list of weaponry for this store
		/// </summary>
		public List<Weapon> Weapons { get; set; }
		/// <summary>
		/// A list of equipment for this store
		/// </summary>
		public List<PewEngine.Modules.Equipment.Equipment> Equipments { get; set; }
		/// <summary>
		/// A list of shields for this store
		/// </summary>
		public List<Shield> Shields { get; set; }
		/// <summary>
		/// A list of engines for this store
		/// </summary>
		public List<Engine> Engines { get; set; }

		/// <summary>
		/// Remove the given weapon from the store's inventory.
		/// </summary>
		/// <param name="weapon">The <see cref="Weapon"/> to remove.</param>
		/// <returns>The removed weapon.</returns>
		public Weapon BuyWeapon(Weapon weapon)
		{
			// Returns the weapon even if it was not in the inventory.
			Weapons.Remove(weapon);
			return weapon;
		}

		/// <summary>
		/// Adds a weapon to the store's inventory.
		/// </summary>
		/// <param name="weapon">The <see cref="Weapon"/> to add.</param>
		public void SellWeapon(Weapon weapon)
		{ //we need to unbind the parent mount first
			// The weapon must be detached from its ship mount before the store holds it.
			if (weapon.ParentMount != null)
				weapon.ParentMount.UninstallModule();
			Weapons.Add(weapon);
		}
	}
}
