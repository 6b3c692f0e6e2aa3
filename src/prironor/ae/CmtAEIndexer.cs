/*
 * Holds a list of AE controllers and plays, stops or sets a frame on one of them by its list
 * index; SetIdx records that index, then plays it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace prironor.ae
{ 
	// indexing of multiple ae anim
	public class CmtAEIndexer : MonoBehaviour 
	{
		[SerializeField]
		protected List<CmtAEController>				m_aeController;
		
		protected int							m_currentIdx;

		// properties
		public List<CmtAEController>			Controller	{ get { return m_aeController;	} }

		public void Play( int idx )
		{
			// An index outside the list throws.
			m_aeController[ idx ].Play();
		}

		public void Stop( int idx )
		{
			m_aeController[ idx ].Stop();
		}

		// start with idx
		public void SetIdx( int idx )
		{
		 	m_currentIdx = idx;
			Play( idx );

		}

		public void SetFrame( int idx, int frame )
		{
			m_aeController[ idx ].SetFrame( frame);
		}
	}
}
