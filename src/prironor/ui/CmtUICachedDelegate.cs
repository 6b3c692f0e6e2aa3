/*
 * Binds a method named in the inspector to a target component through reflection and caches it as
 * a typed delegate, so later calls skip the lookup. eMode picks both which overload is accepted
 * and which serialized argument is passed. GetDelegate builds the delegate, while Call,
 * Call(object[]) and CallInputEvent each build it lazily on first use and then invoke it.
 * Delegates built in code through the constructor are marked Custom and are invoked dynamically
 * with their stored arguments.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace prironor.ui
{
	[System.Serializable]
	public class CmtUICachedDelegate : ImtUIDelegate
	{
		[System.Serializable] public enum eMode
		{
			Void,
			Object,
			Int,
			Float,
			String,
			Bool,
			InputEvent,
			Custom
		}

		/// <summary>
		/// Last delegate built or passed in; null means no match has been found yet.
		/// </summary>
		protected Delegate cachedDelegate;

		[SerializeField] protected MonoBehaviour m_target;
		[SerializeField] protected string m_methodName;
		[SerializeField] protected eMode m_mode;
		[SerializeField] protected GameObject m_targetGameObject;
		/// <summary>
		/// When set, replaces m_target as the object whose methods are searched.
		/// </summary>
		[SerializeField][HideInInspector] protected MonoBehaviour m_targetComponent;

		[SerializeField] protected UnityEngine.Object m_objectArgument;
		[SerializeField] protected int m_intArgument;
		[SerializeField] protected float m_floatArgument;
		[SerializeField] protected string m_stringArgument;
		[SerializeField] protected bool m_boolArgument;

		/// <summary>
		/// Argument array for Custom mode, set by the constructor.
		/// </summary>
		protected object[] m_args;

		/// <summary>
		/// Typed copies of cachedDelegate, filled for the matching mode, so Call can invoke them
		/// directly rather than through DynamicInvoke.
		/// </summary>
		protected Action m_actionVoid;
		protected Action<int> m_actionInt;
		protected Action<float> m_actionFloat;
		protected Action<bool> m_actionBool;
		protected Action<string> m_actionString;
		protected Action<UnityEngine.Object> m_actionObj;
		protected Action<SmtUIInputEvent> m_actionInputEvent;

		public CmtUICachedDelegate (Delegate del, object[] args)
		{
			cachedDelegate = del;
			m_args = args;
			m_mode = eMode.Custom;
		} 

		public eMode Mode
		{
			get {
				return m_mode;
			} 
		}

		/// <summary>
		/// Searches public and non-public instance methods named m_methodName for a signature that
		/// fits m_mode. Void needs no parameters; the other modes need one int, float, string,
		/// bool, UnityEngine.Object or SmtUIInputEvent parameter; a single object[] parameter is
		/// accepted in any mode. Only a Void match stops the search, so with several other matches
		/// the last one found wins. Logs a warning and returns null when nothing fits.
		/// </summary>
		public Delegate GetDelegate ()
		{
			if (m_target == null)
				return null;

			Type type = m_target.GetType();
			
			if (m_targetComponent != null)
			{
				type = m_targetComponent.GetType();
				// The component also becomes the stored target, so the delegate below is bound to
				// it.
				m_target = m_targetComponent;
			}
			
			MethodInfo[] methods = type.GetMethods(
				BindingFlags.Public |
				BindingFlags.Instance |
				BindingFlags.NonPublic);
			
			if (methods.Length == 0)
			{
				Debug.LogWarning("Method not found: "+type+" "+m_methodName);
				return null;
			}
			
			for (int i=0; i<methods.Length; i++)
			{
				MethodInfo method = methods[i];
				
				if (method.Name == m_methodName)
				{
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length == 0)
					{
						if (m_mode == eMode.Void)
						{
							cachedDelegate = Delegate.CreateDelegate(typeof(Action), m_target, method);
							m_actionVoid = cachedDelegate as Action;
							break;
						}
					}
					else if (parameters.Length == 1)
					{
						Type paramType = parameters[0].ParameterType;
						if (paramType == typeof(int) && m_mode == eMode.Int)
						{
							cachedDelegate = Delegate.CreateDelegate(typeof(Action<int>), m_target, method);
							m_actionInt = cachedDelegate as Action<int>;
						}
						else if (paramType == typeof(float) && m_mode == eMode.Float)
						{
							cachedDelegate = Delegate.CreateDelegate(typeof(Action<float>), m_target, method);
							m_actionFloat = cachedDelegate as Action<float>;
						}
						else if (paramType == typeof(string) && m_mode == eMode.String)
						{
							cachedDelegate = Delegate.CreateDelegate(typeof(Action<string>), m_target, method);
							m_actionString = cachedDelegate as Action<string>;
						}
						else if (paramType == typeof(bool) && m_mode == eMode.Bool)
						{
							cachedDelegate = Delegate.CreateDelegate(typeof(Action<bool>), m_target, method);
							m_actionBool = cachedDelegate as Action<bool>;
						}
						else if (paramType == typeof(UnityEngine.Object) && m_mode == eMode.Object)
						{
							cachedDelegate = Delegate.CreateDelegate(typeof(Action<UnityEngine.Object>), m_target, method);
							m_actionObj = cachedDelegate as Action<UnityEngine.Object>;
						}
						else if (paramType == typeof(SmtUIInputEvent) && m_mode == eMode.InputEvent)
						{
							cachedDelegate = Delegate.CreateDelegate(typeof(Action<SmtUIInputEvent>), m_target, method);
							m_actionInputEvent = cachedDelegate as Action<SmtUIInputEvent>;
						}
						else if (paramType == typeof(object[]))
						{
							// An overload taking another type is passed over.
							cachedDelegate = Delegate.CreateDelegate(typeof(Action<object[]>), m_target, method);
						}
					}
				}
			}
			
			if (cachedDelegate == null)
			{
				Debug.LogWarning("Method not found: "+type+" "+m_methodName);
			}
			
			return cachedDelegate;
		}
		
		
		/// <summary>
		/// For InputEvent mode nothing is invoked here; CallInputEvent is the entry point that
		/// carries the event.
		/// </summary>
		public void Call()
		{	
			if (cachedDelegate == null) {
				cachedDelegate = GetDelegate();
			}
			
			if (cachedDelegate == null) return;

			switch (m_mode)
			{
			case eMode.Void:
				m_actionVoid();
				break;

			case eMode.Int:
				m_actionInt(m_intArgument);
				break;

			case eMode.Float:
				m_actionFloat(m_floatArgument);
				break;

			case eMode.String:
				m_actionString(m_stringArgument);
				break;

			case eMode.Bool:
				m_actionBool(m_boolArgument);
				break;

			case eMode.Object:
				m_actionObj(m_objectArgument);
				break;

			case eMode.InputEvent:
				break; 

			case eMode.Custom:
				cachedDelegate.DynamicInvoke(m_args);
				break;

			}
		}

		/// <summary>
		/// Skips the mode switch and hands args to whatever delegate was found or supplied.
		/// </summary>
		public void Call(object[] args)
		{	
			if (cachedDelegate == null) {
				cachedDelegate = GetDelegate();
			}
			
			if (cachedDelegate == null) return;
			
			cachedDelegate.DynamicInvoke(args);
		}


		public void CallInputEvent(SmtUIInputEvent inputEvent)
		{	
			if (cachedDelegate == null) {
				cachedDelegate = GetDelegate();
			}

			if (cachedDelegate == null) return;

			m_actionInputEvent(inputEvent);
		}
	}
}
