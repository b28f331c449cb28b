namespace ComponentOwl.BetterSplitButton.Resources
{
	using System.Resources;

	/// <summary>
	/// The strings of Resources.resx.
	/// </summary>
	internal static class Resources
	{
		private static readonly ResourceManager mResourceManager = new ResourceManager("ComponentOwl.BetterSplitButton.Resources.Resources", typeof(Resources).Assembly);

		/// <summary>
		/// The message for a state outside the enum; {0} is the state.
		/// </summary>
		internal static string Exception_State => mResourceManager.GetString("Exception_State");

		/// <summary>
		/// The message for an ImageIndex below -1.
		/// </summary>
		internal static string Exception_ImageIndex_Overflow => mResourceManager.GetString("Exception_ImageIndex_Overflow");
	}
}
