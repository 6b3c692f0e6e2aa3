namespace prironor.ui
{
	/// <summary>
	/// What a transition drives: a colour, a scale or a position tweened on an element, an Animator
	/// trigger, an AE animation, or a sprite swapped at the end.
	/// </summary>
	public enum eUITransitionType
	{
		COLOR,
		SCALE,
		POSITION,
		ANIMATION,
		AE_ANIMATION,
		SPRITE,
	}

	/// <summary>
	/// The easing of a tween: progress p becomes p, p², √p, p³ or ∛p.
	/// </summary>
	public enum eUITransitionFunction
	{
		LINEAR,
		SQUARE,
		INVERSE_SQUARE,
		CUBIC,
		INVERSE_CUBE,
	}

	/// <summary>
	/// Something that shows and hides through UI transitions.
	/// </summary>
	public interface ImtUITransitionable
	{
	}
}
