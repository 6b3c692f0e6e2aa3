namespace prironor.ui
{
	/// <summary>
	/// Where a line of text or digits sits in its room.
	/// </summary>
	public enum eTextAlign
	{
		LEFT,
		CENTER,
		RIGHT,
	}
}
