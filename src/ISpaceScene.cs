using System.Collections.Generic;
using Ralvero.Common;
using Ralvero.Common.Asset;
using PewEngine.Ships;
using PewEngine.Universe;
using Ralvero.Common.Camera;

namespace PewEngine
{
	///<summary>
	///The generic space scene interface
	///</summary>
	public interface ISpaceScene : IContextUpdatable, IContextDrawable
	{
		ParallaxLayer PlanetLayer { get; set; }
		List<Planet> Planets { get; }
		Star Star { get; }

		/// <summary>
		/// Reinitializes the scene for another system.
		/// </summary>
		/// <param name="system">The new system.</param>
		void ReloadInitialize(SystemLocation system);
	}
}
