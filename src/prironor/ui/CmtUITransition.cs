/*
 * Describes one serializable UI transition: a colour, scale or position tween, a sprite swap, an
 * Animator trigger, or an AE controller animation. Start resolves the target, captures the start
 * values, derives the end values from deltas unless m_toEnd is set, starts any animation, and
 * applies frame zero. The caller then feeds elapsed time into Update, which shapes the progress
 * through CalcProgress and writes interpolated values. Timed types end when the time reaches the
 * duration, and animation types end when their animator or controller stops.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using prironor.ae;

namespace prironor.ui
{
	[Serializable]
	public class CmtUITransition : PropertyAttribute
	{
	//-------------------------------------
		#region protected members
		[SerializeField]
		protected eUITransitionType			m_type;
		[SerializeField]
		protected eUITransitionFunction		m_function;
		/// <summary>
		/// When set, Start uses the serialized start values. Otherwise it reads the start values
		/// from the element or the target object.
		/// </summary>
		[SerializeField]
		protected bool						m_fromStart;
		/// <summary>
		/// When false, Start overwrites m_scaleEnd and m_positionEnd with the start value plus the
		/// delta.
		/// </summary>
		[SerializeField]
		protected bool						m_toEnd;
		[SerializeField]
		protected Color						m_colorStart				= Color.white;
		[SerializeField]
		protected Color						m_colorEnd					= Color.white;
		[SerializeField]
		protected Vector3					m_scaleStart;
		[SerializeField]
		protected Vector3					m_scaleEnd;
		[SerializeField]
		protected Vector3					m_scaleDelta;
		[SerializeField]
		protected Vector3					m_positionStart;
		[SerializeField]
		protected Vector3					m_positionEnd;
		[SerializeField]
		protected Vector3					m_positionDelta;
		[SerializeField]
		protected Animator					m_animator;
		[SerializeField]
		protected string					m_triggerName;
		[SerializeField]
		protected SpriteRenderer			m_spriteRenderer;
		[SerializeField]
		protected Image						m_image;
		[SerializeField]
		protected Sprite					m_sprite;
		[SerializeField]
		protected CmtAEController			m_aeController;
		[SerializeField]
		protected bool						m_loop;
		/// <summary>
		/// A negative value makes Start play the AE animation in reverse.
		/// </summary>
		[SerializeField]
		protected float						m_timeScale					= 1.0f;
		[SerializeField]
		protected int						m_startFrame;
		/// <summary>
		/// At zero or below, progress is 1 on the first Update, so the end value applies and the
		/// transition ends immediately.
		/// </summary>
		[SerializeField]
		protected float						m_duration;
		[SerializeField]
		protected GameObject				m_targetObject;
		/// <summary>
		/// When false, End leaves the AE animation running.
		/// </summary>
		[SerializeField]
		protected bool						m_endAnimations				= true;

		/// <summary>
		/// Receives interpolated colour, scale and position, and takes priority over m_targetObject
		/// when writing scale and position.
		/// </summary>
		protected ImtUIElement				m_element;

		protected bool						m_transitioning;
		protected float						m_time;

		/// <summary>
		/// Start values captured by Start. They keep their previous values when nothing is
		/// available to read them from.
		/// </summary>
		protected Color						m_colorStartActual;
		protected Color						m_colorCurrent;

		protected Vector3					m_scaleStartActual;
		protected Vector3					m_scaleCurrent;

		protected Vector3					m_positionStartActual;
		protected Vector3					m_positionCurrent;

		protected Coroutine					m_coroutine;
		#endregion
	//-------------------------------------
		#region accessors
		public eUITransitionType Type { set{ m_type = value; } get{ return m_type; } }
		public eUITransitionFunction Function { set{ m_function = value; } get{ return m_function; } }
		public bool FromStart { set{ m_fromStart = value; } get{ return m_fromStart; } }
		public bool ToEnd { set{ m_toEnd = value; } get{ return m_toEnd; } }

		public Color ColorStart { set{ m_colorStart = value; } get{ return m_colorStart; } }
		public Color ColorEnd { set{ m_colorEnd = value; } get{ return m_colorEnd; } }

		public Vector3 ScaleStart { set{ m_scaleStart = value; } get{ return m_scaleStart; } }
		public Vector3 ScaleEnd { set{ m_scaleEnd = value; } get{ return m_scaleEnd; } }
		public Vector3 ScaleDelta { set{ m_scaleDelta = value; } get{ return m_scaleDelta; } }

		public Vector3 PositionStart { set{ m_positionStart = value; } get{ return m_positionStart; } }
		public Vector3 PositionEnd { set{ m_positionEnd = value; } get{ return m_positionEnd; } }
		public Vector3 PositionDelta { set{ m_positionDelta = value; } get{ return m_positionDelta; } }

		public Animator Animator { set{ m_animator = value; } get{ return m_animator; } }
		public string TriggerName { set{ m_triggerName = value; } get{ return m_triggerName; } }

		public SpriteRenderer SpriteRenderer { set{ m_spriteRenderer = value; } get{ return m_spriteRenderer; } }

		public Image Image { set{ m_image = value; } get{ return m_image; } }
		public Sprite Sprite { set{ m_sprite = value; } get{ return m_sprite; } }

		public CmtAEController AEController { set{ m_aeController = value; } get{ return m_aeController; } }

		public bool Loop { set{ m_loop = value; } get{ return m_loop; } }
		public float TimeScale { set{ m_timeScale = value; } get{ return m_timeScale; } }
		public int StartFrame { set{ m_startFrame = value; } get{ return m_startFrame; } }

		public float Duration { set{ m_duration = value; } get{ return m_duration; } }
		public GameObject TargetObject { set{ m_targetObject = value; } get{ return m_targetObject; } }
		public bool EndAnimations { set { m_endAnimations = value; } get{ return m_endAnimations; } }

		public bool IsTransitioning { get{ return m_transitioning; } }

		public Color ColorCurrent { get{ return m_colorCurrent; } }
		public Vector3 Scale { get{ return m_scaleCurrent; } }

		public Coroutine Coroutine { get{ return m_coroutine; } }

		#endregion
	//-------------------------------------
		#region public methods

		// starts the transition back from the original state
		//
		public void Start()
		{
			Start( null );
		}

		// starts the transition back from the original state
		//
		public void Start( ImtUIElement element )
		{
			// Restarts the clock, so calling Start again replays the transition from the
			// beginning.
			m_time = 0.0f;
			m_transitioning = true;

			// A null argument keeps any element set earlier, so the element persists across calls.
			if( (element != null) )
			{
				m_element = element;
			}

			if( (m_element == null) && (m_targetObject != null) )
			{
				m_element = m_targetObject.GetComponent<CmtUIElementBase>();
			}

			if( (m_type == eUITransitionType.COLOR) || (m_type == eUITransitionType.POSITION) || (m_type == eUITransitionType.SCALE) )
			{
				if( m_fromStart )
				{
					m_colorStartActual = m_colorStart;
					m_scaleStartActual = m_scaleStart;
					m_positionStartActual = m_positionStart;
				}
				else
				{
					if( m_element != null )
					{
						m_colorStartActual = m_element.Color;
					}

					// For capturing start values the target object's local transform is preferred,
					// and the element's values are used only when there is no target object.
					if( m_targetObject != null )
					{
						m_scaleStartActual = m_targetObject.transform.localScale;
						m_positionStartActual = m_targetObject.transform.localPosition;
					}
					else if( m_element != null )
					{
						m_scaleStartActual = m_element.Scale;
						m_positionStartActual = m_element.Position;
					}
				}

				// Example: a start position of (0,0,0) and a delta of (0,100,0) give an end
				// position of (0,100,0). The colour always ends at m_colorEnd.
				if( m_toEnd == false )
				{
					m_positionEnd = m_positionStartActual + m_positionDelta;
					m_scaleEnd = m_scaleStartActual + m_scaleDelta;
				}
			}

			if( m_type == eUITransitionType.ANIMATION )
			{
				m_animator.SetTrigger( m_triggerName );
			}
			else if( m_type == eUITransitionType.AE_ANIMATION )
			{
				// Reverse play with a nonzero start frame plays from that frame at the negative
				// time scale. With frame 0, ReversePlay is called a second time. Forward play
				// always starts at frame 0.
				int playFrame = m_startFrame;

				// going backwards?
				//
				if( m_timeScale < 0.0f )
				{
					// set the animation to play to the end
					//
					m_aeController.ReversePlay();

					// now start the animation at the correct frame, which will trigger the reverse anim to start at the aftershot frame
					//
					if( playFrame != 0 )
					{
						m_aeController.Play( m_loop, (float) playFrame, m_timeScale );
					}
					else
					{
						m_aeController.ReversePlay();
					}
				}
				else
				{
					m_aeController.Play( m_loop, 0.0f, m_timeScale );
				}
			}

			// Applies the state at time zero. With a zero duration this call already finishes the
			// transition.
			this.Update( 0.0f );
		}

		// updates the transition, ends it when the transition time has ended
		//
		public void Update( float deltaTime )
		{
			if( !m_transitioning )
			{
				return;
			}

			m_time += deltaTime;

			float inputProgress = 0.0f;
			// The ratio is not clamped. With a duration of 0.5 and a time of 0.6 it is 1.2, which
			// Vector3.Lerp clamps to the end value.
			if( m_duration > 0.0f )
			{
				inputProgress = m_time / m_duration;
			}
			else
			{
				inputProgress = 1.0f;
			}

			float progress = CalcProgress( inputProgress );

			switch( m_type )
			{
				case eUITransitionType.COLOR:
				{
					m_colorCurrent = CmtColor.Lerp( m_colorStartActual, m_colorEnd, progress );

					if( m_element != null )
					{
						m_element.Color = m_colorCurrent;
					}
				}
				break;

				case eUITransitionType.SCALE:
				{
					m_scaleCurrent = Vector3.Lerp( m_scaleStartActual, m_scaleEnd, progress );

					if( m_element != null )
					{
						m_element.Scale = m_scaleCurrent;
					}
					else if( m_targetObject != null )
					{
						m_targetObject.transform.localScale = m_scaleCurrent;
					}
				}
				break;

				case eUITransitionType.POSITION:
				{
					m_positionCurrent = Vector3.Lerp( m_positionStartActual, m_positionEnd, progress );

					if( m_element != null )
					{
						m_element.Position = m_positionCurrent;
					}
					else if( m_targetObject != null )
					{
						m_targetObject.transform.localPosition = m_positionCurrent;
					}
				}
				break;

				case eUITransitionType.ANIMATION:
				{
					// Ends as soon as layer 0 is not in a state transition.
					if( m_animator.IsInTransition(0) == false )
					{
						End();
					}
				}
				break;

				case eUITransitionType.AE_ANIMATION:
				{
					if( m_aeController.IsPlaying() != true )
					{
						End();
					}
				}
				break;
			}

			// check for animation transition finish
			//
			if( (m_type == eUITransitionType.AE_ANIMATION) || (m_type == eUITransitionType.ANIMATION) )
			{
				// the conditions for finishing animations are embedded in the cases above
				//
			}
			else if( m_time >= m_duration )
			{
				// Applies to COLOR, SCALE, POSITION and SPRITE. SPRITE has no per-frame step, so
				// its sprite swap happens only when End runs here.
				End();
			}
		}

		// ends the transition
		//
		public void End()
		{
			switch( m_type )
			{
				case eUITransitionType.SPRITE:
				{
					// Both the sprite renderer and the UI image receive the sprite when both are
					// set.
					if( m_spriteRenderer != null )
					{
						m_spriteRenderer.sprite = m_sprite;
					}

					if( m_image != null )
					{
						m_image.sprite = m_sprite;
					}
				}
				break;

				case eUITransitionType.ANIMATION:
				{
					m_animator.StopPlayback();
				}
				break;

				case eUITransitionType.AE_ANIMATION:
				{
					if( m_endAnimations )
					{
						m_aeController.Stop();
					}
				}
				break;
			}

			// After this, Update returns immediately until Start is called again.
			m_transitioning = false;
		}
		#endregion
	//-------------------------------------
		#region protected methods
		protected float CalcProgress( float time )
		{
			// Any function not listed passes the input through unchanged. At an input of 0.5,
			// SQUARE gives 0.25, INVERSE_SQUARE about 0.707, CUBIC 0.125 and INVERSE_CUBE about
			// 0.794. All of them map 0 to 0 and 1 to 1.
			float progress = time;

			switch( m_function )
			{
				case eUITransitionFunction.LINEAR:
				{
					progress = time;
				}
				break;

				case eUITransitionFunction.SQUARE:
				{
					progress = Mathf.Pow( time, 2.0f );
				}
				break;

				case eUITransitionFunction.INVERSE_SQUARE:
				{
					progress = Mathf.Pow( time, 0.5f );
				}
				break;

				case eUITransitionFunction.CUBIC:
				{
					progress = Mathf.Pow( time, 3.0f );
				}
				break;

				case eUITransitionFunction.INVERSE_CUBE:
				{
					progress = Mathf.Pow( time, 0.333f );
				}
				break;
			}

			return progress;
		}
		#endregion
	}
}
