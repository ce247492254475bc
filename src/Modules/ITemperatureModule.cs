/*
 * Declares an updatable module that holds a readable and writable heat signature.
 */
using Ralvero.Common;
namespace PewEngine.Modules
{
	public interface ITemperatureModule : IContextUpdatable
	{
		HeatSignature Heat { get; set; }
	}
}
