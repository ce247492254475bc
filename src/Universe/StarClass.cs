namespace PewEngine.Universe
{
	/// <summary>
	/// The different classifications a star may have.
	/// </summary>
	public enum StarClass
	{
		/// <summary>
		/// An O Type classified star.
		/// </summary>
		OType,

		/// <summary>
		/// An B Type classified star.
		/// </summary>
		BType,

		/// <summary>
		/// An A Type classified star.
		/// </summary>
		AType,

		/// <summary>
		/// An F Type classified star.
		/// </summary>
		FType,

		/// <summary>
		/// An G Type classified star.
		/// </summary>
		GType,

		/// <summary>
		/// An K Type classified star.
		/// </summary>
		KType,

		/// <summary>
		/// An M Type classified star.
		/// </summary>
		MType
	}
}
