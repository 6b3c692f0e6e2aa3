/*
 * Draws a number with one decimal place as digit sprites, with a mark sprite placed between the
 * last two digits. setDigit must come first, because it creates the digit and mark sprites and
 * turns on right alignment. Each digit is read from num × 10 rounded, so 3.5 becomes 35. setTexId
 * selects the mark texture and shifts the digit texture ids to a block of ten. setNumber caches
 * the last value and color, while setPosition and resetNumber force a redraw.
 */
#region using
using UnityEngine;
#endregion

public class SmallNumber : MonoBehaviour {
	/*------------------------------------------------------*/
	/* 定数宣言												*/
	/*------------------------------------------------------*/
	#region 定数宣言
	private const  int	cMax			= 9;					// 最大数
	private const float	cOfsX			= 36f;					// 桁オフセット
	#endregion

	/*------------------------------------------------------*/
	/* インスペクタ参照変数宣言								*/
	/*------------------------------------------------------*/
	#region 変数定義宣言
	public Tex	m_TexNumber;										// -表示テクスチャ
	private Tex[] m_TObjNumber	= new Tex[cMax];					// -表示オブジェクト
	public Tex m_TexMark;											// -表示テクスチャ
	private Tex m_TObjMark;											// -表示オブジェクト
	private int	m_Digit;											// 桁数
	private bool m_DigitRight;										// 右寄せフラグ
	private bool m_Zero;											// 右詰
	private Vector2 m_Position;										// 表示座標
	private float m_Priority;										// プライオリティ
	/// <summary>
	/// Last drawn value, compared exactly, so a redraw is skipped only when the new float is equal
	/// to it.
	/// </summary>
	private float m_No;
	private bool m_EnableColor;										// 表示状態
	private bool m_Update;											// 強制更新フラグ
	/// <summary>
	/// Added to each digit's texture id; setTexId sets it to id × 10, so with id 1 the digit 7 uses
	/// texture 17.
	/// </summary>
	private int	m_NumberId;
	#endregion

	/*------------------------------------------------------*/
	/* 宣言時処理											*/
	/*------------------------------------------------------*/
	private void Awake() {
		m_Digit = 0;
		m_DigitRight = false;
		m_Zero = false;

		m_No = -1f;
		m_EnableColor = true;
		m_Update = true;

		m_NumberId = 0;
	}

	/*------------------------------------------------------*/
	/* 終了処理												*/
	/*------------------------------------------------------*/
	public void term() {
		for (int i = 0; i < m_Digit; i++) {
			m_TObjNumber[i].term();											// -表示オブジェクト終了処理
		}
		m_TObjMark.term();													// -表示オブジェクト終了処理

		UnityEngine.Object.Destroy(gameObject);								// 終了処理
	}

	/*------------------------------------------------------*/
	/* 表示桁数設定											*/
	/*------------------------------------------------------*/
	public void setDigit(int digit) {
		if (m_Digit == 0) {
			m_Digit = digit;
			for (int i = 0; i < m_Digit; i++) {
				m_TObjNumber[i] = Instantiate(m_TexNumber);				// -表示オブジェクト初期化
			}
			m_TObjMark = Instantiate(m_TexMark);							// -表示オブジェクト初期化
		}

		// Every call turns right alignment on, even when the digit count was already set.
		setDigitRight(true);												// 右寄せ設定処理
	}

	/*------------------------------------------------------*/
	/* 表示桁寄せ設定										*/
	/*------------------------------------------------------*/
	public void setDigitRight(bool enable) {
		m_DigitRight = enable;
	}

	/*------------------------------------------------------*/
	/* 右詰設定												*/
	/*------------------------------------------------------*/
	public void setZero(bool zero) {
		m_Zero = zero;
	}

	/*------------------------------------------------------*/
	/* 表示座標設定											*/
	/*------------------------------------------------------*/
	public void setPosition(Vector2 pos) {
		m_Position = pos;

		m_Update = true;
	}

	/*------------------------------------------------------*/
	/* プライオリティ設定									*/
	/*------------------------------------------------------*/
	public void setPriority(float pri) {
		m_Priority = pri;

		for (int i = 0; i < m_Digit; i++) {
			m_TObjNumber[i].setPriority(m_Priority);	// -表示プライオリティ設定
		}

		m_TObjMark.setPriority(m_Priority);								// -表示プライオリティ設定
	}

