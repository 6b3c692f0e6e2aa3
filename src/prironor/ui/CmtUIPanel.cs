/*
 * Shows and hides a UI element through a small state machine. Show and Hide enter TO_SHOW or
 * TO_HIDE and start the matching transition, and Update advances that transition each frame. Once
 * the transition reports it is no longer running, the panel settles in SHOW or HIDE. Entering HIDE
 * deactivates the game object, and entering TO_SHOW reactivates it before the show transition
 * starts. The panel starts in SHOW, so an Init that switches to an initial state of SHOW does
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace prironor.ui
{//for interchangeable states. parent class to UIPanel instead of passing it around
	[ExecuteInEditMode]
	public class CmtUIPanel : CmtUIElementBase,ImtUIElement,ImtUITransitionable
	{
		[SerializeField]
		protected CmtUITransition m_transitionShow;
		[SerializeField]
		protected CmtUITransition m_transitionHide;
		
		
		[SerializeField]
		protected CmtUIPanel.eState m_initState;
		protected CmtUIPanel.eState m_state = CmtUIPanel.eState.SHOW;
		
		protected Coroutine m_transitionCoroutine;
		
		protected CmtUITransition m_currentTransition;
		
		protected List<ImtUIElement> m_listChildren;
		
		
		
		
		public enum eState
		{
			SHOW,
			TO_SHOW,
			HIDE,
			TO_HIDE,
			
			NUM
		}
		public CmtUIPanel.eState State{
			get{return m_state;}
		}
		public bool IsTransitioning{
			// Reads both transitions, so both must be assigned before this property is used.
			get{ return m_transitionHide.IsTransitioning || m_transitionShow.IsTransitioning; }
		}
		public override void Init()
		{
			if(m_initialized)
				return;
			base.Init();
			
			SwitchState(m_initState);
		}
		
		
		public void Update()
		{
			switch(m_state)
			{
			case CmtUIPanel.eState.TO_SHOW:
				// The state settles on the frame after the transition stops, not on the frame it
				// stops.
				if(!m_transitionShow.IsTransitioning)
				{
					SwitchState(CmtUIPanel.eState.SHOW);
				}
				else
				{
					m_transitionShow.Update(Time.deltaTime);
				}
				break;
			case CmtUIPanel.eState.TO_HIDE:
				if(!m_transitionHide.IsTransitioning)
				{
					SwitchState(CmtUIPanel.eState.HIDE);
				}
				else
				{
					m_transitionHide.Update(Time.deltaTime);
				}
				break;
			}
		}
		
		
		public void Show()
		{
			SwitchState(eState.TO_SHOW);
		}
		public void Hide()
		{
			SwitchState(eState.TO_HIDE);
		}
		
		public void Toggle()
		{
			// A panel still in its show transition counts as showing, so Toggle hides it.
			if(m_state == eState.SHOW || m_state == eState.TO_SHOW)
			{
				Hide();
			}
			else
			{
				Show();
			}
		}
		public void SetVisible(bool visible)
		{
			this.gameObject.SetActive(visible);
		}
		public bool IsShowing()
		{
			if(m_state == eState.SHOW || m_state == eState.TO_SHOW)
				return true;
			return false;
		}
		public void SetShowTransition(CmtUITransition transition)
		{
			m_transitionShow = transition;
		}
		public void SetHideTransition(CmtUITransition transition)
		{
			m_transitionHide = transition;
		}
		public void StartTransition(CmtUITransition transition)
		{
			// Any running transition is ended before the new one starts, so only one drives the
			// panel at a time.
			if(m_currentTransition != null)
			{
				m_currentTransition.End();
				m_currentTransition = null;
			}
			
			m_currentTransition = transition;
			m_currentTransition.Start(this);
		}
		
		
		public IEnumerator UITransition(CmtUITransition transition)
		{
			// Yields before each step, so the first Update happens on the next frame, and the loop
			// ends once the transition stops.
			while(transition.IsTransitioning)
			{
				yield return null;
				transition.Update(Time.deltaTime);
			}
		}
		
		
		protected void SwitchState(CmtUIPanel.eState state)
		{
			// Asking for the current state again restarts no transition.
			if(m_state == state)	//redundant call
				return;

			//cleanup
			
			switch(m_state)
			{
			case CmtUIPanel.eState.TO_SHOW:
				break;
			case CmtUIPanel.eState.TO_HIDE:
				break;
			}
			
			//transition
			m_state = state;
			switch(m_state)
			{
			case CmtUIPanel.eState.TO_SHOW:
				SetVisible(true);
				if(m_transitionShow != null)
				{
					StartTransition(m_transitionShow);
				}
				break;
			case CmtUIPanel.eState.TO_HIDE:
				if(m_transitionHide != null)
				{
					StartTransition(m_transitionHide);
				}
				break;
			case CmtUIPanel.eState.HIDE:
				// Hidden, the object is deactivated; showing activates it again.
				SetVisible(false);
				break;
			}
			
		}
		
		protected void GetSprites()
		{
		}
		
		
	}
}
