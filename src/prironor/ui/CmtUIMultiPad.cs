/*
 * Turns up to five simultaneous touches into one drag point plus a pinch value, on top of
 * CmtUIPad. Touches are stored by finger id. Each frame Run drops ended, cancelled or off-element
 * touches, takes the average touch position as the input point feeding the inherited velocity
 * samples, and measures how the touches' spread has changed since the touch count last changed.
 * Whenever a finger joins or leaves, OnMultiStart rebases the start point and spread so the values
 * do not jump. After the last finger lifts, drag and zoom speeds coast down over m_veloDampTime.
 */
using UnityEngine;
using System.Collections.Generic;

namespace prironor.ui
{
	public class CmtUIMultiPad : CmtUIPad
	{
		/// <summary>
		/// Indexed by finger id, so an id of 5 or more is out of range; null means that slot has no
		/// active touch.
		/// </summary>
		protected UITouch[] m_multiTouch;
		protected int m_touchCount;
		protected Vector2[] m_multiInputPos;
		
		protected float m_startMultiDist;
		/// <summary>
		/// Holds the sum, not an average, of each active touch's distance from the center, as
		/// returned by CalcMultiDist.
		/// </summary>
		protected float m_meanMultiDist;
		
		/// <summary>
		/// Spread change since the last OnMultiStart: two fingers 100 apart at the start give a sum
		/// of 100, and at 140 apart a sum of 140, so this is 40.
		/// </summary>
		protected float m_zoom;
		protected float m_zoomPrev;
		protected List<float> m_zoomList;
		protected float m_zoomSmooth;
		protected float m_zoomVelo;
		
		public CmtUIMultiPad()
		{
			
		}
		public override void Init()
		{
			base.Init();
			
			m_multiTouch = new UITouch[5];
			m_zoomList = new List<float>();
			m_multiInputPos = new Vector2[5];
		}
		public override void Restart()
		{
			base.Restart();
			m_touchCount = 0;
		}
		public override void Run()
		{
			for(int i=0; i<m_multiTouch.Length;i++)
			{
				if(m_multiTouch[i] != null)
				{
					// The slot index equals the finger id, so OnRelease(i) clears the same slot
					// that OnDown filled.
					if(m_multiTouch[i].phase == eTouchPhase.Ended
					|| m_multiTouch[i].phase == eTouchPhase.Canceled)
					{
						OnRelease(i);
					}
					else if(!m_bCanHoldOutside)
					{
						// Unless holding outside is allowed, a touch is let go once its ray test
						// no longer hits this element.
						CmtUIEventSystem.UIHit hit = m_eventSystem.RayTest(m_multiTouch[i].position);
						if(hit.element != null)
						{
							if(hit.element == this)
							{
								
							}
							else
							{
								OnRelease(i);
								
							}
						}
						else
						{
							OnRelease(i);
						}
					}
				}
			}
			
			if(m_touchCount > 0)
			{
				// This is the average of the active touch positions, so adding or lifting a finger
				// would make it jump if OnMultiStart did not rebase m_vecPrevPos.
				m_vecInputPos = CalcMultiCenter();
				
				m_vecDragVelo = (m_vecInputPos - m_vecPrevPos) / Time.deltaTime;
				m_vecPrevPos = m_vecInputPos;
				
				m_veloList.Add(new Vector2(m_vecDragVelo.x,m_vecDragVelo.y));
				if(m_veloList.Count > m_smoothMaxSample)
				{
					m_veloList.RemoveAt(0);
				}
				
				m_meanMultiDist = CalcMultiDist();
				
				
				if(m_bScrollLock && Vector2.Distance(m_vecTouchStart,m_vecInputPos) > m_minOffset)
				{
					m_bScrollLock = false;
				}
				
				m_zoom = m_meanMultiDist - m_startMultiDist;
				// Per-frame change of m_zoom: going from 30 to 40 gives 10, a distance per frame
				// rather than per second.
				m_zoomVelo = m_zoom - m_zoomPrev;
				m_zoomPrev = m_zoom;
				
				m_zoomList.Add(m_zoomVelo);
				if(m_zoomList.Count > m_smoothMaxSample)
				{
					m_zoomList.RemoveAt(0);
				}
				
				
				if(m_bCanTap)
				{
					float fDist = Vector2.Distance(m_vecInputPos,m_vecTouchStart);
					if(fDist > m_tapMaxOffset)
					{
						m_bCanTap = false;
					}
				}
				
				if(!m_bLongPress && m_bCanTap)
				{
					if(Time.time - m_timeLastInitDown > m_timeToLongPress)
					{
						OnLongPress();
					}
				}
			}
			else
			{
				if(m_veloDampTime > 0.0f)
				{
					// Each frame this loses dt/m_veloDampTime of itself; with 0.5 and a dt of 0.02
					// that is 4 percent per frame. A damp time of zero or less stops it at once.
					m_vecSmoothDragVelo = m_vecSmoothDragVelo - (m_vecSmoothDragVelo / m_veloDampTime) * Time.deltaTime;
					m_zoomSmooth = m_zoomSmooth -(m_zoomSmooth / m_veloDampTime) * Time.deltaTime;
				}
				else
				{
					m_vecSmoothDragVelo = Vector2.zero;
					m_zoomSmooth = 0.0f;
				}
				m_vecDragVelo = m_vecSmoothDragVelo;
				m_zoomVelo = m_zoomSmooth;
			}
		}
		
