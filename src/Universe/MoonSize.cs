namespace PewEngine.Universe
{
	/// <summary>
	/// The different sizings of a moon.
	/// </summary>
	public enum MoonSize
	{
		/// <summary>
		/// A small sized moon.
		/// </summary>
		Small,

		/// <summary>
		/// A medium sized moon.
		/// </summary>
		Medium,

		/// <summary>
		/// A large sized moon.
		/// </summary>
		Large
	}
}
