using UnityEngine;

namespace prironor.ui
{
	/// <summary>
	/// What the event system asks of an element it hands touches to: where its plane and local
	/// space lie, whether a local position is inside it, and the three kinds of touch.
	/// </summary>
	public interface ImtUIInteractable
	{
		Transform Transform { get; }
		Plane Plane { get; }
		bool Active { get; }
		bool HitTest(Vector2 vecRelPos);
		void OnTouchDown(UITouch touch, Vector3 vecPosRel);
		void OnTouchHold(UITouch touch, Vector3 vecPosRel);
		void OnTouchHover(UITouch touch, Vector3 vecPosRel);
	}

	/// <summary>
	/// An interactable at rest, under a hovering pointer, or pressed.
	/// </summary>
	public enum eUIInteractableState
	{
		NORMAL,
		OVER,
		DOWN,
	}
}
