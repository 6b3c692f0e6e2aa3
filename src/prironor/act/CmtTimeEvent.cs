/*
 * Ends an action event once the frame deltas summed since its start reach a set duration, and
 * records the start and end times from Time.time.
 */
using UnityEngine;

namespace prironor.act
{
	public class CmtTimeEvent : CmtActionEvent
	{
		protected float m_duration;
		protected float m_elapsed;
		protected float m_start;
		protected float m_end;

		public CmtTimeEvent( float time )
		{
			m_duration = time;
		}

		public override void Update()
		{
			base.Update();

			m_elapsed += Time.deltaTime;
			// Since deltaTime is never negative, a duration of zero or less ends on the first
			// update.
			if( m_elapsed >= m_duration )
			{
				OnEnd();
			}

		}

		public void SetDuration( float duration )
		{
			m_duration = duration;
		}


		protected override void OnStart()
		{
			base.OnStart();

			m_elapsed = 0.0f;
			m_start = Time.time;
		}
		
		protected override void OnEnd()
		{
			base.OnEnd();

			m_end = Time.time;
		}
	}

} // end of namespace
