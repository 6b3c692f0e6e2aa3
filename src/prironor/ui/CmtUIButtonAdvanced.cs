/*
 * Runs a touch-driven UI button as a state machine over eUIButtonState and fires the registered
 * input delegates for each gesture. The event system calls OnTouchDown, OnTouchHold and
 * OnTouchHover to start a hover or a press. From then on Run, called every Update, polls the
 * stored touch and ray-tests it to cancel, release or follow the press, and it also detects long
 * presses. A release inside the hit box becomes a click that enters SELECT, which falls back to
 * NORMAL once the current visual state stops transitioning. Tap and long-press timing share
 * m_timeLastInitDown, m_timeLastTap and m_bCanTap.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using prironor.audio;

namespace prironor.ui
{
	[RequireComponent(typeof(RectTransform))]
	public class CmtUIButtonAdvanced : MonoBehaviour, ImtUIElement, ImtUIInteractable
	{
		//====================================================================================
		//Hidden members
		//Float
		[SerializeField]protected float m_timeToTap = 1.0f;
		/// <summary>
		/// A press starting within this many seconds of the last tap also fires TAPDOWN; e.g. a tap
		/// at 3.0 s and a new press at 3.3 s gives 0.3 &lt;= 0.5, so it fires.
		/// </summary>
		[SerializeField]protected float m_timeToTapDown = 0.5f;
		/// <summary>
		/// Once the input drifts farther than this from where the press began, in hit-box local
		/// units, the press can no longer become a tap or a long press.
		/// </summary>
		[SerializeField]protected float m_tapMaxOffset = 40.0f;
		/// <summary>
		/// Seconds a press must stay tap-eligible before LONGPRESS fires, at most once per press.
		/// </summary>
		[SerializeField]protected float m_timeToLongPress = 1.0f;

		[SerializeField]protected CmtUIEventSystem m_eventSystem;

		[SerializeField]protected Color m_color = Color.white;
		[SerializeField]protected bool m_drawHitBox = true;
		[SerializeField]protected bool m_enabled = true;

		[SerializeField]protected SpriteRenderer m_spriteRenderer;
		[SerializeField]protected CmtUISprite m_uiSprite;

		[SerializeField]protected List<CmtUIButtonState> m_buttonStates = new List<CmtUIButtonState>();

		[SerializeField]protected float m_timeRespDelay;

		[SerializeField]protected AudioClip m_soundOnPress;
		[SerializeField]protected AudioClip m_soundOnClick;
		[SerializeField]protected AudioClip m_soundOnOver;

		/// <summary>
		/// With m_bCanStartOutside, a touch that began elsewhere can start a press when held over a
		/// NORMAL button; m_bCanHoldOutside keeps a press alive when the touch leaves the button.
		/// </summary>
		[SerializeField]protected bool m_bCanStartOutside;
		[SerializeField]protected bool m_bCanHoldOutside;

		[SerializeField]protected int m_id;

		/// <summary>
		/// When set, touch-down and hover are ignored while the button is in SELECT.
		/// </summary>
		[SerializeField]protected bool m_blockInputOnSelect;

		[SerializeField]
		protected eUIButtonState m_initialState = eUIButtonState.NORMAL;

		/// <summary>
		/// Touch behind the current hover or press; Run reads its phase and position every frame in
		/// OVER and DOWN, so it must be set before entering those states.
		/// </summary>
		protected UITouch m_touch;
		/// <summary>
		/// Input position in hit-box local coordinates; m_vecTouchStart is its value when the press
		/// began.
		/// </summary>
		protected Vector2 m_vecInputPos;
		protected Vector2 m_vecTouchStart;
		protected List<UITouch> m_touchList;

		protected eUIButtonState m_state;

		protected CmtUIButtonState m_buttonStateCurrent;

		protected RectTransform m_rectTransform;
		protected Transform m_transform;

		/// <summary>
		/// Time.time of the last press start and of the last tap, used for tap, TAPDOWN and
		/// long-press timing.
		/// </summary>
		protected float m_timeLastInitDown;
		protected float m_timeLastTap;

		protected bool m_initialized = false;
		/// <summary>
		/// m_bCanTap is true from a press until the touch drifts too far or the press ends;
		/// m_bLongPress limits LONGPRESS to once per press.
		/// </summary>
		protected bool m_bCanTap;
		protected bool m_bLongPress;
		
		protected bool m_bDelayedDelegateWait;

		//========================================================================================
		public eUIButtonState State
		{
			get {return m_state; }
		}

		public Rect Hitbox
		{
			get
			{
				return m_hitBox;
			}
		}

		public Transform Transform
		{
			get
			{
				return m_transform;
			}
		}

		public Plane Plane
		{
			get
			{
				return m_plane;
			}
		}

		public bool Active
		{
			get {return gameObject.activeInHierarchy; }
			set { gameObject.SetActive(value); }
		}

		public bool Enabled
		{
			get {return m_enabled; }
			set {m_enabled = value;}
		}

		public Color Color
		{
			get {return m_color; }
			set {SetColor(value);}
		}

		public Vector3 Scale
		{
			get
			{
				return m_transform.localScale;
			}
			set
			{
				m_transform.localScale = value;
			}
		}

		public Vector3 Position
		{
			get
			{
				return m_transform.localPosition;
			}
			set
			{
				m_transform.localPosition = value;
				CalcHitBox();
			}
		}

		//=============================================================================================
		//Rect that defines hit detection area for button. Local coordinates.
		protected Rect m_hitBox;
		/// <summary>
		/// Plane through three world corners of the RectTransform, rebuilt by CalcPlane.
		/// </summary>
		protected Plane m_plane;
		/// <summary>
		/// Cached world position, lossy scale and Euler angles that Run compares against to decide
		/// when to rebuild the plane and hit box.
		/// </summary>
		protected Vector3 m_currentPosition;
		protected Vector3 m_currentScale;
		protected Vector3 m_currentRotation;

		[SerializeField]
		protected List<CmtUIInputDelegate> m_inputDelegates;
		//=============================================================================================
		//=============================================================================================


		public void Awake()
		{
			Init();
		}

		public virtual void Init()
		{

			// Awake and Restart can both reach Init, so the work runs only once.
			if (m_initialized)
			{
				return;
			}

			m_rectTransform = GetComponent<RectTransform>();
			if (m_rectTransform == null)
			{
				m_rectTransform = gameObject.AddComponent<RectTransform>();
			}


			m_transform = transform;

			// Without an assigned event system the shared instance is used, and the button
			// registers with it.
			if (m_eventSystem == null)
			{
				m_eventSystem = CmtUIEventSystem.Instance;
			}

			m_eventSystem.AddElement(this);

			InitDelegates();

			// State is forced to NONE so that SetState below, which ignores a repeat of the
			// current state, always starts the initial state's visuals.
			m_state = eUIButtonState.NONE;

			m_initialized = true;

			m_touchList = new List<UITouch>(8);
			
			CalcHitBox();

			CalcPlane();

			SetState(m_initialState);
		}

		public void OnDestroy()
		{
			// Unregisters so the event system stops holding a destroyed element.
			m_eventSystem.RemoveElement(this);
		}

		public virtual void Restart()
		{
			if (!m_initialized)
			{
				Init();
			}

			// SetState returns early if the button is already in the initial state, so that
			// state's visuals are not restarted.
			SetState(m_initialState);
			Enabled = true;

			CalcHitBox();
			CalcPlane();
		}

		public void Update()
		{
			Run();
		}

		public void OnDrawGizmos()
		{
			// Fetched here because gizmos can be drawn in the editor before Awake has run.
			m_rectTransform = GetComponent<RectTransform>();

			if (m_drawHitBox)
			{
				CmtGizmos.DefaultColor = Color.green;
				CmtGizmos.DrawRectTransform(m_rectTransform);
			}
		}

		public virtual void Run()
		{
			if (m_buttonStateCurrent != null)
			{
				m_buttonStateCurrent.Update(Time.deltaTime);
			}

			if (m_state == eUIButtonState.DOWN)
			{
				if (m_bCanTap)
				{
					// E.g. a start of (0,0) and an input of (30,35) are about 46 apart, beyond 40,
					// so this press can no longer tap or long-press.
					float dist = Vector2.Distance(m_vecInputPos, m_vecTouchStart);
					if (dist > m_tapMaxOffset)
					{
						m_bCanTap = false;
					}
				}

				if (!m_bLongPress && m_bCanTap && Time.time - m_timeLastInitDown > m_timeToLongPress)
				{
					OnLongPress();
				}
				
				// An ended or cancelled touch goes to OnRelease, whose hit test decides between
				// click and plain release.
				if ( m_touch.phase == eTouchPhase.Ended || m_touch.phase == eTouchPhase.Canceled)
				{
					OnRelease();
				}
				else if (!m_bCanHoldOutside)
				{
					// Without hold-outside, sliding off the button or onto another element cancels
					// the press; on the button the position follows the touch.
					CmtUIEventSystem.UIHit hit = m_eventSystem.RayTest(m_touch.position);

					if (hit.element == null)
					{
						OnCancel();
					}
					else if (hit.element != this)
					{
						OnCancel();
					}
					else
					{
						m_vecInputPos = hit.vecPosRel;
					}
				}
				else
				{
					// With hold-outside, the position keeps following the touch off the button, so
					// OnRelease's hit test later decides whether the release counts as a click.
					CmtUIEventSystem.UIHit hit = m_eventSystem.RayTest(m_touch.position, this);
					m_vecInputPos = hit.vecPosRel;
				}
			}
			else if (m_state == eUIButtonState.OVER)
			{
				// Hover ends as soon as the ray test finds nothing or a different element.
				CmtUIEventSystem.UIHit hit = m_eventSystem.RayTest(m_touch.position);

				if (hit.element == null)
				{
					OnOverOut();
				}
				else if (hit.element != this)
				{
					OnOverOut();
				}
			}
			else if (m_state == eUIButtonState.SELECT)
			{
				// SELECT ends once the current visual state finishes transitioning, or at once
				// when there is no visual state.
				if (m_buttonStateCurrent != null)
				{
					if (! m_buttonStateCurrent.IsTransitioning)
					{
						OnSelectDone();
					}
				}
				else
				{
					OnSelectDone();
				}
			}

			// Any change of world position, scale or rotation rebuilds the plane and hit box.
			bool bChanged = false;
			if (m_transform.position != m_currentPosition)
			{
				m_currentPosition = m_transform.position;
				bChanged = true;
			}

			if (m_transform.lossyScale != m_currentScale)
			{
				m_currentScale = m_transform.lossyScale;
				bChanged = true;
			}

			if (m_transform.eulerAngles != m_currentRotation)
			{
				m_currentRotation = m_transform.eulerAngles;
				bChanged = true;
			}

			if (bChanged)
			{
				CalcPlane();
				CalcHitBox();
			}
		}

		/// <summary>
		/// Corner buffer reused by CalcPlane on every rebuild to avoid allocating.
		/// </summary>
		protected Vector3[] m_vecCorners = new Vector3[4];

		public virtual void OnTouchDown(UITouch touch, Vector3 vecPosRel)
		{

			if (m_state == eUIButtonState.DISABLED || !m_enabled)
			{
				return;
			}

			if (m_state == eUIButtonState.SELECT && m_blockInputOnSelect)
			{
				return;
			}

			// The same touch is recorded only once in m_touchList.
			bool bFound = false;
			for (int i =0; i < m_touchList.Count; i++)
			{
				if (touch == m_touchList[i])
				{
					bFound = true;
				}
			}

			if (!bFound)
			{
				m_touchList.Add(touch);
			}

			m_vecInputPos = vecPosRel;

			OnDown(touch);
		}

		public virtual void OnTouchHold(UITouch touch, Vector3 vecPosRel)
		{
			if (m_state == eUIButtonState.DISABLED || !m_enabled)
			{
				return;
			}

			// A hold only matters for a NORMAL button with m_bCanStartOutside; an existing press
			// is followed by Run instead.
			if (m_state == eUIButtonState.DOWN)
			{
				
			}
			else if (m_state == eUIButtonState.NORMAL && m_bCanStartOutside)
			{
				m_vecInputPos = vecPosRel;
				OnDown(touch);
			}
		}

		public virtual void OnTouchHover(UITouch touch, Vector3 vecPosRel)
		{
			if (m_state == eUIButtonState.DISABLED || !m_enabled)
			{
				return;
			}
			
			if (m_state == eUIButtonState.SELECT && m_blockInputOnSelect)
			{
				return;
			}

			// Hover starts only from NORMAL; while already OVER it just updates the input
			// position.
			if (m_state == eUIButtonState.NORMAL)
			{
				m_touch = touch;
				OnOver();
			}
			else if (m_state == eUIButtonState.OVER)
			{
				m_vecInputPos = vecPosRel;
			}
		}

		public bool HitTest(Vector2 vecRelPos)
		{
			// The box is the RectTransform's local rect, so with a centred pivot a 100x40 button
			// contains x from -50 to 50 and y from -20 to 20.
			return m_hitBox.Contains(vecRelPos);
		}

		public Vector2 GetInputPos()
		{
			return m_vecInputPos;
		}

		public float GetTimeDown()
		{
			// Measured from the last press start, so after release it keeps growing.
			return Time.time - m_timeLastInitDown;
		}

		//========================================================================================================
		public void SetEventSystem(CmtUIEventSystem eventSystem)
		{
			// Moves registration from the old event system to the new one; passing null just
			// detaches the button.
			if (m_eventSystem != null)
			{
				m_eventSystem.RemoveElement(this);
			}

			m_eventSystem = eventSystem;

			if (m_eventSystem != null)
			{
				m_eventSystem.AddElement(this);
			}
		}

		public void SetState(eUIButtonState state)
		{
			if (m_state == state)
			{
				return;
			}

			// The outgoing visual state is ended before the new one is looked up.
			if (m_buttonStateCurrent != null)
			{
				m_buttonStateCurrent.End();
			}

			m_state = state;

			// Every entry whose State matches is started in turn, and the last match stays
			// current.
			for (int i = 0; i < m_buttonStates.Count; i++)
			{
				if (m_buttonStates[i].State == m_state)
				{
					m_buttonStateCurrent = m_buttonStates[i];
					m_buttonStateCurrent.Start();
				}
			}
		}

		public void SetColor(Color color)
		{
			m_color = color;
			if (m_spriteRenderer != null)
			{
				m_spriteRenderer.color = color;
			}

			if (m_uiSprite != null)
			{
				m_uiSprite.Color = color;
			}
		}

		[System.Obsolete("Use property:Enabled or SetState(eState.DISABLED)")]
		public void SetEnabled(bool enabled)
		{
			if (enabled)
			{
				SetState(eUIButtonState.NORMAL);	
			}
			else
			{
				SetState(eUIButtonState.DISABLED);
			}
		}
		
		public void SetVisible(bool visible)
		{
			gameObject.SetActive(visible);
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void CalcHitBox()
		{
			if (m_rectTransform != null)
				m_hitBox = m_rectTransform.rect;
		}

		public void CalcPlane()
		{		
			// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so the plane
			// passes through the first three; m_rectTransform must already be set by Init.
			m_rectTransform.GetWorldCorners(m_vecCorners);
			m_plane = new Plane(m_vecCorners[0], m_vecCorners[1], m_vecCorners[2]);
		}

		public void AddState(CmtUIButtonState state)
		{
			m_buttonStates.Add(state);
		}

		public void AddInputDelegate(CmtUIInputDelegate del)
		{
			m_inputDelegates.Add(del);
		}

		/// <summary>
		/// Returns the wrapper so the caller can later hand it to RemoveInputDelegate.
		/// </summary>
		public CmtUIInputDelegate AddInputDelegate(eEventType eventType, Action callback)
		{
			CmtUIInputDelegate uiDelegate = new CmtUIInputDelegate(eventType, callback);
			AddInputDelegate(uiDelegate);
			return uiDelegate;
		}

		public CmtUIInputDelegate AddInputDelegate<T>(eEventType eventType, Action<T> callback, T args)
		{
			CmtUIInputDelegate<T> uiDelegate = new CmtUIInputDelegate<T>(eventType, callback, args);
			AddInputDelegate(uiDelegate);
			return uiDelegate;
		}
		
		public void RemoveInputDelegate(CmtUIInputDelegate del)
		{
			m_inputDelegates.Remove(del);
		}

		protected void InitDelegates()
		{
			// The list is created if missing, and each delegate present at Init gets its Init
			// call.
			if (m_inputDelegates == null)
			{
				m_inputDelegates = new List<CmtUIInputDelegate>();
			}

			for (int i = 0; i < m_inputDelegates.Count; i++)
			{
				CmtUIInputDelegate del = m_inputDelegates[i];
				del.Init();	
			}
		}

		protected virtual void OnOver()
		{
			SetState(eUIButtonState.OVER);

			if (m_soundOnOver != null)
			{
				CmtAudioManager.Play2D(m_soundOnOver);
			}

			CallDelegates(eEventType.OVER);
		}

		protected virtual void OnOverOut()
		{
			SetState(eUIButtonState.NORMAL);

			CallDelegates(eEventType.OVEROUT);
		}

		protected virtual void OnDown(UITouch touch)
		{
			// Stores the touch before OnDown so that Run can poll it while DOWN.
			m_touch = touch;
			OnDown();	
		}

		protected virtual void OnDown()
		{
			SetState(eUIButtonState.DOWN);
			m_bCanTap = true;

			m_timeLastInitDown = Time.time;

			// E.g. with m_timeLastTap at 3.0 and a press at 3.3, 0.3 <= 0.5 so TAPDOWN fires
			// before PRESS.
			if (Time.time - m_timeLastTap <= m_timeToTapDown)
			{
				OnTapDown();
			}

			if (m_soundOnPress != null)
			{
				CmtAudioManager.Play2D(m_soundOnPress);
			}

			CallDelegates(eEventType.INPUT);
			CallDelegates(eEventType.PRESS);

			// Recorded after the caller set m_vecInputPos, so drift in Run is measured from the
			// actual press point.
			m_vecTouchStart = m_vecInputPos;
		}

		protected virtual void OnTapDown()
		{
			CallDelegates(eEventType.TAPDOWN);
			CallDelegates(eEventType.INPUT);
		}

		protected virtual void OnCancel()
		{
			// Fires INPUT, CANCEL and then RELEASE, so RELEASE listeners also see cancelled
			// presses.
			SetState(eUIButtonState.NORMAL);
			m_bCanTap = false;
			m_bLongPress = false;
			
			CallDelegates(eEventType.INPUT);
			CallDelegates(eEventType.CANCEL);
			CallDelegates(eEventType.RELEASE);
		}

		protected virtual void OnRelease()
		{
			// OnClick runs before m_bCanTap is cleared because it checks that flag to decide on a
			// tap.
			if (HitTest(m_vecInputPos))
			{
				OnClick();
			}
			else
			{
				SetState(eUIButtonState.NORMAL);
			}
				
			m_bCanTap = false;
			m_bLongPress = false;
			
			CallDelegates(eEventType.INPUT);
			CallDelegates(eEventType.RELEASE);
		}

		protected virtual void OnClick()
		{
			SetState(eUIButtonState.SELECT);
			// Run executes immediately, so when no visual state is transitioning SELECT already
			// ends and SELECT_END fires before the CLICK delegates.
			Update();

			if (m_soundOnClick != null)
			{
				CmtAudioManager.Play2D(m_soundOnClick);
			}
			
			CallDelegates(eEventType.INPUT);
			CallDelegates(eEventType.CLICK);

			// E.g. press at 2.0 s and release at 2.6 s gives 0.6 <= 1.0, so with no drift a TAP
			// follows the click.
			if (Time.time - m_timeLastInitDown <= m_timeToTap)
			{
				if (m_bCanTap)
				{
					OnTap();
				}
			}
		}

		protected virtual void OnTap()
		{
			CallDelegates(eEventType.INPUT);
			CallDelegates(eEventType.TAP);

			// OnDown compares against this to fire TAPDOWN.
			m_timeLastTap = Time.time;
		}

		protected virtual void OnLongPress()
		{
			m_bLongPress = true;

			CallDelegates(eEventType.INPUT);
			CallDelegates(eEventType.LONGPRESS);
		}

		protected virtual void OnSelectDone()
		{
			SetState(eUIButtonState.NORMAL);

			CallDelegates(eEventType.SELECT_END);
		}

		protected void CallDelegates(eEventType eventType)
		{
			for (int i = 0; i < m_inputDelegates.Count; i++)
			{
				if (m_inputDelegates[i].EventType == eventType)
				{
					// A fresh event is built for each matching delegate.
					SmtUIInputEvent ev = new SmtUIInputEvent(eventType, gameObject);
					if (m_inputDelegates[i].Delay <= 0)
					{
						m_inputDelegates[i].Call(ev);
					}
					else
					{
						// Delayed calls run in a coroutine, and Unity stops coroutines when the
						// GameObject is deactivated, which drops the pending call.
						StartCoroutine(DelayedCall(m_inputDelegates[i], ev));
					}
				}
			}
		}

		protected IEnumerator DelayedCall(CmtUIInputDelegate inputDelegate, SmtUIInputEvent inputEvent)
		{
			float timeElapsed = 0.0f;

			// Counts scaled frame time; e.g. a Delay of 0.25 at 60 fps takes about 15 frames.
			while (timeElapsed < inputDelegate.Delay)
			{
				timeElapsed += Time.deltaTime;
				yield return null;
			}

			inputDelegate.Call(inputEvent);
			yield break;
		}

		protected IEnumerator UITransition(CmtUITransition transition)
		{
			// Waits a frame before each Update step and stops once the transition reports it is
			// done.
			while (transition.IsTransitioning)
			{
				yield return null;
				transition.Update(Time.deltaTime);
			}
		}
	}
}
