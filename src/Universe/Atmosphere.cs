namespace PewEngine.Universe
{
	/// <summary>
	/// The different atmosphere qualities a <see cref="CelestialBody"/> may have.
	/// </summary>
	public enum Atmosphere
	{
		/// <summary>
		/// No atmosphere whatsoever.
		/// </summary>
		Insubstantial,

		/// <summary>
		/// A thin, comparably low-quality atmosphere.
		/// </summary>
		Thin,

		/// <summary>
		/// A normal atmosphere, resembling the one found on the Earth.
		/// </summary>
		Normal,

		/// <summary>
		/// A thick, comparably high-quality atmosphere.
		/// </summary>
		Thick,

		/// <summary>
		/// An exceptionally dense atmosphere.
		/// </summary>
		Dense
	}
}
