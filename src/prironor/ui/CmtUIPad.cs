/*
 * Turns a held touch into drag data on top of CmtUIButtonAdvanced: the position relative to the
 * element, the total path length, the offset from the start point, and a velocity kept as a short
 * rolling list of samples. A scroll lock hides the velocity until the touch has moved more than
 * m_minOffset from where it started. On release the samples become a coasting velocity that decays
 * over m_veloDampTime while no touch is held.
 */
using UnityEngine;
using System.Collections.Generic;

namespace prironor.ui
{
	public class CmtUIPad : CmtUIButtonAdvanced
	{
		public const int MAX_SAMPLE = 4;
		[SerializeField]
		protected float m_minOffset = 20.0f;
		[SerializeField]
		protected int m_smoothMaxSample = MAX_SAMPLE;
		[SerializeField]
		protected float m_veloDampTime;
		
		protected bool m_bScrollLock;
		
		protected Vector2 m_vecDragVelo;
		protected Vector2 m_vecSmoothDragVelo;
		protected Vector2 m_vecPrevPos;	//for calc velo
		protected List<Vector2> m_veloList = new List<Vector2>(MAX_SAMPLE);
		
		protected float m_dragDist;


		public override void Init()
		{
			base.Init();
			// Seeds one zero sample so that averaging the list before the first touch has
			// something to divide by.
			m_veloList.Add(Vector2.zero);
		}
		public override void Run()
		{
			if(m_state == eUIButtonState.DOWN)
			{
				// The position comes from a ray test against this element, which gives coordinates
				// relative to it.
				CmtUIEventSystem.UIHit hitInfo = m_eventSystem.RayTest(m_touch.position,this);
				Vector2 vecRelPos = hitInfo.vecPosRel;
				m_vecPrevPos = m_vecInputPos;
				m_vecInputPos = vecRelPos;
				m_dragDist += Vector2.Distance(m_vecInputPos,m_vecPrevPos);
				// With the default of 20, the lock lifts once the touch is more than 20 units from
				// its start, and it stays lifted until the next OnDown.
				if(m_bScrollLock && Vector2.Distance(m_vecTouchStart,m_vecInputPos) > m_minOffset)
				{
					m_bScrollLock = false;
				}
			}
			
			base.Run();
			if(m_state == eUIButtonState.DOWN)
			{	
				//add velo
				
				m_vecDragVelo = (m_vecInputPos - m_vecPrevPos) / Time.deltaTime;
				// Rolling window: once there are more than m_smoothMaxSample samples, the oldest
				// is dropped.
				m_veloList.Add(new Vector2(m_vecDragVelo.x,m_vecDragVelo.y));
				if(m_veloList.Count > m_smoothMaxSample)
				{
					m_veloList.RemoveAt(0);
				}
			}
			else
			{
				if(m_veloDampTime > 0.0f)
				{
					m_vecSmoothDragVelo = m_vecSmoothDragVelo - (m_vecSmoothDragVelo / m_veloDampTime) * Time.deltaTime;
				}
				else
				{
					m_vecSmoothDragVelo = Vector2.zero;	
				}
				m_vecDragVelo = m_vecSmoothDragVelo;
			}
		}
		public Vector2 GetDragVelo()
		{
			if(m_bScrollLock)
				return Vector2.zero;
			return m_vecDragVelo;
		}
		public Vector2 GetNormalizedDragVelo()
		{
			Vector2 vecDragVelo = m_vecDragVelo;
			
			if(m_bScrollLock)
				return Vector2.zero;
			
			// Dividing by the hit box size makes 200 units per second across a 400-wide box read
			// as 0.5.
			vecDragVelo.x /= m_hitBox.width;
			vecDragVelo.y /= m_hitBox.height;
			return vecDragVelo;
		}
		public Vector2 GetInputPosClamped()
		{
			Vector2 vecPos = m_vecInputPos;
			
			vecPos.x = Mathf.Clamp(vecPos.x,m_hitBox.xMin,m_hitBox.xMax);
			vecPos.y = Mathf.Clamp(vecPos.y,m_hitBox.yMin,m_hitBox.yMax);
			
			return vecPos;
		}
		public Vector2 GetSmoothDragVelo()
		{
			Vector2 vecSmooth = Vector2.zero;
			
			for(int i=0; i<m_veloList.Count; i++)
			{
				vecSmooth += m_veloList[i];
			}
			vecSmooth /= m_veloList.Count;
			
			return vecSmooth;
		}
		public Vector2 GetNormalizedSmoothDragVelo()
		{
			Vector2 vecSmooth = GetSmoothDragVelo();
			vecSmooth.x /= m_hitBox.width;
			vecSmooth.y /= m_hitBox.height;
			return vecSmooth;
		}
		public Vector2 GetNormalizedVecDrag()
		{
			Vector2 vecDrag = Vector2.zero;
			if(m_state == eUIButtonState.DOWN)
			{
				vecDrag = m_vecInputPos - m_vecTouchStart;
				vecDrag.x /= m_hitBox.width;
				vecDrag.y /= m_hitBox.height;
			}
			return vecDrag;
		}
		public Vector2 GetVecDrag()
		{
			Vector2 vecDrag = Vector2.zero;
			if(m_state == eUIButtonState.DOWN)
			{
				vecDrag = m_vecInputPos - m_vecTouchStart;
			}
			
			return vecDrag;
		}
		
		public float GetDragDist()
		{
			return m_dragDist;
		}
		public void ResetDrag()
		{
			m_dragDist = 0.0f;
			// Later GetVecDrag offsets are measured from the current position.
			m_vecTouchStart = m_vecInputPos;
		}
		
		protected override void OnDown()
		{
			base.OnDown();
			m_vecPrevPos = m_vecInputPos;
			m_veloList.Clear();
			m_dragDist = 0.0f;
			// The lock is set again on every press, so velocity reads as zero until the touch
			// moves past m_minOffset.
			m_bScrollLock = true;
		}
		protected override void OnRelease()
		{
			base.OnRelease();

			for(int i=0; i<m_veloList.Count; i++)
			{
				// The remaining coasting velocity and the sum of the samples are added together,
				// then the total is divided by the sample count.
				m_vecSmoothDragVelo += m_veloList[i];
			}
			m_vecSmoothDragVelo /= m_veloList.Count;
		}
	}
}
