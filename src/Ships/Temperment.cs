namespace PewEngine.Ships
{
	/// <summary>
	/// How an AI-controlled ship regards others.
	/// </summary>
	public enum Temperment
	{
		Neutral
	}
}
