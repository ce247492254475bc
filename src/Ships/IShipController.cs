/*
 * Declares an updatable controller holding a parent ship and a float Monies value.
 */
using Ralvero.Common;
namespace PewEngine.Ships
{
	public interface IShipController : IContextUpdatable
	{
		Ship Parent { get; set; }
		float Monies { get; set; }
	}
}
