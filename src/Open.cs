//
// Open.cs
//
//【機能】
//  おじさん開放処理
//
#region using
using UnityEngine;
#endregion

public class Open : MonoBehaviour {
	/*------------------------------------------------------*/
	/* 定数定義												*/
	/*------------------------------------------------------*/
	#region 定数定義
	private const float	cPriority		= 90f;					// プライオリティ
	/// <summary>
	/// Delay after a pick before a touch can close the popup.
	/// </summary>
	private const float	cTime			= 1f;					// 時間
	/// <summary>
	/// After that delay, the popup closes by itself if no touch comes within this many seconds.
	/// </summary>
	private const float	cAutoTime		= 3f;					// 自動で閉じる時間
	#endregion

	/*------------------------------------------------------*/
	/* インスペクタ参照変数宣言								*/
	/*------------------------------------------------------*/
	#region public変数宣言
	public Tex			m_TexOpenChara;							// おじさん表示テクスチャ
	/// <summary>
	/// Three selectable slots; index i is passed to Status.getOpenCharacter and Status.getOpenOG3
	/// to learn what slot i reveals.
	/// </summary>
	private Tex[]		m_TObjOpenChara	= new Tex[3];			// おじさん表示オブジェクト
	public Tex			m_TexNew;								// NEW宝箱表示テクスチャ
	private Tex[]		m_TObjNew		= new Tex[3];			// NEW宝箱表示オブジェクト

	public Tex			m_TexOpenText;							// 開放表示テクスチャ
	private Tex			m_TObjOpenText;							// 開放表示オブジェクト

	public WindowConv	m_TexWindow;							// ウィンドウ表示テクスチャ
	private WindowConv	m_TObjWindow;							// ウィンドウ表示オブジェクト
	public Tex			m_TexClover;							// 四葉のクローバー
	private Tex			m_TObjClover;							// 四葉のクローバー
	public SkinNumber	m_ObjSkinNumber;						// コインテクスチャ
	private SkinNumber	m_SObjNumber;							// コイン表示オブジェクト
	#endregion

	/*------------------------------------------------------*/
	/* private変数宣言										*/
	/*------------------------------------------------------*/
	#region private変数宣言
	private int			m_OpenOG3;								// 開放おじさんカウンター
	/// <summary>
	/// Slot that has been pressed but not yet released, or -1 when there is none; a pick needs both
	/// the press and the release on the same slot.
	/// </summary>
	private int			m_OpenOG3Btn;							// 開放するおじさん
	/// <summary>
	/// False during the first wait after a pick; true during the auto-close wait, when a touch also
	/// ends the popup.
	/// </summary>
	private bool		m_Touch;								// タッチしたかどうかフラグ
	private bool		m_End;									// 終了判定フラグ
	/// <summary>
	/// Seconds left in the current wait; set to cTime after a pick and to cAutoTime when the first
	/// wait ends.
	/// </summary>
	private float		m_Time;
	private Sound		m_SoundManager;							// サウンドマネージャー
	#endregion

	/*------------------------------------------------------*/
	/* 宣言時処理											*/
	/*------------------------------------------------------*/
	private void Awake() {
		int i;
		Vector2 pos = new Vector2();

		// Needs an active object named SoundManager; otherwise Find returns null and GetComponent
		// throws.
		m_SoundManager = GameObject.Find("SoundManager").GetComponent<Sound>();

		pos.y = 20f;
		for (i = 0; i < 3; i++) {
			// Slots sit 170 apart at x -170, 0 and 170 with y 20, and each NEW marker is placed 50
			// to the right of and 60 above its slot.
			pos.x = -170f + 170f * i;
			m_TObjOpenChara[i] = Instantiate(m_TexOpenChara);			// おじさん表示オブジェクト初期化
			m_TObjOpenChara[i].setPriority(cPriority - 11f);					// おじさん表示プライオリティセット
			m_TObjOpenChara[i].setTexId(52);									// おじさん表示テクスチャ番号セット
			m_TObjOpenChara[i].setPosition(pos);								// おじさん表示位置セット
			m_TObjOpenChara[i].setUpdateEnable(true);							// おじさん表示更新可能セット
			m_TObjOpenChara[i].setSizeScale(0.6f);

			pos.x += 50f;														// おじさんNEW宝箱表示位置調整
			pos.y += 60f;

			m_TObjNew[i] = Instantiate(m_TexNew);						// おじさんNEW宝箱表示オブジェクト初期化
			m_TObjNew[i].setPriority(cPriority - 12f);							// おじさんNEW宝箱表示プライオリティセット
			m_TObjNew[i].setPosition(pos);										// おじさんNEW宝箱表示位置セット
			
			// Undoes the marker offset so y is back to 20 for the next slot.
			pos.x -= 50f;														// おじさんNEW宝箱表示位置調整
			pos.y -= 60f;
		}

		pos.x = 0f;
		pos.y = 250f;
		m_TObjWindow = Instantiate(m_TexWindow);		// おじさん表示オブジェクト初期化
		m_TObjWindow.init(7);										// 状態パラメータ初期化
 		m_TObjWindow.setPriority(cPriority - 10f);					// おじさん表示プライオリティセット
		m_TObjWindow.setPosition(pos);								// おじさん表示位置セット

		pos.y = 180f;
		m_TObjOpenText = Instantiate(m_TexOpenText);		// おじさんウィンドウオブジェクト初期化
		m_TObjOpenText.setPriority(cPriority - 11f);				// プライオリティ
		m_TObjOpenText.setPosition(pos);							// おじさんウィンドウポジションセット

		// The clover sits at (-70, 140) under the text, and the four-digit right-aligned coin
		// count sits 37.5 further right.
		pos.x -= 70f;
		pos.y -= 40f;
		m_TObjClover = Instantiate(m_TexClover);
		m_TObjClover.setPriority(cPriority - 11f);
		m_TObjClover.setSizeScale(0.7f);
		m_TObjClover.setPosition(pos);

		pos.x += 37.5f;
		m_SObjNumber = Instantiate(m_ObjSkinNumber);			// 時刻表示オブジェクト初期化
		m_SObjNumber.setPriority(cPriority - 11f);
		m_SObjNumber.setDigit(4);
		m_SObjNumber.setDigitRight(true);
		m_SObjNumber.setPosition(pos);

		// Awake already arms one pick, so the slots respond even before startOpen is called.
		m_OpenOG3 = 1;														// おじさん開放に入った回数
		m_OpenOG3Btn = -1;													// 開放するおじさん
		m_Touch = false;
		m_End = false;
	}

