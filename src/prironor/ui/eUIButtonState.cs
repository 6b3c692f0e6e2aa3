namespace prironor.ui
{
	/// <summary>
	/// A button's state; NONE only before its first state is set.
	/// </summary>
	public enum eUIButtonState
	{
		NONE,
		NORMAL,
		OVER,
		DOWN,
		SELECT,
		DISABLED,
	}

	/// <summary>
	/// A toggle button's side.
	/// </summary>
	public enum eUIToggleState
	{
		OFF,
		ON,
	}
}
