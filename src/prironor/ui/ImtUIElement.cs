using UnityEngine;

namespace prironor.ui
{
	/// <summary>
	/// What transitions and panels drive on an element: its colour, its local scale and its local
	/// position.
	/// </summary>
	public interface ImtUIElement
	{
		Color Color { get; set; }
		Vector3 Scale { get; set; }
		Vector3 Position { get; set; }
	}
}