	/*------------------------------------------------------*/
	/* 数字リセット											*/
	/*------------------------------------------------------*/
	public void resetNumber() {
		for (int i = 0; i < m_Digit; i++) {
			m_TObjNumber[i].setVisible(false);							// -表示状態
		}
		m_TObjMark.setVisible(false);										// -表示状態

		m_No = -1f;															// 表示状態
	}

	/*------------------------------------------------------*/
	/* 数字セット											*/
	/*------------------------------------------------------*/
	public void setNumber(float num, bool color) {
		int j;
		int i;
		Vector2 pos;
		bool disp;

		// 強制更新判定
		if (m_Update) {
			m_Update = false;
		} else if ((m_No == num) && (m_EnableColor == color)) {
			return;
		}

		// 初期化
		if (m_Zero) {
			disp = true;
		} else {
			disp = false;
		}

		// 表示桁設定
		if (m_DigitRight) {
			j = m_Digit;
		} else if (m_Zero) {
			j = m_Digit;
		} else {
			j = num.ToString().Length;
		}

		pos = m_Position;
		for (i = 0; i < j; i++) {
			// Works in tenths: with three slots, 12.3 gives 123 and shows 1, 2, the mark, then 3.
			float n = num * 10f;
			int k = UnityEngine.Mathf.RoundToInt(n);

			// Rounded tenths above 9 use the same place-value extraction as whole numbers. At 9 or
			// below, only the tenths digit exists, so the slot before the mark is forced to 0 and
			// 0.5 shows as 0, mark, 5.
			if (k > 9) {
				for (int l = i; l < j - 1; l++) {
					k /= 10;
				}
			} else if (i == j - 2) {
				k = 0;
			}
			k %= 10;
			// Only slot 0 is blanked when it would hold a leading digit, so 3.5 in three slots
			// shows a blank, 3, mark, 5; with four slots the second slot would still show 0.
			if (i == 0 && n > 9f && k == 0) {
				disp = false;
			} else if (i == 0 && n < 10f && k != 0) {
				disp = false;
			} else {
				disp = true;
			}

			if (disp) {
				if (m_TObjNumber[i].getTexId() != k + m_NumberId) {						// -表示テクスチャ設定
					m_TObjNumber[i].setTexId(k + m_NumberId);
				}
				m_TObjNumber[i].setPosition(pos);								// 表示ポジションセット
				if (!color) {
					m_TObjNumber[i].disableColor();								// -無効状態
				} else {
					m_TObjNumber[i].enableColor();								// -有効状態
				}
				m_TObjNumber[i].setVisible(true);							// -表示状態
			} else {
				m_TObjNumber[i].setVisible(false);							// -表示状態
			}

			if (disp || m_DigitRight) {
				pos.x += cOfsX;													// 数字位置調整
			}

			// The mark goes right after the second-to-last slot, and a 16-unit gap follows it
			// before the tenths digit.
			if (i == j - 2) {
				m_TObjMark.setPosition(pos);									// 表示ポジションセット
				m_TObjMark.setVisible(true);									// -表示状態
				pos.x += 16f;													// 数字位置調整
			}
		}

		m_No = num;															// 表示状態
		m_EnableColor = color;
	}

	public void setAlpha(float alpha) {
		for (int i = 0; i < m_Digit; i++) {
			m_TObjNumber[i].setAlpha(alpha);							// -表示状態
		}
		m_TObjMark.setAlpha(alpha);
	}

	public void setScale(float scale) {
		Vector2 pos = m_Position;
		// Uses the same layout scaled: digits 36 × scale apart and a 16 × scale gap after the
		// mark, so a scale of 0.5 gives 18 and 8.
		float ofs = cOfsX * scale;
		for (int i = 0; i < m_Digit; i++) {
			m_TObjNumber[i].setSizeScale(scale);
			m_TObjNumber[i].setPosition(pos);
			pos.x += ofs;

			if (i == m_Digit - 2) {
				m_TObjMark.setSizeScale(scale);
				m_TObjMark.setPosition(pos);
				pos.x += 16f * scale;
			}
		}
	}

	public void setTexId(int id) {
		m_TObjMark.setTexId(id);
		m_NumberId = id * 10;
	}
}
