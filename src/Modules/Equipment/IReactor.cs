/*
 * Declares a reactor interface that has no members of its own.
 */
namespace PewEngine.Modules.Equipment
{
	public interface IReactor
	{
	}
}
