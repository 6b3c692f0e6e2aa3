/*
 * Shows a non-negative integer with one sprite per digit, where slot 0 is the ones place. It can
 * hide leading zeros and shift an align root so the visible digits line up left, center or right.
 */
using UnityEngine;

namespace prironor.ui
{
	public class CmtUINumber : MonoBehaviour
	{
		[SerializeField]
		protected CmtUISpriteAnimator[] m_uiSpriteDigit;
		[SerializeField]
		protected bool m_bShowLeadingZeros;
		[SerializeField]
		protected eTextAlign m_textAlign;
		[SerializeField]
		protected Transform m_alignRoot;
		[SerializeField]
		protected float m_unitsPerDigit = 10.0f;	//for align calc
		protected bool m_bVisible;
		protected int m_digitCount;
		
		protected bool m_initialized;
		
		public bool Visible{
			get{return m_bVisible;}
			set{ m_bVisible = value; this.gameObject.SetActive(value); }
		}
		public int DigitCount{
			get{return m_digitCount;}
		}
		public int MaxDigits{
			get{ return m_uiSpriteDigit.Length; }
		}
		
		public void Start()
		{
			
		}
		public void Init()
		{
			// The guard makes sure each digit sprite is initialized only once, however often Init
			// is called.
			if(m_initialized)
				return;
			m_initialized = true;
			for(int i=0; i<m_uiSpriteDigit.Length; i++)
			{
				m_uiSpriteDigit[i].Init();
			}
		}
		public void Begin()
		{
			
		}
		public void End()
		{
			
		}
		public void Term()
		{
			
		}
		
		public void SetValue(int val)
		{			
			int valCalc = 0;
			int divider = 0;
			bool bLeadingZero = true;
			int maxDigits = m_uiSpriteDigit.Length;

			//clamp value within its range
			val = Mathf.Clamp(val,0, (int)Mathf.Pow(10,maxDigits)-1);
			
			// With three slots the value is clamped to 0..999. Slot i gets val / 10^i after the
			// higher places are removed, so 42 gives 0, 4 and 2 in slots 2, 1 and 0.
			m_digitCount = 0;
			for(int i=maxDigits-1; i >= 0; i--)
			{
				divider = (int)Mathf.Pow(10,i);
				valCalc = val / divider;
				val %= divider;
				
				m_uiSpriteDigit[i].gameObject.SetActive(true);
				
				//remove leading zeros
				if(valCalc != 0)
				{
					bLeadingZero = false;
				}
				
				// The ones slot is never hidden, so zero shows as a single 0. For 42, only slot 2
				// is hidden and m_digitCount ends at 2.
				if(bLeadingZero && !m_bShowLeadingZeros && i != 0)
				{
					m_uiSpriteDigit[i].gameObject.SetActive(false);
				}
				else
				{
					m_digitCount++;
					m_uiSpriteDigit[i].SetSpriteIndex(valCalc);
				}
			}
			
			if(!m_bShowLeadingZeros)
			{
				if(m_alignRoot != null)
				{
					// The shift covers the hidden slots: with three slots and two shown, LEFT
					// moves by -10, CENTER by -5, and RIGHT stays at 0.
					float alignX = -(MaxDigits - m_digitCount) * m_unitsPerDigit;
					
					if(m_textAlign == eTextAlign.CENTER)
					{
						alignX /= 2.0f;
					}
					else if(m_textAlign == eTextAlign.LEFT)
					{
						
					}
					else if(m_textAlign == eTextAlign.RIGHT)
					{
						alignX = 0.0f;
					}
					
					if(m_alignRoot != null)
					{
						Vector3 vecLocalPos = m_alignRoot.transform.localPosition;
						vecLocalPos.x = alignX;
						m_alignRoot.transform.localPosition = vecLocalPos;
					}
				}
			}
			
		}
		public void SetColor(Color color)
		{
			for(int i=0; i<m_uiSpriteDigit.Length; i++)
			{
				m_uiSpriteDigit[i].GetSpriteRenderer().color = color;
			}
		}
		
		
		
		
	}
}
