////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// UI行為可能
/// </summary>
////////////////////////////////////////////////////////////////////////////////
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using prironor.ui;
namespace prironor.ui
{
	public class CmtUIInteractable : MonoBehaviour, ImtUIInteractable
	{		
		//SERIALIZED FIELDS---------------------
		[SerializeField]
		protected bool				m_canDownFromOutside	= false;
		[SerializeField]
		protected bool				m_drawHitBox			= true;
		[SerializeField]
		protected bool				m_enabled				= true;
		[SerializeField]
		protected CmtUIEventSystem	m_eventSystem;
		
		protected bool				m_initialized		= false;
		protected RectTransform		m_rectTransform;
		protected Rect				m_hitBox;
		protected Transform			m_transform;
		protected Plane 			m_plane;
		protected Vector3[]			m_vecCorners		= new Vector3[4];
		
		/// <summary>
		/// NORMAL, OVER or DOWN. The OnTouch handlers and Run move between these states, and
		/// delegates fire on the changes.
		/// </summary>
		protected eUIInteractableState		m_state 			= eUIInteractableState.NORMAL;
		/// <summary>
		/// Touch tracked while OVER or DOWN. Every handler that returns to NORMAL clears it.
		/// </summary>
		protected UITouch					m_touch				= null;
		/// <summary>
		/// Positions relative to this element, as passed in by the event system. The release click
		/// test checks m_vecInputPos.
		/// </summary>
		protected Vector3					m_vecInputStartPos;
		protected Vector3					m_vecInputPos;
		/// <summary>
		/// Last world position, lossy scale and Euler angles seen by Run, used to detect movement.
		/// </summary>
		protected Vector3                   m_currentPosition;
		protected Vector3                   m_currentScale;
		protected Vector3                   m_currentRotation;		
		protected List<CmtUIInputDelegate>	m_inputDelegates	= new List<CmtUIInputDelegate>();
		
		//PUBLIC MEMBERS------------------------
		#region ImtUIInteractable
		public Rect	Hitbox			{ get { return m_hitBox; } }
		public Transform Transform	{ get { return m_transform; }}
		public Plane Plane			{ get { return m_plane; }}
		public bool	Active			{ get { return gameObject.activeInHierarchy; } }
		public bool	Enabled				
		{ 
			get { return m_enabled; } 
			set { m_enabled = value; }
		}
		#endregion ImtUIInteractable
		
		//UNITY METHODS-------------------------
		public void Awake()
		{
			Init();
		}
		
		public void Update()
		{
			Run();
		}
		
		//DRAW FOR DEBUGGING--------------------
		public void OnDrawGizmos()
		{
			// Fetched here because gizmos draw in the editor, where Awake may not have run.
			m_rectTransform = GetComponent <RectTransform>();
			if(m_drawHitBox){
				CmtGizmos.DefaultColor = Color.green;
				CmtGizmos.DrawRectTransform( m_rectTransform );
			}
		}
		
		
		//ImtUIInteractable 	----------------------------------------------
		public virtual void Init()
		{
			if(m_initialized){
				return;
			}
			
			//Get Rect Components
			m_rectTransform = GetComponent <RectTransform>();
			// Added when missing, because the plane and hit box are built from it.
			if(m_rectTransform == null ){
				m_rectTransform = gameObject.AddComponent<RectTransform>();
			}
			m_transform = transform;
			
			//Assign A Event System
			if( m_eventSystem == null )
			{
				// With no event system assigned in the inspector, the shared instance is used.
				m_eventSystem = CmtUIEventSystem.Instance;
			}
			
			m_eventSystem.AddElement(this);
			
			//Calculate Hit Box---------
			CalcPlane();
			// Computed once here. Run rebuilds both whenever the transform changes.
			CalcHitBox();
			
			m_initialized = true;
		}
		
