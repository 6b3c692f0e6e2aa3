using UnityEngine;
using System.Collections.Generic;

namespace prironor.ui
{
	/// <summary>
	/// Each frame turns the engine's touches, or the mouse while no finger is down, into UITouches
	/// and hands each to the registered element under it: OnTouchDown as it begins, OnTouchHold while
	/// it moves or rests, OnTouchHover for a mouse with no button down. Elements read a touch's end
	/// from its phase. Positions are given in the element's local space, where its hit box lies.
	/// </summary>
	public class CmtUIEventSystem : MonoBehaviour
	{
		public struct UIHit
		{
			public ImtUIInteractable	element;
			public Vector3				vecPosRel;
		}

		[SerializeField]
		protected Camera						m_camera;

		protected List<ImtUIInteractable>		m_elements		= new List<ImtUIInteractable>();
		protected UITouch[]						m_touches		= new UITouch[5];
		protected UITouch						m_mouse			= new UITouch();

		protected static CmtUIEventSystem		s_instance;

		/// <summary>
		/// The last one woken; found in the scene, or made, when there is none.
		/// </summary>
		public static CmtUIEventSystem Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<CmtUIEventSystem>();
				}
				if (s_instance == null)
				{
					new GameObject("CmtUIEventSystem").AddComponent<CmtUIEventSystem>();
				}
				return s_instance;
			}
		}

		public void Awake()
		{
			s_instance = this;
		}

		public void AddElement(ImtUIInteractable element)
		{
			m_elements.Add(element);
		}

		public void RemoveElement(ImtUIInteractable element)
		{
			m_elements.Remove(element);
		}

		public void Update()
		{
			if (Input.touchCount > 0)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					Touch touch = Input.GetTouch(i);
					if (touch.fingerId >= m_touches.Length)
					{
						continue;
					}
					if (m_touches[touch.fingerId] == null)
					{
						m_touches[touch.fingerId] = new UITouch { fingerId = touch.fingerId };
					}
					UITouch uiTouch = m_touches[touch.fingerId];
					uiTouch.position = touch.position;
					uiTouch.phase = (eTouchPhase) touch.phase;
					Send(uiTouch, false);
				}
			}
			else
			{
				m_mouse.position = Input.mousePosition;
				m_mouse.phase = Input.GetMouseButtonDown(0) ? eTouchPhase.Began
					: Input.GetMouseButtonUp(0) ? eTouchPhase.Ended
					: Input.GetMouseButton(0) ? eTouchPhase.Moved : eTouchPhase.Stationary;
				// A mouse resting with no button down hovers.
				Send(m_mouse, m_mouse.phase == eTouchPhase.Stationary);
			}
		}

		/// <summary>
		/// The nearest active element whose plane the ray through the screen position meets inside
		/// its hit box; of two as near, the one registered later. No element when none is hit.
		/// </summary>
		public UIHit RayTest(Vector2 vecPos)
		{
			UIHit hit = new UIHit();
			Ray ray = GetCamera().ScreenPointToRay(vecPos);
			float nearest = float.MaxValue;
			for (int i = 0; i < m_elements.Count; i++)
			{
				ImtUIInteractable element = m_elements[i];
				float dist;
				if (!element.Active || !element.Plane.Raycast(ray, out dist) || dist > nearest)
				{
					continue;
				}
				Vector3 vecPosRel = element.Transform.InverseTransformPoint(ray.GetPoint(dist));
				if (element.HitTest(vecPosRel))
				{
					hit.element = element;
					hit.vecPosRel = vecPosRel;
					nearest = dist;
				}
			}
			return hit;
		}

		/// <summary>
		/// Where the ray through the screen position meets the target's plane, in its local space,
		/// inside its hit box or not; no element when the plane is not met.
		/// </summary>
		public UIHit RayTest(Vector2 vecPos, ImtUIInteractable target)
		{
			UIHit hit = new UIHit();
			Ray ray = GetCamera().ScreenPointToRay(vecPos);
			float dist;
			if (target.Plane.Raycast(ray, out dist))
			{
				hit.element = target;
				hit.vecPosRel = target.Transform.InverseTransformPoint(ray.GetPoint(dist));
			}
			return hit;
		}

		protected void Send(UITouch touch, bool hover)
		{
			UIHit hit = RayTest(touch.position);
			if (hit.element == null)
			{
				return;
			}
			if (hover)
			{
				hit.element.OnTouchHover(touch, hit.vecPosRel);
			}
			else if (touch.phase == eTouchPhase.Began)
			{
				hit.element.OnTouchDown(touch, hit.vecPosRel);
			}
			else if (touch.phase == eTouchPhase.Moved || touch.phase == eTouchPhase.Stationary)
			{
				hit.element.OnTouchHold(touch, hit.vecPosRel);
			}
		}

		protected Camera GetCamera()
		{
			if (m_camera == null)
			{
				m_camera = Camera.main;
			}
			return m_camera;
		}
	}
}
