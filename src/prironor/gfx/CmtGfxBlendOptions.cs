/*
 * Serializable set of colour blend settings: a blend mode and one flag per channel R, G, B and A,
 * exposed read-only through properties.
 */
using System;
using UnityEngine;

namespace prironor.gfx
{	
	[Serializable]
	public struct CmtGfxBlendOptions
	{
		[SerializeField] public eColorBlendMode m_blendMode;
		[SerializeField] public bool m_blendR;
		[SerializeField] public bool m_blendG;
		[SerializeField] public bool m_blendB;
		[SerializeField] public bool m_blendA;

		public eColorBlendMode BlendMode{get{return m_blendMode;}}
		public bool BlendR{get{return m_blendR;}}
		public bool BlendG{get{return m_blendG;}}
		public bool BlendB{get{return m_blendB;}}
		public bool BlendA{get{return m_blendA;}}
	};
}