		public virtual void	Run()
		{
			//Handle Touches
			if( m_state == eUIInteractableState.DOWN)
			{
				// While pressed, an ended or canceled touch releases the element and any other
				// phase updates the input position. A lost touch also releases.
				if(m_touch != null)
				{
					if( m_touch.phase == eTouchPhase.Ended || m_touch.phase == eTouchPhase.Canceled){
						OnRelease(m_touch);
					}
					else{
						OnUpdate(m_touch);
					}
				}
				else{
					OnRelease(null);
				}
			}
			else if(m_state == eUIInteractableState.OVER){
				// While hovered, this ray tests the tracked touch position and leaves the hover
				// when another element or nothing is hit.
				CmtUIEventSystem.UIHit uiHit = m_eventSystem.RayTest( m_touch.position);
				if(uiHit.element != null){
					if ((object) uiHit.element != (object) this){
						OnOverOut(m_touch);
					}
				}
				else{
					OnOverOut(m_touch);
				}
			}
			
			//Update Transform if Moved
			bool moved = false;
			// The caches start at zero, so the first Run with any non-zero scale counts as a move
			// and rebuilds.
			if( m_transform.position != m_currentPosition)
			{
				m_currentPosition = m_transform.position;
				moved = true;
			}
			if( m_transform.lossyScale != m_currentScale)
			{
				m_currentScale = m_transform.lossyScale;
				moved = true;
			}
			if( m_transform.eulerAngles != m_currentRotation)
			{
				m_currentRotation = m_transform.eulerAngles;
				moved = true;
			}
			
			if(moved)
			{
				CalcPlane();
				CalcHitBox();
			}
			
		}
		
		public virtual void OnTouchDown(UITouch touch, Vector3 vecPosRel)
		{
			if(!m_enabled){
				return;
			}
			// Pressing works from NORMAL or OVER. A second down while already DOWN is ignored.
			if(m_state == eUIInteractableState.NORMAL || m_state == eUIInteractableState.OVER){
				m_vecInputPos = vecPosRel;
				m_vecInputStartPos = vecPosRel;
				OnDown(touch);
			}
		}
		
		public virtual void OnTouchHold(UITouch touch, Vector3 vecPosRel)
		{
			if(!m_enabled){
				return;
			}
			// A held touch from outside presses the element only when m_canDownFromOutside is set.
			// While DOWN, a hold just tracks the position for the click test.
			if(m_state == eUIInteractableState.NORMAL){
				if(m_canDownFromOutside){
					m_vecInputPos = vecPosRel;
					m_vecInputStartPos = vecPosRel;
					OnDown(touch);	
				}
			}
			else if(m_state == eUIInteractableState.DOWN)
			{
				m_vecInputPos = vecPosRel;
			}
		}
		
		public virtual void OnTouchHover(UITouch touch, Vector3 vecPosRel)
		{
			if(!m_enabled){
				return;
			}
			// Hover takes effect only from NORMAL, so it never interrupts a press.
			if(m_state == eUIInteractableState.NORMAL){
				m_vecInputPos = vecPosRel;
				OnOver(touch);
			}
		}
		
		//TEST FOR UI TOUCHES--------------
		public bool HitTest( Vector2 vecRelPos)
		{
			// Checks against the RectTransform's local rect, so the position must be in this
			// element's local space, measured from its pivot.
			return m_hitBox.Contains(vecRelPos);
		}
		
		//HIT DETERMINATION CALC
		public void CalcHitBox()
		{
			if( m_rectTransform != null ){
				// Without a RectTransform, the previous hit box is kept.
				m_hitBox = m_rectTransform.rect;
			}
		}
		
		//PLANE FOR UI
		public void CalcPlane()
		{
			// The first three world corners span the element's face, which gives the plane.
			m_rectTransform.GetWorldCorners(m_vecCorners);
			m_plane = new Plane( m_vecCorners[0], 
						m_vecCorners[1],
						m_vecCorners[2]);
		}
		
		//------------------------------------------------------
		#region DELEGATE CONTROL FUNCTIONS -------
		public void AddInputDelegate( CmtUIInputDelegate del ){
			// Duplicates are allowed and each copy fires. Removal drops only the first matching
			// entry.
			m_inputDelegates.Add(del);	
		}
		
