using UnityEngine;

namespace prironor.ui
{
	/// <summary>
	/// Interactable moved by dragging: while it is pressed, the point first touched stays under the
	/// touch on the element's own plane.
	/// </summary>
	public class CmtUIDraggable : CmtUIInteractable
	{
		protected override void OnUpdate(UITouch touch)
		{
			CmtUIEventSystem.UIHit hit = m_eventSystem.RayTest(touch.position, this);
			if (hit.element != null)
			{
				m_transform.position += m_transform.TransformPoint(hit.vecPosRel) - m_transform.TransformPoint(m_vecInputStartPos);
			}
		}
	}
}
