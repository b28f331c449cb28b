/// <summary>
/// Simplified states for an easier control
/// </summary>
public enum BlockStage
{
	/// <summary>
	/// Not hovered or down
	/// </summary>
	Initial,
	/// <summary>
	/// Left part is hovered
	/// </summary>
	Header,
	/// <summary>
	/// Left part is pressed
	/// </summary>
	Data,
	/// <summary>
	/// Right split part is hovered
	/// </summary>
	Tables,
	/// <summary>
	/// Right split part is pressed or its menu is shown
	/// </summary>
	Copy,
	/// <summary>
	/// Disabled state
	/// </summary>
	Done
}
