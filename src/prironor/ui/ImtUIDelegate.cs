namespace prironor.ui
{
	/// <summary>
	/// A call that an input delegate makes for an event.
	/// </summary>
	public interface ImtUIDelegate
	{
	}
}
