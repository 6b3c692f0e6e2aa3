using UnityEngine;
using System.Collections.Generic;

namespace prironor.ui
{
	public class CmtUITransitionComponent : MonoBehaviour
	{
		[SerializeField] private List<CmtUITransition> m_transitionList;
		[SerializeField] private bool m_playOnEnable;

		/// <summary>
		/// OnEnable runs on every enable, so the transitions restart each time the object is
		/// re-enabled.
		/// </summary>
		private void OnEnable()
		{
			if (m_playOnEnable) {
				for (int i = 0; i < m_transitionList.Count; i++) {
					m_transitionList[i].Start();
				}
			}

		}

		/// <summary>
		/// Steps the started transitions with the frame's delta time until each has ended.
		/// </summary>
		private void Update()
		{
			for (int i = 0; i < m_transitionList.Count; i++) {
				m_transitionList[i].Update(Time.deltaTime);
			}
		}

	}
} //namespace prironor.ui
