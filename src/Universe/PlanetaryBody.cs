namespace PewEngine.Universe
{
	/// <summary>
	/// The type of which body a <see cref="CelestialBody"/> is.
	/// </summary>
	public enum PlanetaryBody
	{
		/// <summary>
		/// An asteroid, meteoroid or similar.
		/// </summary>
		Asteroid,

		/// <summary>
		/// A barren rock, or similar.
		/// </summary>
		Barren,

		/// <summary>
		/// A volcanic world, or similar.
		/// </summary>
		Volcanic,

		/// <summary>
		/// A toxic planet.
		/// </summary>
		Toxic,

		/// <summary>
		/// A water world.
		/// </summary>
		Water,

		/// <summary>
		/// An earth-like planet.
		/// </summary>
		Terran,

		/// <summary>
		/// A terraformed planet.
		/// </summary>
		Terraformed,

		/// <summary>
		/// A gas giant.
		/// </summary>
		Gas
	}
}
