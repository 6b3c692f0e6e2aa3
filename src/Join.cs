//
// Join.cs
//
//【機能】
//  ゲーム中の情報表示クラス
//
#region using
using UnityEngine;
#endregion

/*------------------------------------------------------*/
/* 定数定義												*/
/*------------------------------------------------------*/
public class Join : MonoBehaviour {
#region 定数定義
	private const float	cCounterMax		= 30f;			// カウンター処理終了値
	private const float	cCounterCoef	= 0.2f;			// カウンター乗算係数

	private const float	cWinPosY		= 335f;			// ウィンドウ表示位置
	private const float	cWinUpPosY		= 515f;			// ウィンドウ表示位置
	/// <summary>
	/// Horizontal spacing between character slots; a slot sits at cOG3PosX + cOG3Ofs × its column,
	/// so column 2 lands at -210 + 210 = 0.
	/// </summary>
	private const float	cOG3Ofs			= 105f;			// 候補おじさん表示オフセット
	private const float	cOG3PosX		= -210f;		// 候補おじさん表示座標X
	private const float	cTimerPosY		= -80f;			// タイマー表示座標Y
	private const float	cTimerBarPosX	= 32f;			// タイマーバー表示座標X
	private const float	cTimerNoPosX	= -100f;		// タイマー数字表示座標X

	/// <summary>
	/// Added to the display wait in setDispTime, so dispOG3 runs this much later than the item
	/// value alone would give.
	/// </summary>
	private const float	cCurtainTime	= 0.55f;		// 背景ぼかし完了時間
#endregion

#region public変数宣言
	public WindowConv	m_TexWindow;						// おじさんウィンドウテクスチャ
	private WindowConv	m_TObjWindow;						// ウィンドウ表示オブジェクト

	public Tex			m_TexResultText;					// 結果表示文字テクスチャ
	private Tex			m_TObjResultText;					// 結果表示文字オブジェクト

	public Tex			m_TexOG3;							// おじさん表示テクスチャ
	public Tex			m_TexOG3No;							// おじさん番号表示テクスチャ

	public Tex			m_TexTimerBase;						// タイマー表示テクスチャ
	private Tex			m_TObjTimerBase;					// タイマー表示オブジェクト
	public Tex			m_TexTimerBar;						// タイマーバー表示テクスチャ
	private Tex			m_TObjTimerBar;						// タイマーバー表示オブジェクト
	public SkinNumber	m_ObjSkinNumber;					// 時刻表示オブジェクト
	private SkinNumber	m_SObjTimer;						// 時刻表示オブジェクト
	public Tex			m_TexNumber;						// -増分表示テクスチャ
	private Tex			m_ObjAddTimer;						// -増分表示オブジェクト
	public Tex			m_TexMark;							// -表示テクスチャ
	private Tex			m_TObjMark;							// -表示オブジェクト
#endregion

#region private変数宣言
	/// <summary>
	/// The sprite, number and counter arrays share the slot index i that Status.getOG3Status(i) and
	/// Status.getUtageOG3(i) use, so all three keep the length Status.cOG3UtageMax.
	/// </summary>
	private Tex[]		m_TObjOG3				= new Tex[Status.cOG3UtageMax];	// おじさん
	private SkinNumber[] m_TObjOG3No			= new SkinNumber[Status.cOG3UtageMax];	// おじさん
	/// <summary>
	/// Counts the frames a slot has spent in eMoving; Update moves the slot to eEnd at 45, so the
	/// delay follows the frame rate rather than seconds.
	/// </summary>
	private int[]		m_OG3Counter			= new int[Status.cOG3UtageMax];	// おじさん
	private bool		m_TimerEnable;						// タイマー処理フラグ
	/// <summary>
	/// Countdown in seconds for the end flag; Update subtracts deltaTime only while m_End is false
	/// and sets m_End once the value drops below zero.
	/// </summary>
	private float		m_Time;								// 時間
	private bool		m_End;								// ポップアップ終了フラグ
	/// <summary>
	/// While true, Update counts m_DispTime down, calls dispOG3 when it passes zero, then clears
	/// this flag, so the call happens once per setDispTime.
	/// </summary>
	private bool		m_Disp;								// おじさん表示フラグ
	private float		m_DispTime;							// おじさん表示時間
	private float		m_MoveCounter;						// 移動座標計算用カウンター
	private eMove		m_Move;								// 移動状態
	private bool		m_FirstFrame;						// 最初のフレームだけ実行させるやつ
	/// <summary>
	/// Pending display request written by the start and disp methods and consumed by setVisible,
	/// which sets it back to eNon.
	/// </summary>
	private eType		m_Type;								// 種類
	private int			m_AddTime;							// 増分
	private Sound		m_SoundManager;						// サウンドマネージャー
	/// <summary>
	/// Becomes true on the first setWindow call and stays true; from then on Update rewrites the
	/// timer digits every frame.
	/// </summary>
	private bool		m_TimerLag;							// タイマー表示時ラグ表示フラグ
#endregion

#region private列挙定義
	private enum eMove {								// 移動型
		eNon,												//	　移動なし
		eUp,												//	　上へ
		eDown
	}
	private enum eType {								// 種類
		eNon,												//	　表示なし
		eUtage,												//	　うたげ
		eOG3,												//	　おじさん
		eClear,												//	　クリアー
		eEnd												//	　ゲームオーバー
	}
#endregion

