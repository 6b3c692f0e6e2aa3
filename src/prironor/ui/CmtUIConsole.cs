/*
 * Shows printed messages as pooled text entries kept in print order, oldest at index 0. PrintText
 * places each new entry at m_offset with a show time. Every frame Update drops expired entries,
 * pushes older entries along as a newer one grows in line count, and trims the oldest shown
 * entries while the total exceeds m_maxLines. ClearLine removes one entry, moves the entries
 * before it back by its height and compacts both arrays.
 */
using UnityEngine;

namespace prironor.ui {
	public class CmtUIConsole : MonoBehaviour {

		public enum eDirection
		{
			UP,
			DOWN
		}

		[SerializeField]
		public CmtUIConsoleText m_textPrefab = null;

		[SerializeField]
		protected eDirection m_direction = eDirection.UP;

		[SerializeField]
		protected GameObject m_output = null;

		[SerializeField]
		public Vector3 m_offset = Vector3.zero;

		[SerializeField]
		public Color m_defaultColor = Color.white;

		[SerializeField]
		public int m_maxLines = 4;

		[SerializeField]
		public int m_maxMessages = 30;

		[SerializeField]
		public int m_maxWidth = 400;

		[SerializeField]
		public float m_printSpeed = 100;

		[SerializeField]
		public float m_showTime = 10; //Determines show time for all messages. In seconds.

		[SerializeField]
		public float m_readSpeed = 10; //Determines read speed for this console. Message show time is deduced by dividing string length by readSpeed.

		[SerializeField]
		public float m_lineOffset = 1.0f; //Offset between each line, as a multiplier of line height.

		/// <summary>
		/// Parallel arrays in print order; m_textLines keeps the line count last seen for each
		/// entry so growth can be measured.
		/// </summary>
		protected CmtUIConsoleText[] m_consoleTxt;
		protected int[] m_textLines;
		protected int m_consoleTxtCount = 0;

		protected int m_totalLines = 0;
		protected CmtObjectPool m_textPool;

		public void Awake()
		{
			Init();
		}

		public void Init()
		{	
			// Both arrays and the pool are sized by m_maxMessages, which caps how many entries
			// exist at once.
			m_consoleTxt = new CmtUIConsoleText[m_maxMessages];
			m_textLines = new int[m_maxMessages];

			if (m_output == null)
			{
				Debug.LogWarning("Output transform not specified");
				m_output = gameObject;
			}

			m_textPool = CmtObjectManager.CreatePool(m_textPrefab, m_maxMessages);
			Reset();
		}

		/// <summary>
		/// Only forgets the entries by zeroing the count; unlike ClearConsole, none are returned to
		/// the pool.
		/// </summary>
		public void Reset()
		{
			m_consoleTxtCount = 0;
		}

		public void Update()
		{

			// Line height is read from the entry at minIdx, which starts at 0 and after a shift
			// equals the index of the entry that last grew.
			int minIdx = 0;
				
			int i = minIdx;
			m_totalLines = 0;

			//Elements are ordered in acending priority order. For it to be shifted, all previous element must be shifted too.
			for (i = 0; i < m_consoleTxtCount; i++)
			{
				if (!m_consoleTxt[i].IsShow() && !m_consoleTxt[i].IsTrans())
				{
					// Its lines are not counted yet, and the next entry moves into its slot.
					m_totalLines += m_consoleTxt[i].GetLines();
					ClearLine(i--);
				}
				else if (m_consoleTxt[i].IsShow())
				{
					int newLineCount = m_consoleTxt[i].GetLines();
					// Positive diff means the entry wrapped onto new lines since the last frame.
					int diff = newLineCount - m_textLines[i];

					if (diff > 0)
					{
						// E.g. a line height of 20, m_lineOffset 1 and diff 2 move every older
						// entry by 40, up for UP and down for DOWN.
						float lineHeight = m_consoleTxt[minIdx].GetLineHeight() * m_lineOffset;
						if (m_direction == eDirection.UP)
						{

						}
						else
						{
							lineHeight *= -1.0f;
						}

						for (minIdx = 0; minIdx < i; minIdx++)
						{
							if (m_consoleTxt[minIdx] != null)
							{
								Vector3 pos = m_consoleTxt[minIdx].transform.localPosition;
								pos.y += lineHeight * diff;
								m_consoleTxt[minIdx].transform.localPosition = pos;
							}
						}
					}

					m_textLines[i] = newLineCount;
					m_totalLines += newLineCount;
				}
			}
			
			//Remove lines if total line count is bigger than maximum
			while (m_totalLines > m_maxLines)
			{
				//Remove first visible line
				for (i = 0; !m_consoleTxt[i].IsShow(); i++);
				// Removes the oldest shown entry, subtracting its lines from the total, until the
				// total fits m_maxLines.
				ClearLine(i);
			}
		}

		public void PrintText(string text, Color color)
		{			
			// When every slot is used, the oldest entry is removed first to make room.
			if (m_consoleTxtCount >= m_maxMessages)
			{
				ClearLine(0);
			}
			

			CmtUIConsoleText txt = m_textPool.AllocObject<CmtUIConsoleText>();
			txt.transform.parent = m_output.transform;
			
			txt.transform.localPosition = m_offset;
			txt.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

			txt.SetText(text);
			txt.SetPrintSpeed(m_printSpeed);
			txt.SetColor(color);
			txt.SetMaxWidth(m_maxWidth);
			txt.Reset();

			m_consoleTxt[m_consoleTxtCount] = txt;
			// Starting at zero lines makes the next Update treat all of the new entry's lines as
			// growth, pushing older entries aside.
			m_textLines[m_consoleTxtCount] = 0;
			m_consoleTxtCount++;

			float time;
			// A positive m_showTime wins; otherwise e.g. 50 characters at m_readSpeed 10 show for
			// 5 seconds.
			if (m_showTime > 0)
			{
				time = m_showTime;
			}
			else
			{
				time = text.Length / m_readSpeed;
			}

			txt.Show(time);
			txt.Update();
		}

		public void PrintText(string text)
		{
			PrintText(text, m_defaultColor);
		}

		public void ClearConsole()
		{
			// m_totalLines need not be reset here because Update recounts it every frame.
			for (int i = 0; i < m_consoleTxtCount; i++)
			{
				if (m_consoleTxt[i])
					m_textPool.FreeObj(m_consoleTxt[i]);
			}

			m_consoleTxtCount = 0;
		}

		public void ClearLine(int idx = 0)
		{
			int i = 0;

			// Entries older than idx move back by the removed entry's line count, opposite to the
			// push Update applies.
			for (i = 0; i < idx; i++)
			{
				Vector3 pos = m_consoleTxt[i].transform.localPosition;
				pos.y -= (m_direction == eDirection.UP ? 1.0f : -1.0f) * m_consoleTxt[i+1].GetLineHeight() * m_lineOffset * m_consoleTxt[idx].GetLines(); 
				m_consoleTxt[i].transform.localPosition = pos;
			}

			int lineCount = m_consoleTxt[idx].GetLines();
			m_totalLines -= lineCount;

			// After the loop i equals idx, so the removed entry is returned to the pool.
			m_textPool.FreeObj(m_consoleTxt[i]);

			// Later entries slide down one slot to keep the arrays contiguous in print order.
			for (i = idx; i + 1 < m_consoleTxtCount; i++)
			{
				m_consoleTxt[i] = m_consoleTxt[i+1];
				m_textLines[i] = m_textLines[i+1];
			}

			m_consoleTxtCount--;
			m_textLines[m_consoleTxtCount] = 0;
		}
	}
}
