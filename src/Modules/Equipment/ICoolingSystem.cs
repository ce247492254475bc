/*
 * Declares a cooling system exposing an enabled flag and a cooling capacity.
 */
namespace PewEngine.Modules.Equipment
{
	public interface ICoolingSystem
	{
		bool Enabled { get; }
		int CoolingCapacity { get; }
	}
}
