/*
 * Holds the transitions that belong to one eUIButtonState and drives them as a group: each Start,
 * End and Update call is passed to every transition in list order. IsTransitioning reports whether
 * any of them is still running, so the owner can tell when the state's visuals have settled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace prironor.ui
{
	[System.Serializable]
	public class CmtUIButtonState {

		[SerializeField] protected eUIButtonState m_state;
		public eUIButtonState State { get { return m_state; } set { m_state = value; } }
		[SerializeField] protected List<CmtUITransition> m_transitions = new List<CmtUITransition>();

		/// <summary>
		/// An empty list reports false at once.
		/// </summary>
		public bool IsTransitioning
		{
			get
			{
				for (int i = 0; i < m_transitions.Count; i++)
				{
					if (m_transitions[i].IsTransitioning) return true;
				}
				return false;
			}
		}

		public List<CmtUITransition> Transitions
		{
			get { return m_transitions; }
		}

		public void Start(CmtUIButtonAdvanced element)
		{
			for (int i = 0; i < m_transitions.Count; i++)
			{
				m_transitions[i].Start(element);
			}
		}

		public void Start()
		{
			for (int i = 0; i < m_transitions.Count; i++)
			{
				m_transitions[i].Start();
			} 
		}

		public void End()
		{
			for (int i=0; i<m_transitions.Count; i++)
			{	
				m_transitions[i].End();
			}
		}

		public void AddTransition(CmtUITransition transition)
		{
			m_transitions.Add(transition);
		}

		public void Update(float deltaTime)
		{
			for (int i=0; i<m_transitions.Count; i++)
			{
				m_transitions[i].Update(deltaTime);
			}
		}

	}
} //namespace prironor.ui