		public CmtUIInputDelegate AddInputDelegate( eEventType eventType, System.Action callback ) 
		{
			CmtUIInputDelegate del = new CmtUIInputDelegate( eventType, callback );
			AddInputDelegate(del);
			return del;
		}
		
		public CmtUIInputDelegate AddInputDelegate<T>( eEventType eventType ,System.Action<T> callback, T args )
		{
			// Zero delay, so these delegates run immediately when their event fires.
			CmtUIInputDelegate del = new CmtUIInputDelegate<T>( eventType, callback, args, 0.0f );
			AddInputDelegate(del);
			return del;
		}
		
		public void RemoveInputDelegate( CmtUIInputDelegate del){
			m_inputDelegates.Remove(del);
		}
		
		#endregion
		//------------------------------------------------------
		
		//OVERRIDDEN STATE HANDLERS-----------------------------
		protected virtual void OnDown( UITouch touch )
		{
			m_touch = touch;
			m_state = eUIInteractableState.DOWN;
			CallDelegates( eEventType.PRESS );
		}
		
		protected virtual void OnRelease( UITouch touch )
		{
			// The click test uses the last input position, which OnUpdate follows outside the hit box too.
			if( HitTest((Vector2) m_vecInputPos) )
			{
				OnClick();
			}
			else
			{
				// A release outside the hit box returns to NORMAL without a click. Either way,
				// RELEASE fires after any CLICK.
				m_state = eUIInteractableState.NORMAL;
			}
			m_touch = null;
			CallDelegates( eEventType.RELEASE );
		}
		
		protected virtual void OnOver( UITouch touch )
		{
			m_touch = touch;
			m_state = eUIInteractableState.OVER;
			CallDelegates( eEventType.OVER );
		}
		
		protected virtual void OnOverOut( UITouch touch )
		{
			m_touch = null;
			m_state = eUIInteractableState.NORMAL;
			CallDelegates( eEventType.OVEROUT );
		}
		
		protected virtual void OnCancel( UITouch touch )
		{
			// Resets the state without firing any delegate.
			m_touch = null;
			m_state = eUIInteractableState.NORMAL;
		}
		
		protected virtual void OnUpdate( UITouch touch )
		{
			// Ray tests against this element only, so the position keeps following the touch after
			// it leaves the hit box.
			m_vecInputPos = m_eventSystem.RayTest( touch.position, this ).vecPosRel;
		}
		
		protected virtual void OnClick()
		{
			m_touch = null;
			m_state = eUIInteractableState.NORMAL;
			CallDelegates( eEventType.CLICK );
		}
		//------------------------------------------------------
		protected void CallDelegates( eEventType eventType )
		{
			//Iterate through delegates
			for( int i = 0; i < m_inputDelegates.Count; i++)
			{
				// Count is read on each pass, so a delegate that a callback adds for the same
				// event is also reached in this loop. Each match gets its own event object.
				if( m_inputDelegates[i].EventType == eventType )
				{
					SmtUIInputEvent inputEvent = new SmtUIInputEvent(eventType, gameObject);
					//Call Immediately or Delayed.
					if(m_inputDelegates[i].Delay <= 0.0f)
					{
						m_inputDelegates[i].Call(inputEvent);
					}
					else
					{
						// A positive delay defers the call to a coroutine owned by this component.
						StartCoroutine( DelayedCall(m_inputDelegates[i], inputEvent) );		
					}
				}
			}          
		}
		
		protected  IEnumerator DelayedCall( CmtUIInputDelegate inputDelegate, SmtUIInputEvent inputEvent)
		{
			// Frame times accumulate, so the call waits at least one frame and runs on the first
			// frame the total reaches Delay: 0.1 s at 60 fps takes six or seven frames. The
			// coroutine stops if this object is deactivated or destroyed.
			float timeElapsed = 0.0f;
			while( timeElapsed < inputDelegate.Delay ){
				timeElapsed += Time.deltaTime;
				yield return null;
			}
			inputDelegate.Call(inputEvent);
		}
		//------------------------------------------------------
	}
}
