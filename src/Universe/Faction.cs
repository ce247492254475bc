/*
 * Declares factions; the nine numbered ones hold values 1 through 9.
 */
namespace PewEngine.Universe
{
	public enum Faction
	{
		None,
		Faction1,
		Faction2,
		Faction3,
		Faction4,
		Faction5,
		Faction6,
		Faction7,
		Faction8,
		Faction9,
		Independent
	}
}
