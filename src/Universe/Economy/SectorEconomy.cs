namespace PewEngine.Universe.Economy
{
	/// <summary>
	/// Economical types a sectordweller (planet) can produce.
	/// </summary>
	public enum SectorEconomy
	{
		/// <summary>
		/// Numeric order matters: tech-based economy picks use ranges over these values.
		/// </summary>
		None,
		Agriculture,
		Manufacturing,
		Mining,
		Research,
		Tourism
	}
}
