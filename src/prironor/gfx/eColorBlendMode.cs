namespace prironor.gfx
{
	/// <summary>
	/// How a colour is laid over another: it takes its place, is added to it, or multiplies it.
	/// </summary>
	public enum eColorBlendMode
	{
		Override,
		Additive,
		Multiply,
	}
}
