/*
 * Declares the two weapon trigger values, primary and secondary.
 */
namespace PewEngine.Modules.Weapons
{
	public enum WeaponTrigger
	{
		Primary,
		Secondary
	}
}
