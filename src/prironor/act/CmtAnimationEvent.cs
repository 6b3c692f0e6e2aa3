/*
 * Ties an action event to a Unity Animation: starting it plays the named clip, and each update
 * ends it once the component is playing nothing.
 */
using UnityEngine;

namespace prironor.act
{
	public class CmtAnimationEvent : CmtActionEvent
	{
		protected Animation m_animation;
		protected string m_name;

		public CmtAnimationEvent( Animation anim, string animName )
		{
			m_animation = anim;
			m_name = animName;

		}

		public override void Update()
		{
			base.Update();

			// This checks the whole component, not the named clip, so any clip still playing keeps
			// the event open.
			if( m_animation.isPlaying == false )
			{
				OnEnd();
			}

		}

		protected override void OnStart()
		{
			base.OnStart();
			
			m_animation.Play(m_name);

			Debug.Log("AnimationEvent Start: " + m_name );
		
		}
		
		protected override void OnEnd()
		{
			base.OnEnd();

			Debug.Log( "AnimationEvent End: " + m_name  );
		}

	}

} // end of namespace
