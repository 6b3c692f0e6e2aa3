using System;
using System.Collections.Generic;
using UnityEngine;

namespace prironor.state
{
	/// <summary>
	/// A state of a state machine: it starts, runs, ends, and lists the transitions that lead out
	/// of it, tried in order.
	/// </summary>
	[Serializable]
	public class CmtState : ImtState
	{
		[SerializeField] protected int m_id;
		[SerializeField] protected string m_name = string.Empty;
		[SerializeField] protected List<CmtStateTransition> m_transitions = new List<CmtStateTransition>();

		protected bool m_started;
		protected float m_timeElapsed;

		public int Id { get { return m_id; } }
		public string Name { get { return m_name; } }
		public List<CmtStateTransition> Transitions { get { return m_transitions; } }

		public virtual void Start()
		{
			m_started = true;
			m_timeElapsed = 0f;
		}

		public virtual void Run()
		{
		}

		public virtual void End()
		{
			m_started = false;
		}

		/// <summary>
		/// A state with nothing to do is ended as soon as it has started.
		/// </summary>
		public virtual bool IsEnd()
		{
			return m_started;
		}
	}
}