	// 宣言時処理
	private void Awake() {
		UnityEngine.Vector2 pos = new UnityEngine.Vector2();
		int i;

		// 初期化
		m_Move = eMove.eNon;
		m_MoveCounter = 0f;
		m_Type = eType.eNon;
		m_TimerLag = false;
		// Needs an active object named SoundManager in the scene; otherwise GameObject.Find
		// returns null and GetComponent then throws.
		m_SoundManager = GameObject.Find("SoundManager").GetComponent<Sound>();
		
		// ウィンドウ
		pos.x = 0f;
		pos.y = 460f;
		// Each sprite is a separate root object made by Instantiate, so term must end them one by
		// one; destroying this object alone would leave them in the scene.
		m_TObjWindow = Instantiate(m_TexWindow);		// おじさんウィンドウオブジェクト初期化
		m_TObjWindow.init(5);										// 状態パラメータ初期化
		m_TObjWindow.setPriority(98f);								// おじさんウィンドウプライオリティ
		m_TObjWindow.setPosition(pos);								// おじさんウィンドウポジションセット

		// 結果表示文字
		m_TObjResultText = Instantiate(m_TexResultText);		// 結果表示文字オブジェクト初期化
		m_TObjResultText.setPriority(91f);							// 結果表示文字プライオリティ
		m_TObjResultText.setPositionY(-240f);						// 結果表示文字ポジションセット

		// おじさん
		for (i = 0; i < Status.cOG3UtageMax; i++) {
			m_TObjOG3[i] = Instantiate(m_TexOG3) as Tex;			// おじさんオブジェクト初期化
			m_TObjOG3[i].setPriority(96f);							// おじさんプライオリティ
			m_TObjOG3[i].setSizeScale(0.5f);						// おじさん表示サイズ調整
			// The first five slots form the upper row at y 405 and the rest the lower row at y
			// 265; for example, i = 6 gives x = -210 + 105 × 1 = -105 on the lower row.
			if (i < 5) {
				pos.x = cOG3PosX + cOG3Ofs * i;						// おじさん表示座標
				pos.y = 405f;
			} else {
				pos.x = cOG3PosX + cOG3Ofs * (i - 5);				// おじさん表示座標
				pos.y = 265f;
			}
			m_TObjOG3[i].setPosition(pos);							// おじさんポジションセット
		}
		// おじさん番号
		pos.x = cWinPosY;
		pos.y = cOG3PosX;
		for (i = 0; i < Status.cOG3UtageMax; i++) {
			m_TObjOG3No[i] = Instantiate(m_ObjSkinNumber);			// おじさんオブジェクト初期化
			m_TObjOG3No[i].setDigit(2);
			m_TObjOG3No[i].setPriority(95f);							// おじさんプライオリティ
			m_TObjOG3No[i].setScale(0.65f);								// おじさん表示サイズ調整
			// Each slot number sits 50 left of and 50 above its character, so slot 0 is at (-260,
			// 455).
			if (i < 5) {
				pos.x = cOG3PosX + cOG3Ofs * i - 50f;					// おじさん表示座標
				pos.y = 455f;
			} else {
				pos.x = cOG3PosX + cOG3Ofs * (i - 5) - 50f;				// おじさん表示座標
				pos.y = 315f;
			}
			m_TObjOG3No[i].setPosition(pos);							// おじさんポジションセット
		}

		// タイマー
		pos.x = 0f;
		pos.y = 135f;
		m_TObjTimerBase = Instantiate(m_TexTimerBase);		// タイマー表示オブジェクト初期化
		m_TObjTimerBase.setPriority(86f);							// タイマー表示プライオリティ
		m_TObjTimerBase.setPosition(pos);							// タイマー表示ポジションセット

		// The bar starts 145 left of and 10 above the timer base, at (-145, 145), and Update
		// scales it along X.
		pos.x -= 145f;
		pos.y += 10f;
		m_TObjTimerBar = Instantiate(m_TexTimerBar);			// タイマーバー表示オブジェクト初期化
		m_TObjTimerBar.setPriority(84f);							// タイマーバー表示プライオリティ
		m_TObjTimerBar.setPosition(pos);							// タイマーバー表示ポジションセット

		m_SObjTimer = Instantiate(m_ObjSkinNumber);	// 時刻表示オブジェクト初期化
		m_SObjTimer.setDigit(2);
		m_SObjTimer.setPriority(83f);
		// Zero padding with two digits makes a time of 5 read as 05.
		m_SObjTimer.setZero(true);

		m_TimerEnable = false;

		m_ObjAddTimer = Instantiate(m_TexNumber);			// -増分表示オブジェクト初期化
		m_TObjMark = Instantiate(m_TexMark);					// -表示オブジェクト初期化
	}

