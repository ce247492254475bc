namespace PewEngine.Universe
{
	/// <summary>
	/// The different sizings of a planet.
	/// </summary>
	public enum PlanetarySize
	{
		/// <summary>
		/// A XX-Small sized planet.
		/// </summary>
		XXSmall,

		/// <summary>
		/// A X-Small sized planet.
		/// </summary>
		XSmall,

		/// <summary>
		/// A small sized planet.
		/// </summary>
		Small,

		/// <summary>
		/// A normal sized planet.
		/// </summary>
		Normal,

		/// <summary>
		/// A medium sized planet.
		/// </summary>
		Medium,

		/// <summary>
		/// A large sized planet.
		/// </summary>
		Large
	}
}
