namespace prironor.ui
{
	/// <summary>
	/// The input events that interactables and buttons raise to their input delegates.
	/// </summary>
	public enum eEventType
	{
		PRESS,
		RELEASE,
		OVER,
		OVEROUT,
		CLICK,
		INPUT,
		TAPDOWN,
		CANCEL,
		TAP,
		LONGPRESS,
		SELECT_END,
	}
}
