namespace prironor.ui {
  using UnityEngine;
  using UnityEngine.UI;
  using System;

  /// <summary>
  /// Number drawn as sprite digits, with an integer part and up to one sprite per decimal place.
  /// </summary>
  public class CmtUIDecimalNumber : CmtUINumber {
    [SerializeField]
    protected CmtUISpriteAnimator[] m_uiSpriteDecimal;

    [SerializeField]
    public int m_minDecimalPlaces = 1;

    public void SetDecimal(decimal dec) {
      // Set int number.
      int value = (int)Math.Truncate(dec);
      this.SetValue(value);

      // Set decimal number.
      decimal decOnly = Math.Abs(dec - Math.Truncate(dec));
      int decCount = m_uiSpriteDecimal.Length;

      for (int index = 0; index < decCount; ++index) {
        // n-th decimal.
        decimal nDec =
          (decimal)Mathf.Pow(0.1f, index + 1);
        // n-th number in decimal.
        int nNumber = (int)(decOnly / nDec) % 10;
        // check if has any number after n-th decimal in decOnly.
        decimal afterN = decOnly % nDec;

        // Put number after n-th decimal.
        m_uiSpriteDecimal[index].gameObject.SetActive(true);
        m_uiSpriteDecimal[index].SetSpriteIndex(nNumber);

        // Disable unnecessary decimal sprite.
        if (afterN == 0 && index + 1 >= m_minDecimalPlaces) {
          for (int nDisable = index + 1; nDisable < decCount; ++nDisable) {
            m_uiSpriteDecimal[nDisable].gameObject.SetActive(false);
          }
          break;
        }
      }
    }

    public void Update() {
      if (Application.isEditor && Input.GetKeyDown(KeyCode.A)) {
        SetDecimal((decimal)12.1);
      }
    }
  }
}
