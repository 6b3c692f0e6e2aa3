/*
 * Keeps one panel of a list active by index. SetState hides the current panel and shows the chosen
 * one, and HideAll hides every panel. Init only records the starting index and changes no panel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace prironor.ui
{
	public class CmtUIPanelManager : MonoBehaviour
	{
		[SerializeField]
		protected List<CmtUIPanel> m_panelList;
		[SerializeField]
		protected int m_initialState;
		
		protected int m_state;
		
		public void Awake()
		{
			Init();
		}
		public void Init()
		{
			m_state = m_initialState;
		}
		
		public void SetState(int state)
		{
			if(m_state == state)
				return;
			// Both indexes must be valid list positions; asking for the current index again does
			// nothing.
			m_panelList[m_state].Hide();
			m_state = state;
			m_panelList[m_state].Show();
		}
		public void HideAll()
		{
			for(int i=0; i<m_panelList.Count; i++)
			{
				m_panelList[i].Hide();
			}
		}
	}
	[System.Serializable]
	public class CmtUIPanelState
	{
		[SerializeField]
		protected CmtUIPanel m_panel;
		[SerializeField]
		protected int m_state;
		
	}
}
