using UnityEngine;

namespace prironor.ui
{
	/// <summary>
	/// Where a touch stands in its life, in the engine's order: it begins, moves or rests, then ends
	/// or is cancelled.
	/// </summary>
	public enum eTouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	/// <summary>
	/// One finger (or the mouse) as the event system hands it to elements. The same object follows a
	/// finger from frame to frame, so an element that keeps it sees it move and end.
	/// </summary>
	public class UITouch
	{
		public int			fingerId;
		public Vector2		position;
		public eTouchPhase	phase;
	}
}