	// 終了処理
	public void term() {
		int i;

		m_TObjWindow.term();										// おじさんウィンドウオブジェクト終了処理
		m_TObjResultText.term();									// 結果表示文字オブジェクト終了処理
		for (i = 0; i < Status.cOG3UtageMax; i++) {
			m_TObjOG3[i].term();									// おじさんオブジェクト終了処理
		}
		for (i = 0; i < Status.cOG3UtageMax; i++) {
			m_TObjOG3No[i].term();									// おじさんオブジェクト終了処理
		}

		m_TObjTimerBase.term();										// タイマー表示オブジェクト終了処理
		m_TObjTimerBar.term();										// タイマーバー表示オブジェクト終了処理
		m_SObjTimer.term();											// 時刻表示オブジェクト終了処理

		m_ObjAddTimer.term();										// -増分テクスチャ終了処理
		m_TObjMark.term();											// -表示テクスチャ終了処理

		UnityEngine.Object.Destroy(gameObject);						// 終了処理
	}

	// リセット処理
	private void reset() {
		int i;

		m_TObjResultText.setVisible(false);							// 結果表示文字オブジェクト表示状態
		for (i = 0; i < Status.cOG3UtageMax; i++) {
			m_TObjOG3[i].setVisible(false);							// おじさんオブジェクト表示状態
		}
		for (i = 0; i < Status.cOG3UtageMax; i++) {
			m_TObjOG3No[i].resetNumber();						// おじさんオブジェクト表示状態
		}

		m_ObjAddTimer.setVisible(false);							// -増分ポジションセット
		m_TObjMark.setVisible(false);								// -表示状態

		m_AddTime = 0;
	}