	/*------------------------------------------------------*/
	/* 初期化処理											*/
	/*------------------------------------------------------*/
	public void init() {
	}

	/*------------------------------------------------------*/
	/* 終了処理												*/
	/*------------------------------------------------------*/
	public void term() {
		int i;

		for (i = 0; i < 3; i++) {
			m_TObjOpenChara[i].term();										// おじさん表示オブジェクト終了処理
			m_TObjNew[i].term();											// おじさんNEW宝箱表示オブジェクト終了処理
		}

		m_TObjWindow.term();												// おじさんウィンドウオブジェクト終了処理
		m_TObjOpenText.term();											// おじさんウィンドウオブジェクト終了処理
		m_TObjClover.term();
		m_SObjNumber.term();

		UnityEngine.Object.Destroy(gameObject);								// 終了処理
	}

	/*------------------------------------------------------*/
	/* スタート時処理										*/
	/*------------------------------------------------------*/
	private void Start() {
		
	}

	/*------------------------------------------------------*/
	/* 更新処理												*/
	/*------------------------------------------------------*/
	private void Update() {
		// Once no picks remain, this waits cTime and then allows a touch for up to cAutoTime.
		// Either a touch or the timeout sets m_End and hides everything, and the hiding repeats
		// each frame until startOpen is called.
		if (m_OpenOG3 == 0) {
			m_Time -= Time.deltaTime;					// 待ち時間デクリメント処理

			if (!m_Touch && (m_Time < 0f)) {
				m_Touch = true;
				m_Time = cAutoTime;
			} else if (m_Time < 0f) {
				m_End = true;
			}
			if (m_Touch && Input.GetMouseButtonDown(0)) {
				m_End = true;
			}

			// 終了時処理
			if (m_End) {
				setVisible(false);												// 表示解除処理
			}
		} else {
			// Press phase: remembers the first slot that reports a press.
			if (m_OpenOG3Btn == -1) {
				for (int i = 0; i < 3; i++) {
					if (m_TObjOpenChara[i].isDown()) {
						m_OpenOG3Btn = i;
						break;
					}
				}
			} else {
				// Leaving the slot before release cancels the press.
				if (!m_TObjOpenChara[m_OpenOG3Btn].isHit()) {
					m_OpenOG3Btn = -1;
				} else {
					if (m_TObjOpenChara[m_OpenOG3Btn].isUp()) {
						m_TObjOpenChara[m_OpenOG3Btn].setUpdateEnable(false);
						m_TObjOpenChara[m_OpenOG3Btn].setTexId(Status.getOpenCharacter(m_OpenOG3Btn));
						m_SoundManager.play(Sound.eNo.eDecision);
						// An already opened character turns into 1000 coins, shown with the clover
						// and the coin text; otherwise the character is opened and its NEW marker
						// is shown.
						if (Status.isOpenOG3(Status.getOpenOG3(m_OpenOG3Btn))) {
							Status.addGameCoin(1000);
							m_TObjOpenText.setTexId(2);
							m_TObjClover.setVisible(true);
							m_SObjNumber.setNumber(1000, true);
							m_SObjNumber.setScale(0.65f);
						} else {
							Status.openOG3(Status.getOpenOG3(m_OpenOG3Btn));
							m_TObjNew[m_OpenOG3Btn].setVisible(true);
							m_TObjOpenText.setTexId(1);
						}
						// One pick is used up; reaching 0 switches Update to the closing waits.
						m_OpenOG3--;
						m_Time = cTime;
						m_OpenOG3Btn = -1;
					}
				}
			}
		}
	}

	// 表示初期化処理
	public void startOpen() {
		// Rearms a single pick and puts all three slots back to the starting texture and input
		// state; the NEW markers, clover and coin number stay as the last setVisible left them.
		m_OpenOG3 = 1;
		m_OpenOG3Btn = -1;
		m_End = false;
		m_Touch = false;

		for (int i = 0; i < 3; i++) {
			m_TObjOpenChara[i].setVisible(true);
			m_TObjOpenChara[i].setUpdateEnable(true);
			m_TObjOpenChara[i].setTexId(52);										// おじさん表示テクスチャ番号セット
		}
		m_TObjWindow.setVisible(true);
		m_TObjOpenText.setVisible(true);
		m_TObjOpenText.setTexId(0);

	}

	public bool doEnd() {
		return m_End;
	}

	// 表示設定
	public void setVisible(bool visible) {
		// Applies the flag to every part, NEW markers and clover included, and always clears the
		// coin digits.
		for (int i = 0; i < 3; i++) {
			m_TObjOpenChara[i].setVisible(visible);
			m_TObjNew[i].setVisible(visible);
		}
		m_TObjWindow.setVisible(visible);
		m_TObjOpenText.setVisible(visible);
		m_TObjClover.setVisible(visible);
		m_SObjNumber.resetNumber();
	}
}
