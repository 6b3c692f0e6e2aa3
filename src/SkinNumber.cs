/*
 * Draws a whole number as a row of up to nine digit sprites, each a Tex whose texture id is the
 * digit. setDigit must come first, because it creates the sprites and the other methods loop over
 * that count; later setDigit calls are ignored. setNumber skips redrawing when the value and color
 * match the last call, while setPosition and resetNumber make the next call redraw. setScale
 * re-spaces the sprites after a draw.
 */
#region using
using UnityEngine;
#endregion

public class SkinNumber : MonoBehaviour {
	/*------------------------------------------------------*/
	/* 定数宣言												*/
	/*------------------------------------------------------*/
	#region 定数宣言
	private const  int	cMax			= 9;						// 最大数
	private const	float	cOfsX			= 33f;					// 桁オフセット
	#endregion

	/*------------------------------------------------------*/
	/* インスペクタ参照変数宣言								*/
	/*------------------------------------------------------*/
	#region 変数定義宣言
	public Tex				m_TexNumber;							// -表示テクスチャ
	/// <summary>
	/// Only the first m_Digit entries are created; cMax caps the row at nine digits.
	/// </summary>
	private Tex[]			m_TObjNumber	= new Tex[cMax];		// -表示オブジェクト
	private int				m_Digit;								// 桁数
	private bool			m_DigitRight;							// 右寄せフラグ
	/// <summary>
	/// True means zero padding: every slot is shown, starting from the first digit.
	/// </summary>
	private bool			m_Zero;									// 右詰
	private Vector2			m_Position;								// 表示座標
	private float			m_Priority;								// プライオリティ
	private int				m_No;
	private bool			m_EnableColor;							// 表示状態
	private bool			m_Update;								// 強制更新フラグ
	private float			m_Offset;								// オフセット
	#endregion

	/*------------------------------------------------------*/
	/* 宣言時処理											*/
	/*------------------------------------------------------*/
	private void Awake() {
		m_Digit = 0;
		m_DigitRight = false;
		m_Zero = false;

		m_No = -1;
		m_EnableColor = true;
		// Starts true so that the first setNumber always draws.
		m_Update = true;
	}

	/*------------------------------------------------------*/
	/* 終了処理												*/
	/*------------------------------------------------------*/
	public void term() {
		for (int i = 0; i < m_Digit; i++) {
			m_TObjNumber[i].term();											// -表示オブジェクト終了処理
		}

		UnityEngine.Object.Destroy(gameObject);								// 終了処理
	}

	/*------------------------------------------------------*/
	/* 表示桁数設定											*/
	/*------------------------------------------------------*/
	public void setDigit(int digit, bool small = false) {
		if (m_Digit == 0) {
			m_Digit = digit;
			for (int i = 0; i < m_Digit; i++) {
				m_TObjNumber[i] = Instantiate(m_TexNumber);				// -表示オブジェクト初期化
			}
		}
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
	}

	/*------------------------------------------------------*/
	/* 数字リセット											*/
	/*------------------------------------------------------*/
	public void resetNumber(bool small = false) {
		if (small) {
		} else {
			for (int i = 0; i < m_Digit; i++) {
				m_TObjNumber[i].setVisible(false);							// -表示状態
			}
		}
		m_No = -1;															// 表示状態
	}

	/*------------------------------------------------------*/
	/* 数字セット											*/
	/*------------------------------------------------------*/
	public void setNumber(int num, bool color, float ofs = 0) {
		int j;
		int i;
		Vector2 pos;
		bool disp;

		m_Offset = ofs;

		// 強制更新判定
		if (m_Update) {
			// Clearing the flag allows exactly one forced draw after setPosition; later calls with
			// the same value and color return early.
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
			// Right-aligned and zero-padded modes use all m_Digit slots; otherwise the slot count
			// is the length of the number's text, so 42 uses two slots.
			j = m_Digit;
		} else if (m_Zero) {
			j = m_Digit;
		} else {
			j = num.ToString().Length;
		}

		pos = m_Position;
		for (i = 0; i < j; i++) {
			int k = num;

			// Slot i takes the digit that is j-1-i places from the right; with j = 4 and 1234,
			// slot 1 divides twice to 12 and keeps 2. Digits above j are dropped, so 12345 in four
			// slots shows 2345.
			for (int l = i; l < j - 1; l++) {
				k /= 10;
			}
			k %= 10;
			// Once a nonzero digit appears, all later slots are shown, which keeps inner zeros as
			// in 105; the last slot is always shown, so 0 reads as 0.
			if (k != 0) {
				disp = true;
			}
			if (i == j - 1) {
				disp = true;
			}

			if (disp) {
				if (m_TObjNumber[i].getTexId() != k) {						// -表示テクスチャ設定
					m_TObjNumber[i].setTexId(k);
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

			// Right alignment also advances past hidden leading slots, so 42 in four slots lands
			// in the last two places.
			if (disp || m_DigitRight) {
				pos.x += cOfsX + ofs;											// 数字位置調整
			}
		}

		m_No = num;															// 表示状態
		m_EnableColor = color;
	}

	public void setAlpha(float alpha) {
		for (int i = 0; i < m_Digit; i++) {
			m_TObjNumber[i].setAlpha(alpha);							// -表示状態
		}
	}

	public void setScale(float scale) {
		// Spaces all m_Digit slots (33 + last offset) × scale apart from m_Position; setNumber
		// places digits at unscaled spacing, so call this after it.
		Vector2 pos = m_Position;
		float ofs = (cOfsX + m_Offset) * scale;
		for (int i = 0; i < m_Digit; i++) {
			m_TObjNumber[i].setSizeScale(scale);
			m_TObjNumber[i].setPosition(pos);
			pos.x += ofs;
		}
	}
}
