using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace prironor.act
{
	// New Action system
	public class CmtActionPlayer : MonoBehaviour
	{
		protected bool m_initialized;

		protected CmtActionQueue m_mainQueue; 

		protected static CmtActionPlayer m_instance;
		public CmtActionQueue Queue{ get { return m_mainQueue; } }

		#region Instance 
		/// <summary>
		/// Lazily resolves the singleton: an existing scene instance is used first, otherwise a new
		/// GameObject carrying this component is created, and either way Init runs before it is
		/// returned.
		/// </summary>
		public static CmtActionPlayer Instance
		{
			get
			{
				// Find Instance
				if( m_instance == null )
				{
					m_instance = FindObjectOfType( typeof(CmtActionPlayer) ) as CmtActionPlayer;
					if(m_instance == null)
					{
						Debug.LogWarning("No Instance found");

						m_instance = new GameObject("CmtActionPlayer").AddComponent< CmtActionPlayer >();
					}

					m_instance.Init();
				}
					
				return m_instance;
				
			}
		}
		
		public void Awake()
		{
			Init();
		}
		
		public void OnDestroy()
		{
			Term();
		}
		#endregion

		/// <summary>
		/// Idempotent; only the first instance claims the singleton and creates the queue, so a
		/// second component is destroyed here and keeps no queue. A player that Instance registered
		/// before its own Awake ran is that first one.
		/// </summary>
		public void Init()
		{
			if( m_initialized == true )
				return;

			if(m_instance == null || m_instance == this)
			{
				m_instance = this;
			}
			else
			{
				Debug.LogWarning("Duplicate Action player instance, Destroying...");
				Destroy(this);
				return;
			}

			// Create Queue
			m_mainQueue = new CmtActionQueue();
			
			m_initialized = true;

		}
		
		/// <summary>
		/// Clears the singleton so the next Instance access finds or creates a fresh player.
		/// </summary>
		public void Term()
		{
			if( m_initialized == false )
				return;
			
			m_initialized = false;
			m_instance = null;


		}

		/// <summary>
		/// Drives the whole main queue once per frame; a duplicate that destroyed itself has a null
		/// queue.
		/// </summary>
		public void Update()
		{
			m_mainQueue.Update();
		}


		// external interface
		public void AddEvent( CmtActionEvent actEvent )
		{
			m_mainQueue.EnqueueEvent( actEvent );
		}

	}

} // end of namespace
