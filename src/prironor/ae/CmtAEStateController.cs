using UnityEngine;
using System;
using System.Collections.Generic;
using prironor.state;

namespace prironor.ae
{
	/// <summary>
	/// Switches between AE states on flags and triggers; each frame runs the current state, then
	/// takes the first transition whose conditions pass.
	/// </summary>
	public class CmtAEStateController : MonoBehaviour, ImtStateMachine
	{
		#region vars
		// list of all states
		[SerializeField]
		protected List<CmtAEState> m_listState;
		
		protected CmtAEState m_aeStateCurrent;

		protected Dictionary<string, bool> m_flagDict = new Dictionary<string, bool>();
		protected Dictionary<string, bool> m_triggerDict = new Dictionary<string, bool>();

		protected bool m_initialized;

		[SerializeField]
		protected int m_initStateId;

		[SerializeField]
		protected int m_currentStateId;

		// quick access id to state
		protected Dictionary<string, CmtAEState> m_dictState;

		public CmtAEState AEStateCurrent{ get{ return m_aeStateCurrent; } }

		#endregion
		
		#region unity loop
		public void Awake()
		{
			Init();
		}

		public void Update()
		{
			Run();
		}
		#endregion

		#region public-functions
		public void Init()
		{
			if( m_initialized == true )
				return;
			
			// Optionally sort list (use binarySearch)
			m_dictState = new Dictionary<string, CmtAEState>();
			for (int i = 0; i < m_listState.Count; ++i )
			{
				string stateName = m_listState[ i ].Name;
				// Empty or duplicate names fall back to the list index as the key, so later
				// duplicates get keyed by position.
				if( stateName == string.Empty || m_dictState.ContainsKey( stateName ) )
				{
					stateName = i.ToString();
				}
				
				m_dictState.Add( stateName, m_listState[ i ] );
				
				m_listState[ i ].Init();
				
			}
			
			m_initialized = true;


			
			// initial state
			m_currentStateId = m_initStateId;
			// The initial state is looked up but not started; Start runs only on a switch.
			m_aeStateCurrent = GetState( m_initStateId );
		}
		
		public void Run() {

			// step 1: fetch status
			// my state transitions didn't make sense, so
			// My transitions now tell the state machine what to do
			
			// step 2: run the current state
			if( m_aeStateCurrent != null){
				m_aeStateCurrent.Run();

				ImtState state = GetNextState();
				if( state != null )
				{
					SwitchState( state );
				}
			}
		}


		public void SwitchState( ImtState state )
		{
			SwitchState( (CmtAEState)state );
		}

		/// <summary>
		/// Unknown ids are ignored and the current state keeps running.
		/// </summary>
		public void SwitchState( int id)
		{
			if( m_initialized == false )
			{
				Init();
			}
			CmtAEState newState = GetState( id );

			if( newState != null )
			{
				SwitchState( newState );

			}
		}

		public void SwitchStateIdx( int idx)
		{
			if( idx < 0 || idx >= m_listState.Count )
				return;

			SwitchState( m_listState[ idx ] );
		}

		// change the state of the finite state machine
		public void SwitchState(CmtAEState state) 
		{
			//  if current state exists, end it
			if (m_aeStateCurrent != null)
			{
				m_aeStateCurrent.End();
			}

			// update next state
			m_aeStateCurrent = state;
			m_currentStateId = m_aeStateCurrent.Id;

			// start the new state
			m_aeStateCurrent.Start();
		}

		/// <summary>
		/// Advances by list order and wraps to the first; if the current state is not in the list,
		/// index 0 is used.
		/// </summary>
		public void NextState()
		{
			// switch to next state
			int nextIdx = 0;
			for( int i = 0; i < m_listState.Count; ++i )
			{
				if( m_listState[ i ] == m_aeStateCurrent )
				{
					nextIdx = i + 1;
					break;
				}
			}

			if( nextIdx >= m_listState.Count )
			{
				nextIdx = 0;
			}

			SwitchState( m_listState[ nextIdx  ] );
		}

		/// <summary>
		/// Linear search by Id; the first match wins when ids repeat.
		/// </summary>
		public CmtAEState GetState(int id )
		{
			for( int i = 0; i < m_listState.Count; ++i )
			{
				if( m_listState[ i ].Id == id)
				{
					return m_listState[ i ];
				}
			}

			return null;
		}

		public CmtAEState GetStateAtIdx( int idx )
		{
			if( m_listState.Count > idx && idx >= 0 )
			{
				return m_listState[ idx ];
			}

			return null;
		}

		public ImtState GetNextState()
		{
			// Transitions are checked in list order, so earlier ones take priority.
			if( m_aeStateCurrent != null )
			{
				for (int j = 0; j < m_aeStateCurrent.Transitions.Count; ++j)
				{
					if (m_aeStateCurrent.Transitions[j].CheckConditions(m_aeStateCurrent, this))
					{
						return GetState( m_aeStateCurrent.Transitions[j].TargetStateId );
					}
				}
			}
			
			return null;
		}
		
