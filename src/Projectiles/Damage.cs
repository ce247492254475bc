/*
 * Declares whether damage hits shields, hull, or both.
 */
namespace PewEngine.Projectiles
{
	public enum Damage
	{
		Shields,
		Hull,
		ShieldsAndHull
	}
}