	// 更新処理宣言
	private void Update() {
		UnityEngine.Vector2 pos = new UnityEngine.Vector2();

		pos.x = 0f;

		// Only cleared here; upWindow and downWindow set it, so it stays true for at most one
		// frame.
		if (m_FirstFrame) {
			m_FirstFrame = false;
		}

		// ポップアップの終了判定
		if (!m_End) {
			m_Time -= Time.deltaTime;

			if (m_Time < 0f) {
				m_End = true;
			}
		}

		if (m_Disp) {
			m_DispTime -= Time.deltaTime;

			if (m_DispTime < 0f) {
				m_Disp = false;

				dispOG3();
			}
		}

		// タイマーの更新
		if (m_TimerEnable) {			// プレイ可能状態かどうか
			// While the timer is enabled, the digits show the whole seconds and the bar shows the
			// fraction, so 12.3 gives 12 and a bar of about 0.3.
			float timer;

			UnityEngine.Vector2 timerPos = new UnityEngine.Vector2();
			timerPos.x = -200f;
			timerPos.y = cTimerPosY + 225f;

			timer = Status.getTime();

			m_SObjTimer.setPosition(timerPos);

			// Until setWindow has been called once, the digits are not refreshed here.
			if (m_TimerLag) {
				m_SObjTimer.setNumber((int)timer, true);
			}

			// Keeps only the fractional part. An exact whole second other than zero would give an
			// empty bar, so it is shown full instead, while a time of exactly 0 leaves the bar
			// empty.
			timer -= (int)timer;
			if ((timer == 0f) && (Status.getTime() != 0f)) {
				timer = 1f;
			}
			
			m_TObjTimerBar.setSizeScaleX(timer);
		} else {		// プレイ不可能状態
			// Hides the digits on every frame that the timer is off.
			m_SObjTimer.resetNumber();
		}

		int i;

		// Advances each slot's state: eMove lasts one frame, eMoving lasts 45 frames counted in
		// m_OG3Counter, and an eEnd slot is hidden and its number cleared on every frame.
		for (i = 0; i < Status.cOG3UtageMax; i++) {
			switch (Status.getOG3Status(i)) {
				case Status.eOG3Status.eMove:
					Status.setOG3Status(i, Status.eOG3Status.eMoving);
					break;
				case Status.eOG3Status.eMoving:
					m_OG3Counter[i]++;
					if (m_OG3Counter[i] >= 45) {
						Status.setOG3Status(i, Status.eOG3Status.eEnd);
					}
					break;
				case Status.eOG3Status.eEnd:
					m_TObjOG3[i].setVisible(false);
					m_TObjOG3No[i].resetNumber();
					break;
			}
		}
	}

	// うたげになった時の表示
	public void startUtage() {
		reset();

		// With m_Time at 0, the next Update drives it below zero, so doEnd reports true right
		// after that frame.
		m_Time = 0f;
		m_End = false;
		m_TimerEnable = true;

		m_Type = eType.eUtage;
		m_Disp = false;

		if (m_Type != eType.eNon) {
			setVisible();
		}
	}

	// おじさんを出現させたときの処理
	public void dispOG3() {
		// Usually reached from Update when the setDispTime wait expires; it leaves m_Time as set
		// there, so doEnd still follows the countdown that setDispTime started.
		reset();
		if (Status.isOption(Status.eOption.eLongDisp)) {

		}
		// Restarts every slot's 45-frame eMoving count for the new group.
		for (int i = 0; i < Status.cOG3UtageMax; i++) {
			m_OG3Counter[i] = 0;
		}

		m_End = false;
		m_TimerEnable = true;

		m_Type = eType.eOG3;

		if (m_Type != eType.eNon) {
			setVisible();
		}
	}

	// 詳細ウィンドウの表示
	public void dispClear(int time) {
		reset();

		m_Time = 1.5f;
		m_End = false;
		m_TimerEnable = true;
		// The time is only stored here and cleared by reset; the clear display itself shows result
		// texture 0.
		m_AddTime = time;

		m_Type = eType.eClear;
		m_Disp = false;

		if (m_Type != eType.eNon) {
			setVisible();
		}
	}

	// ゲームエンドの表示
	public void dispEnd() {
		reset();

		// Uses the same 1.5 second end countdown as dispClear, but with result texture 1.
		m_Time = 1.5f;
		m_End = false;
		m_TimerEnable = true;

		m_Type = eType.eEnd;

		if (m_Type != eType.eNon) {
			setVisible();
		}
	}

