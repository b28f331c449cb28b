internal class Module
{
	#region Public static methods

	/// <summary>
	/// Returns the given value unchanged.
	/// </summary>
	/// <param name="value">The value to return.</param>
	/// <returns>The <paramref name="value"/>.</returns>
	public static int Identity(int value)
	{
		// Returns its argument unchanged; no conversion or range check applied.
		return value;
	}

	#endregion
}