		public float GetZoomVelo()
		{
			return m_zoomVelo;
		}
		public float GetSmoothZoomVelo()
		{
			return m_zoomSmooth;
		}
		public float GetNormalizedZoomVelo()
		{
			// Dividing by the hit box diagonal makes the value independent of the pad's size.
			return m_zoomVelo / m_hitBox.size.magnitude;
		}
		public float GetNormalizedSmoothZoomVelo()
		{
			return m_zoomSmooth / m_hitBox.size.magnitude;
		}
        //vecPos는 world to relative로 convert 한 것임
		public override void OnTouchDown(UITouch touch,Vector3 vecPosRel)
		{
			// The position is stored before OnDown so that CalcMultiCenter, run inside
			// OnMultiStart, already includes the new finger.
			m_multiInputPos[touch.fingerId] = vecPosRel;
			OnDown(touch);
		}
		
		public override void OnTouchHold(UITouch touch,Vector3 vecPosRel)
		{
			if(m_state == eUIButtonState.DOWN)
			{
				m_multiInputPos[touch.fingerId] = vecPosRel;
			}
			else if(m_state == eUIButtonState.NONE)
			{
				// A touch that began elsewhere joins only if starting outside is allowed.
				if(m_bCanStartOutside)
				{
					m_multiInputPos[touch.fingerId] = vecPosRel;
					OnDown(touch);
				}
			}
		}
		
		protected override void OnDown(UITouch touch)
		{
			// A finger id that is already tracked is ignored, so m_touchCount counts each finger
			// once.
			if(m_multiTouch[touch.fingerId] != null)
				return;
			
			m_multiTouch[touch.fingerId] = touch;
			
			m_touchCount++;
			
			if(m_touchCount == 1)
			{
				OnMultiStart();
				// OnMultiStart runs first so the inherited OnDown copies the new center into
				// m_vecPrevPos.
				base.OnDown();
			}
			else if(m_touchCount == 2)
			{
				OnMultiStart();
			}
			else
			{
				OnMultiStart();
			}
		}
		
		protected void OnRelease(int idx)
		{
			m_touchCount--;
			
			m_multiTouch[idx] = null;
			if(m_touchCount == 0)
			{
				// Lets CmtUIPad turn its velocity samples into the coasting drag speed.
				base.OnRelease();
				// As the drag speed: the mean of the recent zoom speeds is added to any still decaying.
				for(int i=0; i<m_zoomList.Count; i++)
				{
					m_zoomSmooth += m_zoomList[i] / m_zoomList.Count;
				}
			}
			else if(m_touchCount == 1)
			{
				// Fingers remain, so the center and spread are rebased to the remaining touches.
				OnMultiStart();
			}
			else
			{
				OnMultiStart();
			}
		}
		
		protected void OnMultiStart()
		{
			m_vecInputPos = CalcMultiCenter();
			
			m_vecPrevPos = m_vecInputPos;
			m_vecTouchStart = m_vecInputPos;

			
			m_bScrollLock = true;
			
			m_startMultiDist = CalcMultiDist();
			// Zeroing this together with the new start spread keeps the first zoom speed after a
			// finger change near zero.
			m_zoomPrev = 0.0f;
		}
		
		protected void OnMultiEnd()
		{
			
		}
		
		protected Vector2 CalcMultiCenter()
		{
			Vector2 vecCenter = Vector2.zero;
			int count = 0;
			for(int i=0; i<m_multiTouch.Length;i++)
			{
				if(m_multiTouch[i] != null)
				{
					count++;
					vecCenter += m_multiInputPos[m_multiTouch[i].fingerId];
				}
			}

			vecCenter /= (float)count;
			return vecCenter;
		}
		protected float CalcMultiDist()
		{
			float fMeanDist = 0.0f;
			
			int count = 0;
			for(int i=0; i<m_multiTouch.Length;i++)
			{
				UITouch touch = m_multiTouch[i];
				if(touch != null)
				{
					count++;
					Vector2 vecPos = m_multiInputPos[touch.fingerId];
					// Distances are measured from m_vecInputPos, so it must already hold the
					// current center when this runs.
					fMeanDist += Vector2.Distance(m_vecInputPos,vecPos);
				}
				
			}
			
			return fMeanDist;
		}
	}
}
