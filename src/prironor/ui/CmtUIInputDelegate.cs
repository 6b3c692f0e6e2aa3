/*
 * Pairs an eEventType with the code to run when that input event fires. The code is either a
 * serialized CmtUICachedDelegate set up in the inspector or an Action supplied in code, and a
 * delay value is stored for callers to read. Init resolves the cached delegate early, so the
 * reflection lookup is not paid on the first event.
 */
using UnityEngine;
using System;

namespace prironor.ui {

	[System.Serializable]
	public class CmtUIInputDelegate {

		[SerializeField] protected eEventType m_eventType;
		[SerializeField] protected float m_delay;
		[SerializeField] protected CmtUICachedDelegate m_cachedDelegate;

		public	eEventType EventType {
			get {
				return m_eventType;
			}
		}

		public	float Delay {
			get {
				return m_delay;
			}
		}

		public CmtUICachedDelegate CachedDelegate
		{
			get {
				return m_cachedDelegate;
			}
		}

		protected Action m_actionDelegate;
		protected object[] m_args;

		public CmtUIInputDelegate ()
		{
			m_args = new object[1];
		}
		
		public CmtUIInputDelegate (eEventType eventType, Action callback)
		{
			m_eventType = eventType;
			m_actionDelegate = callback;
		}

		public void Init()
		{
			if (m_cachedDelegate != null) {
				m_cachedDelegate.GetDelegate();
			}
		}

		/// <summary>
		/// The serialized delegate takes precedence over the code callback; InputEvent mode
		/// receives the event, and other modes use their stored arguments.
		/// </summary>
		public virtual void Call(SmtUIInputEvent inputEvent)
		{
			if (m_cachedDelegate != null) {	

				if (m_cachedDelegate.Mode == CmtUICachedDelegate.eMode.InputEvent) {
					m_cachedDelegate.CallInputEvent(inputEvent);
				}
				else {
					m_cachedDelegate.Call();
				}
				
			}
			else if (m_actionDelegate != null) {
				
				m_actionDelegate();
			}
		}
	}

	public class CmtUIInputDelegate<T> : CmtUIInputDelegate 
	{
		protected Action<T> m_actionCallbackGeneric;

		protected T m_actionArgs;
		
		public CmtUIInputDelegate (eEventType eventType, Action<T> callback, T args, float delay = 0)
		{
			m_eventType = eventType;
			m_actionCallbackGeneric = callback;
			m_actionArgs = args;
			m_delay = delay;
		} 

		/// <summary>
		/// When T is SmtUIInputEvent the incoming event itself is passed; otherwise the args stored
		/// at construction are.
		/// </summary>
		public override void Call(SmtUIInputEvent inputEvent)
		{
			if (typeof(T) == typeof(SmtUIInputEvent)) {
				m_actionCallbackGeneric((T)Convert.ChangeType(inputEvent, typeof(T)));
			} else {
				m_actionCallbackGeneric(m_actionArgs);
			}
		}
	}
}