	// 表示状態の設定
	private void setVisible() {
		int i;

		// eUtage shows nothing extra, because reset has already hidden the result text and the
		// slots.
		switch (m_Type) {
			case eType.eUtage:
				break;

			case eType.eOG3:
				for (i = 0; i < Status.cOG3UtageMax; i++) {
					// Every slot gets its texture id, but only the first getUtageOG3Num slots are
					// shown, numbered from 1; with a count of 3, slots 0 to 2 show 1, 2 and 3, and
					// the rest are marked eEnd so Update keeps them hidden.
					m_TObjOG3[i].setTexId(Status.getUtageOG3(i));
					if (i < Status.getUtageOG3Num()) {
						m_TObjOG3[i].setVisible(true);
						m_TObjOG3No[i].setNumber(i+1, true);
					} else {
						Status.setOG3Status(i, Status.eOG3Status.eEnd);
					}
				}
				break;

			case eType.eClear:
				m_TObjResultText.setVisible(true);
				m_TObjResultText.setTexId(0);
				break;

			case eType.eEnd:
				m_TObjResultText.setVisible(true);
				m_TObjResultText.setTexId(1);
				break;
		}

		// Clearing the request makes each start or disp call apply its display only once.
		m_Type = eType.eNon;
	}

	// ウィンドウ終了判定処理
	public bool doEnd() {
		return m_End;
	}

	// ウィンドウを上に動かす
	public void upWindow() {
		// Records an upward move and flags the first frame; the window position itself is not
		// changed here.
		m_MoveCounter = 0f;
		m_Move = eMove.eUp;
		m_FirstFrame = true;

		UnityEngine.Vector2 pos = new UnityEngine.Vector2();
		pos.x = 0f;
		pos.y = cWinPosY;
	}

	// ウィンドウを下に動かす
	public void downWindow() {
		m_MoveCounter = 0f;
		m_Move = eMove.eDown;
		m_FirstFrame = true;

		UnityEngine.Vector2 pos = new UnityEngine.Vector2();
		pos.x = 0f;
		pos.y = cWinUpPosY;
	}

	// 表示状態処理
	// 引数	bool		: 表示状態
	public void setResultText(bool enb) {
		m_TObjResultText.setVisible(enb);
	}

	// 表示状態処理
	// 引数	bool		: 表示状態
	public void setWindow(bool enb) {
		// Once this flag is set, Update keeps redrawing the timer digits from Status.getTime even
		// after a later call hides the window.
		if (!m_TimerLag) {
			m_TimerLag = true;
		}

		m_TObjWindow.setVisible(enb);

		m_TObjTimerBar.setVisible(enb);
		m_TObjTimerBase.setVisible(enb);

		// Showing the window draws the current whole seconds at once instead of waiting for
		// Update.
		if (enb) {
			m_SObjTimer.setNumber((int)Status.getTime(), true);
		} else {
			m_SObjTimer.resetNumber();
		}
	}

	// プライオリティ設定処理
	// 引数	bool		: プライオリティ状態
	public void setPriority(bool up) {
		int i;

		// Both branches keep the same stacking order (window, characters, numbers, timer base,
		// bar, digits); false moves the whole group to a higher band, for example the window from
		// 98 to 211.
		if (up) {
			m_TObjWindow.setPriority(98f);

			m_TObjTimerBar.setPriority(85f);
			m_TObjTimerBase.setPriority(86f);
			m_SObjTimer.setPriority(83f);

			for (i = 0; i < Status.cOG3UtageMax; i++) {
				m_TObjOG3[i].setPriority(96f);
				m_TObjOG3No[i].setPriority(95f);
			}
		} else {
			m_TObjWindow.setPriority(211f);

			m_TObjTimerBar.setPriority(185f);
			m_TObjTimerBase.setPriority(186f);
			m_SObjTimer.setPriority(183f);

			for (i = 0; i < Status.cOG3UtageMax; i++) {
				m_TObjOG3[i].setPriority(207f);
				m_TObjOG3No[i].setPriority(206f);
			}
		}
	}

	// 選択画面表示待機処理
	public void setDispTime() {
		m_Disp = true;
		m_End = false;

		// Sets the wait before dispOG3 runs to the book item value plus 0.55, where the second
		// argument is true unless the long-display option is on. An item value of 2 gives 2.55
		// seconds, while the end flag counts down from 2 at the same time.
		m_DispTime = Status.getItemVal(Status.eItem.eBook, !Status.isOption(Status.eOption.eLongDisp)) + cCurtainTime;
		m_Time = 2f;
	}
}
