/*
 * A scrollbar whose draggable handle sets a value from 0 to 1 along one axis. Init derives the
 * travel track from the element's rect, shrunk by m_endBuffer at each end, and registers press and
 * release handlers on the handle. While the handle is held, Run clamps it to the track, converts
 * its position into m_value and reports it through the value-changed callback. SetValue and
 * SetValueNoCallback go the other way, placing the handle from a value.
 */
using UnityEngine;
using System;

namespace prironor.ui
{
	public class CmtUIScrollbar : CmtUIInteractable
	{
		public enum eDirection
		{
			TOP_BOTTOM,
			BOTTOM_TOP,
			LEFT_RIGHT,
			RIGHT_LEFT
		}

		public enum eScrollState
		{
			NORMAL,
			HANDLE_DOWN,
			SCROLL_DOWN,
			DISABLED
		}

		[SerializeField] protected CmtUIDraggable m_handle;
		[SerializeField] protected eDirection m_direction;
		/// <summary>
		/// Inset from each rect edge that the handle may not pass, in local units.
		/// </summary>
		[SerializeField] protected float m_endBuffer;
		[SerializeField] protected float m_value;

		protected Vector3 m_vecStart;
		protected Vector3 m_vecEnd;
		protected Vector3 m_vecRange;
		protected Vector3 m_vecMin;
		protected Vector3 m_vecMax;

		/// <summary>
		/// Only HANDLE_DOWN makes Run move the value; the other states leave it as is.
		/// </summary>
		protected eScrollState m_scrollState;

		protected Action<float> m_valueChangedCallback;

		public override void Init()
		{
			if (m_initialized)
				return;

			base.Init();

			m_vecStart = Vector3.zero;
			m_vecEnd = Vector3.zero;

			m_vecMin.x = m_rectTransform.rect.xMin;
			m_vecMin.y = m_rectTransform.rect.yMin;
			m_vecMax.x = m_rectTransform.rect.xMax;
			m_vecMax.y = m_rectTransform.rect.yMax;

			m_vecMin.x += m_endBuffer;
			m_vecMin.y += m_endBuffer;
			m_vecMax.x -= m_endBuffer;
			m_vecMax.y -= m_endBuffer;

			// The cross axis is zeroed so the handle is held on the centre line, and start is the
			// end that maps to 0. For TOP_BOTTOM, a rect from y -50 to 50 with buffer 10 gives
			// start 40 and end -40.
			if (m_direction == eDirection.TOP_BOTTOM)
			{
				m_vecMin.x = 0;
				m_vecMax.x = 0;
				m_vecStart.y = m_vecMax.y;
				m_vecEnd.y = m_vecMin.y;
			}
			else if (m_direction == eDirection.BOTTOM_TOP)
			{
				m_vecMin.x = 0;
				m_vecMax.x = 0;
				m_vecStart.y = m_vecMin.y;
				m_vecEnd.y = m_vecMax.y;
			}
			else if (m_direction == eDirection.LEFT_RIGHT)
			{
				m_vecMin.y = 0;
				m_vecMax.y = 0;
				m_vecStart.x = m_vecMin.x;
				m_vecEnd.x = m_vecMax.x;
			}
			else if (m_direction == eDirection.RIGHT_LEFT)
			{
				m_vecMin.y = 0;
				m_vecMax.y = 0;
				m_vecStart.x = m_vecMax.x;
				m_vecEnd.x = m_vecMin.x;
			}

			// Range is measured min to max, so it stays positive for every direction while start
			// and end swap.
			m_vecRange = m_vecMax - m_vecMin;


			m_handle.AddInputDelegate(eEventType.PRESS, OnHandlePress);
			m_handle.AddInputDelegate(eEventType.RELEASE, OnHandleRelease);
		}

		public override void Run()
		{
			base.Run();

			if (m_scrollState == eScrollState.HANDLE_DOWN)
			{
				Vector3 vecTemp = m_handle.Transform.localPosition;
				vecTemp.x = Mathf.Clamp(vecTemp.x, m_vecMin.x, m_vecMax.x);
				vecTemp.y = Mathf.Clamp(vecTemp.y, m_vecMin.y, m_vecMax.y);
				m_handle.Transform.localPosition = vecTemp;

				Vector3 vecDiff = Vector3.zero;

				// Value is the distance from start along the axis divided by the range. In the
				// TOP_BOTTOM example a handle at y 0 gives (40 - 0) / 80 = 0.5, and one at -40
				// gives 1.
				if (m_direction == eDirection.TOP_BOTTOM)
				{
					vecDiff = m_vecStart - m_handle.Transform.localPosition;
					m_value = vecDiff.y / m_vecRange.y;
					OnValueChanged();
				}
				else if (m_direction == eDirection.BOTTOM_TOP)
				{
					vecDiff = m_handle.Transform.localPosition - m_vecStart;
					m_value = vecDiff.y / m_vecRange.y;
					OnValueChanged();
				}
				else if (m_direction == eDirection.LEFT_RIGHT)
				{
					vecDiff = m_handle.Transform.localPosition - m_vecStart;
					m_value = vecDiff.x / m_vecRange.x;
					OnValueChanged();
				} 
				else if (m_direction == eDirection.RIGHT_LEFT)
				{
					vecDiff = m_vecStart - m_handle.Transform.localPosition;
					m_value = vecDiff.x / m_vecRange.x;
					OnValueChanged();
				}
			}
		}

		public void SetValue(float value)
		{

			m_value = Mathf.Clamp(value, 0f, 1f);

			Vector3 newPos = Vector3.zero;
			// Vector3.Lerp clamps its factor to 0..1, so values outside that range place the
			// handle at an end, matching the clamped m_value.
			newPos = Vector3.Lerp(m_vecStart, m_vecEnd, value);
			m_handle.Transform.localPosition = newPos;
			OnValueChanged();
		}

		public void SetValueNoCallback(float value)
		{

			m_value = Mathf.Clamp(value, 0f, 1f);

			Vector3 newPos = Vector3.zero;
			newPos = Vector3.Lerp(m_vecStart, m_vecEnd, value);
			m_handle.Transform.localPosition = newPos;

		}

		public float GetValue(float value)
		{
			return m_value;
		}


		public void SetValueChangedCallback(Action<float> callback)
		{

			m_valueChangedCallback = callback;

		}

		public void OnHandlePress()
		{
			Debug.Log("OnHandlePress");
			SwitchScrollState(eScrollState.HANDLE_DOWN);
		}

		public void OnHandleRelease()
		{
			Debug.Log("HandleRelease");
			SwitchScrollState(eScrollState.NORMAL);
		}

		protected override void OnUpdate(UITouch touch)
		{
			base.OnUpdate(touch);
		}

		protected override void OnDown(UITouch touch)
		{
			Debug.Log("Scrollbar OnDown");
			SwitchScrollState(eScrollState.SCROLL_DOWN);
		}

		protected virtual void OnValueChanged()
		{

			if (m_valueChangedCallback != null)
			{
				m_valueChangedCallback(m_value);
			}
		}

		protected void SwitchScrollState(eScrollState state)
		{
			m_scrollState = state;

			switch (m_scrollState)
			{

			case eScrollState.HANDLE_DOWN:
				break;

			case eScrollState.SCROLL_DOWN:
				break;

			}
		} 
	}
}
