/*
 * Shows one console line that can type its text out character by character and can hide itself
 * after a set time. Show either writes the whole text at once or starts the typing, then starts
 * the show transition and the "Show" animation and activates the object. Update moves the typing
 * forward, runs whichever transition matches the shown state, checks the auto-hide time, and
 * reapplies m_color when it has changed. SetText has to come before SetPrintSpeed, because the
 * print time is worked out from the current text length.
 */
namespace prironor.ui {
  using UnityEngine;
  using UnityEngine.UI;

  [ExecuteInEditMode]
  public class CmtUIConsoleText : CmtUIElementBase {
    [SerializeField]
    protected string m_text;

    [SerializeField]
    protected bool m_bAutoHide;

    [SerializeField]
    protected bool m_bPrint;

    [SerializeField]
    protected float m_printSpeed;

    [SerializeField]
    protected CmtUIText m_uiText;

    [SerializeField]
    protected Animator m_animator;

    [SerializeField]
    protected CmtUITransition m_showTransition;

    [SerializeField]
    protected CmtUITransition m_hideTransition;

    /// <summary>
    /// Visible text, including the "$" break markers and a trailing "|" while typing; m_lineCount
    /// is set by BreakLines.
    /// </summary>
    protected string m_currText;
    protected int m_maxWidth;

    protected int m_lineCount;
    /// <summary>
    /// Seconds since Show; held at m_printTime while typing, then it keeps growing so that
    /// m_showTime is counted from Show, typing included.
    /// </summary>
    protected float m_currTime;
    protected float m_printTime;
    protected float m_showTime;

    protected CmtUIConsole m_console;
    protected bool m_bShow;
    protected bool m_bTrans;
    protected Color m_curColor;

    public void Reset() {
      m_currTime = 0;
      m_currText = string.Empty;
    }

    [ExecuteInEditMode]
    public void Update() {
      if (m_uiText == null) {
        return;
      }

      // Update text.
      if (m_bShow) {
        // When printing is off, Show sets m_printTime to 0, so only the else branch runs.
        if (m_currTime < m_printTime) {
          m_currTime += Time.deltaTime;
          if (m_currTime > m_printTime) {
            m_currTime = m_printTime;
          }

          // Set text.
          int toIndex = (int)(m_text.Length * m_currTime / m_printTime);
          m_currText = m_text.Substring(0, toIndex);

          // Add end tag.
          if (toIndex < m_text.Length) {
            m_currText += "|";
          }

          // Update breaklines.
          BreakLines();
          m_uiText.Text = m_currText;
        } else {
          m_currTime += Time.deltaTime;
          // Show() without a duration stores -1: no set time, so the line stays until hidden.
          if (m_bAutoHide && m_showTime >= 0 && m_showTime <= m_currTime) {
            this.Hide();
            return;
          }
        }

        // Update transition.
        if (m_showTransition.IsTransitioning) {
          m_showTransition.Update(Time.deltaTime);
        }
      } else {
        // Update transition.
        if (m_hideTransition.IsTransitioning) {
          m_hideTransition.Update(Time.deltaTime);
        }
      }

      // Update color.
      if (m_color != m_curColor) {
        this.SetColor(m_color);
      }
    }

    /**********************************************
    * Main
    **********************************************/
    public void SetConsole(CmtUIConsole console) {
      m_console = console;
    }

    public void SetText(string text) {
      m_text = text;
    }

    public override void SetColor(Color color) {
      m_uiText.Color = color;
      m_color = color;
      m_curColor = color;
    }

    public void SetPrintSpeed(float speed) {
      if (speed > 0) {
        m_bPrint = true;
      } else {
        m_bPrint = false;
      }

      // Speed is in characters per second: 30 characters at 10 gives 3 s. A speed of zero or less
      // turns printing off, so Show ignores this value.
      m_printTime = m_text.Length / speed;
    }

    public void SetMaxWidth(int maxWidth) {
      m_maxWidth = maxWidth;
    }

    /// <summary>
    /// Returns 0 until Show or typing has set m_currText.
    /// </summary>
    public int GetLines() {
      if (m_currText != null) {
        return m_lineCount;
      }
      return 0;
    }

    public float GetLineHeight() {
      return m_uiText.CharacterSize * m_uiText.LineSpacing;
    }

    /// <summary>
    /// Returns early while already shown, so a second call doesn't restart the typing or change the
    /// duration.
    /// </summary>
    public void Show(float duration = -1) {
      if (m_bShow) {
        return;
      }
      m_bShow = true;
      m_bTrans = true;
      m_showTime = duration;
      m_currTime = 0;

      if (!m_bPrint) {
        m_printTime = 0;
        m_currText = m_text;
        BreakLines();
        m_uiText.Text = m_currText;
      } else {
        m_currText = string.Empty;
        m_uiText.Text = m_currText;
      }

      m_showTransition.Start(this);

      if (m_animator != null) {
        m_animator.Play("Show");
      }

      this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Leaves the game object active; only the hide transition and the animation run.
    /// </summary>
    public void Hide() {
      if (!m_bShow) {
        return;
      }

      m_bShow = false;
      m_bTrans = true;
      m_hideTransition.Start(this);

      if (m_animator != null) {
        m_animator.Play("Hide");
      }
    }

    public bool IsShow() {
      return m_bShow;
    }

    /// <summary>
    /// Reports the transition that matches the current state, show or hide.
    /// </summary>
    public bool IsTrans() {
      if (m_bShow) {
        return m_showTransition.IsTransitioning;
      }
      return m_hideTransition.IsTransitioning;
    }

    protected void BreakLines() {
      int toIndex = m_maxWidth;
      m_lineCount = 1;

      // Each "$" makes the text one longer, so the step is maxWidth+1; needs m_maxWidth above
      // zero. With width 10 and 25 characters: insert at 9 (length 26, next 21), insert at 20
      // (length 27, next 32), stop with 3 lines.
      while (toIndex < m_currText.Length) {
        ++m_lineCount;
        m_currText = m_currText.Insert(toIndex - 1, "$");
        toIndex += m_maxWidth + 1;
      }
    }
  }
}
