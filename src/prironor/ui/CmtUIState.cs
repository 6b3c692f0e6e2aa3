/*
 * A state from the shared state machine that also owns UI transitions. Starting it starts them on
 * a given element, updating steps them and adds to the elapsed time, and it counts as ended once
 * started with no transition still running.
 */
using UnityEngine;
using System.Collections.Generic;
using prironor.state;

namespace prironor.ui
{
	[System.Serializable]
	public class CmtUIState : CmtState
	{
		[SerializeField] protected List<CmtUITransition> m_uiTransitions;

		public bool IsTransitioning
		{
			get {
				for (int i = 0; i < m_uiTransitions.Count; i++)
				{
					if (m_uiTransitions[i].IsTransitioning) return true;
				}
				return false;
			}
		}

		public void Start(ImtUIElement element)
		{
			Start();

			for (int i = 0; i < m_uiTransitions.Count; i++)
			{
				m_uiTransitions[i].Start(element);
			}
		}

		/// <summary>
		/// Ends only the transitions and does not call the base End.
		/// </summary>
		public override void End()
		{
			for (int i = 0; i < m_uiTransitions.Count; i++)
			{
				m_uiTransitions[i].End();
			}
		}

		public void Update(float deltaTime)
		{
			for (int i = 0; i < m_uiTransitions.Count; i++)
			{
				m_uiTransitions[i].Update(deltaTime);
			}

			m_timeElapsed += deltaTime;
		}

		public void AddTransition(CmtUITransition transition)
		{
			m_uiTransitions.Add(transition);
		}

		public override bool IsEnd()
		{
			return !IsTransitioning && m_started;
		}

	} 
} //namespace prironor.ui
