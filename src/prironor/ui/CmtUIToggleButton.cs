/*
 * A button that flips between ON and OFF on each click, with an inspector list of per-state
 * transition groups. Switching state ends the current group's transitions and starts the matching
 * group's on this button. Run keeps stepping the current group after the base button's own update,
 * and Init applies m_initialToggleState through the same path.
 */
using UnityEngine;
using System.Collections.Generic;

namespace prironor.ui
{
	public class CmtUIToggleButton : CmtUIButtonAdvanced
	{
		[System.Serializable]
		public class CmtUIToggleState
		{
			[SerializeField] protected eUIToggleState m_state;
			[SerializeField] protected List<CmtUITransition> m_transitions;

			public eUIToggleState State
			{
				get {
					return m_state;
				}
			}

			public bool IsTransitioning
			{
				get {
					for (int i = 0; i < m_transitions.Count; i++)
					{
						if (m_transitions[i].IsTransitioning) return true;
					}
					return false;
				}
			}

			public List<CmtUITransition> Transitions
			{
				get
				{
					return m_transitions;
				}
			}

			public void Start(ImtUIElement element)
			{
				for (int i = 0; i < m_transitions.Count; i++)
				{
					m_transitions[i].Start(element);
				}
			}

			public void End()
			{
				for (int i = 0; i < m_transitions.Count; i++)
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
				for (int i = 0; i < m_transitions.Count; i++)
				{
					m_transitions[i].Update(deltaTime);
				}
			}

		} //class CmtUIToggleState

		[SerializeField] protected CmtUIToggleState[] m_UIToggleState;
		[SerializeField] protected eUIToggleState m_initialToggleState = eUIToggleState.OFF;
		protected eUIToggleState m_toggleState;
		/// <summary>
		/// The group last started; Run steps it with Time.deltaTime.
		/// </summary>
		protected CmtUIToggleState m_uiToggleStateCurrent;

		public eUIToggleState ToggleState
		{
			get
			{
				return m_toggleState;
			}
		}

		public override void Init()
		{
			if (m_initialized)
				return;

			base.Init();

			SetToggleState(m_initialToggleState);
		}

		public override void Run()
		{
			base.Run();
			// The current side's transitions are stepped as the button steps its state's.
			if (m_uiToggleStateCurrent != null)
			{
				m_uiToggleStateCurrent.Update(Time.deltaTime);
			}
		}

		public void SetToggleState(eUIToggleState toggleState)
		{
			if (!m_initialized) {
				Init();
			}

			// A request for the state already held returns early, so its transitions are not
			// restarted.
			if (m_toggleState == toggleState)
				return;

			if (m_uiToggleStateCurrent != null) {
				m_uiToggleStateCurrent.End();
			}

			m_toggleState = toggleState;

			// Every entry with a matching state is started and the last becomes current; if none
			// matches, m_uiToggleStateCurrent still refers to the group just ended.
			for (int i=0; i < m_UIToggleState.Length; i++)
			{
				if (m_UIToggleState[i].State == toggleState) {
					m_uiToggleStateCurrent = m_UIToggleState[i];
					m_uiToggleStateCurrent.Start(this);
				}
			}
		}

		protected override void OnClick()
		{
			if (m_toggleState == eUIToggleState.OFF) {
				SetToggleState(eUIToggleState.ON);
			} else {
				SetToggleState(eUIToggleState.OFF);
			}

			// The state flips before the base click runs, so its handlers see the new ToggleState.
			base.OnClick();
		}
	} 
}