		// handle pause
		public void SetPause( bool pause )
		{
			if( AEStateCurrent != null )
			{
				AEStateCurrent.SetPause( pause );
			}
		}

		// close all state in controller
		public void EndAll()
		{
			for( int i = 0; i < m_listState.Count; ++i )
			{
				m_listState[ i ].End();
			}
		}
		#endregion
		
		#region flag and trigger functions
		/// <summary>
		/// Flags stay set once added; nothing shown clears them.
		/// </summary>
		public virtual bool CheckFlag(string flag)
		{
			
			if( m_flagDict.ContainsKey( flag ))
			{
				return true;
			}
			
			// no matching trigger(not satisfied)
			return false;
		}
		/// <summary>
		/// Triggers are consumed by a successful check, so only one check per set trigger passes.
		/// </summary>
		public virtual bool CheckTrigger(string trigger)
		{
			if( m_triggerDict.ContainsKey( trigger ))
			{
				m_triggerDict.Remove( trigger );				
				return true;
			}
			
			// no matching trigger(not satisfied)
			return false;
		}
		
		
		
		public virtual void SetFlag(string flag)
		{
			if( !m_flagDict.ContainsKey( flag ))
			{
				m_flagDict.Add( flag, true );
			}
		}
		
		public virtual void SetTrigger(string name)
		{
			if( !m_triggerDict.ContainsKey( name ))
			{
				m_triggerDict.Add( name, true );
			}
		}


		/// <summary>
		/// Keypad 0 cycles states for testing; nothing shown calls this.
		/// </summary>
		protected void DebugInput()
		{
			if( Input.GetKeyDown( KeyCode.Keypad0 ))
			{
				NextState();
			}
		}
		#endregion
	}

	
	// state is simple class that manages state of gameobjects
	[ Serializable ]
	public class CmtAEState : CmtState
	{
		[SerializeField]
		protected CmtAEController[]			m_aeList;
		[SerializeField]
		protected List< CmtAEStateEntry > 	m_stateAEEntry;


		public CmtAEController[] AEList { get { return m_aeList; } }
		public List<CmtAEStateEntry> StateEntryList { get { return m_stateAEEntry; } }

		// initialize things
		public void Init()
		{
			// initialize ae controllers which aren't included in entry list
			for( int i = 0; i < m_aeList.Length; ++i )
			{
				if( m_aeList[ i ] != null )
				{
					m_aeList[ i ].Init();
				}
			}

			// initialize stateentry list
			for( int i = 0; i< m_stateAEEntry.Count; ++i )
			{
				m_stateAEEntry[ i ].Init();
			}
		}

		// enter state : function called by controller
		public override void Start()
		{
			base.Start();

			// start all controllers
			for( int i = 0; i < m_aeList.Length; ++i )
			{
				if( m_aeList[ i ] != null )
				{
					m_aeList[ i ].Play();
				}
			}

			for( int i = 0; i < m_stateAEEntry.Count; ++i )
			{
				m_stateAEEntry[ i ].OnStart();
			}
		}
		
		// do what the state should do every tick
		// never used since framerates are unnecessary
		public override void Run()
		{
			
		}
		
		// exit state
		public override void End()
		{
			base.End();
			
			// stop all controllers
			for( int i = 0; i < m_aeList.Length; ++i )
			{
				if( m_aeList[ i ] != null )
				{
					// Stopped and then hidden explicitly, regardless of each controller's
					// HideOnEnd.
					m_aeList[ i ].Stop();
					m_aeList[ i ].SetVisible( false );
				}
			}

			for( int i = 0; i < m_stateAEEntry.Count; ++i )
			{
				m_stateAEEntry[ i ].OnEnd();
			}
		}


		/// <summary>
		/// Ends only when no listed controller and no entry controller is playing; looping
		/// controllers keep it from ending.
		/// </summary>
		public override bool IsEnd()
		{
			for( int i = 0; i < m_aeList.Length; ++i )
			{
				if( m_aeList[ i ] != null && m_aeList[ i ].IsPlaying() )
				{
					return false;

				}
			}

			for( int i = 0; i < m_stateAEEntry.Count; ++i )
			{
				if( m_stateAEEntry[ i ].AEController.IsPlaying() )
				{
					return false;
				}
			}

			// must-do-nothing state
			return true;
		}

		// handle pause
		public void SetPause( bool pause )
		{
			for( int i = 0; i < m_aeList.Length; ++i )
			{
				if( m_aeList[ i ] != null )
				{
					m_aeList[ i ].Pause( pause );
				}
			}
			for( int i = 0; i < m_stateAEEntry.Count; ++i )
			{
				m_stateAEEntry[i].AEController.Pause( pause );
			}
		}

	}

} // end of namespace
