/*
 * Declares combinable slot flags; each is a power of two, so Engine | Weapon is 9.
 */
using System;
namespace PewEngine.Modules
{
	[Flags]
	public enum Slot
	{
		None = 0,
		Engine = 1,
		Equipment = 2,
		Shield = 4,
		Weapon = 8
	}
}
