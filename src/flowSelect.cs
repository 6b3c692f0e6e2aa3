/*
 * Runs the screen where the player picks which of four item options to switch on before a game,
 * showing for each option its cost, the item's level and its current value. Awake builds every
 * sprite and number, Start fills in checkbox states and item values from Status, and Update
 * handles input each frame. Update dims options that can't be afforded, runs the back, checkbox
 * and OK buttons, and steps the coin plate toward the spendable coin count. The owning code must
 * call setSoundManager before input can arrive, enable the screen with setEnable, poll doNext for
 * the chosen destination, and call term to tear everything down.
 */
using UnityEngine;

public class flowSelect : MonoBehaviour {
	// 定数.
	private const float	cSelWinPosY = 180.0f;		// 選択ウィンドウのY座標.
	private const float	cMesWinPosY = -80.0f;		// メッセージウィンドウのY座標.
	private const float	cMessagePosY = 220.0f;		// メッセージの初期Y座標.
	private const float	cSelOG3CoinPosY = 190.0f;		// 選択OG3硬貨の初期Y座標.
	private const float	cSelOG3CoinPosX = 60.0f;		// 選択OG3硬貨の初期X座標.
	private const int	cItemNum = 4;				// アイテム数.
	private const float	cWinPri = 750.0f;			// 選択ウィンドウのプライオリティ.
	private const float	cDefOG3Scale = 0.6f;		// 通常硬貨の拡縮サイズ.
	private const float	cOKBtnPosY = 90.0f;				// OKボタンのY座標.

	// Publicメンバ変数.
	public Tex			m_TexTitle;					// オプション選択タイトル.
	private Tex			m_TObjTitle;				// オプション選択タイトル.
	public WindowConv	m_TexWindow;				// 選択ウィンドウのテクスチャ.
	public Tex			m_TexDisable;				// 選択ウィンドウのオプションを選べない状態のテクスチャ.
	public Tex			m_TexBack;					// 戻るボタンテクスチャ.
	private Tex			m_TObjBackBtn;				// 戻るボタンテクスチャ.
	private bool		m_BackBtn;					// 戻るボタンが押されたことを記憶するフラグ.

	public CoinPlate	m_ObjCoinPlate;				// OG3プレート
	public SkinNumber	m_ObjSkinNumber;			// OG3数表示
	public SmallNumber	m_ObjSmallNumber;			// OG3消費数表示
	private CoinPlate	m_PObjCoin;					// OG3プレート

	public Tex			m_TexSelItem;				// 時計、プリン、シールド、本のテクスチャ.
	public Tex			m_TexSelCheckBox;			// チェックボックスのテクスチャ.
	public Tex			m_TexItemText;				// アイテム名.

	public Tex			m_TexLv;					// Lvテクスチャ.
	public Tex			m_TexText;					// 秒、個の文字テクスチャ.
	public Tex			m_TexClover;				// アイテム名.
	private Tex			m_TObjText;					// 秒、個の文字オブジェクト.

	private SkinNumber	m_SObjValueC;				// 硬貨消費数数字.

	// Privateメンバ変数。.
	private WindowConv[]	m_TObjSelWin = new WindowConv[cItemNum];		// 選択ウィンドウ.
	private Tex[]			m_TObjDisable = new Tex[cItemNum];			// 選択ウィンドウのオプションを選べない状態のテクスチャ.
	private Tex[]			m_TObjSelItem = new Tex[cItemNum];			// 時計、プリン、シールド、本のテクスチャ.
	private Tex[]			m_TObjSelCheckBox = new Tex[cItemNum];		// チェックボックスのテクスチャ.
	private Tex[]			m_TObjItemText = new Tex[cItemNum];			// アイテム名.
	private Tex[]			m_TObjLv = new Tex[cItemNum];				// Lvテキスト.
	private Tex[]			m_TObjClover = new Tex[cItemNum];			// クローバーテキスト.

	private SkinNumber[]	m_SObjLv = new SkinNumber[cItemNum];			// Lv数字.
	private SkinNumber[]	m_CObjSelCoin = new SkinNumber[cItemNum];		// OG3消費数数字.
	private SmallNumber[]	m_SObjValue = new SmallNumber[cItemNum];	// 小数点付き数値.

	private int				m_CheckBox;				// チェックボックスボタンが押されているかどうか.マイナスだったら押されていない.
	public Tex				texOK;					// OKボタンテクスチャ.
	private Tex				objOK;					// OKボタン.
	private bool			m_OK;					// OKが押されたことを記憶するフラグ.
	private float			m_OKCounter;			// OKボタンの点滅用カウンタ.

	public enum eNext {		// 遷移先定義.
		eNon,				// なし
		eGame,				// ゲーム画面.
		eCoin,				// コイン等購入画面
		eMenu,				// メニュー選択.
		eColle,				// コレクション画面.
	};
	private eNext				m_Next;					// 遷移先.

	private bool			m_Enable;				// 処理を行うかどうか.

	// サウンドマネージャー.
	private Sound	m_SoundManager;

	private int m_CoinCount;

	/// <summary>
	/// Creates all objects once, before Start runs, so Start and Update can use every array slot
	/// without checks. Positions reuse one cap vector that moves down each row, so most offsets
	/// below are relative to the previous placement.
	/// </summary>
	void Awake () {
		Vector2 cap;
		m_CheckBox = -1;
		m_OK = false;

		m_Next = eNext.eNon;
		m_Enable = false;

		// 戻るボタン作成.
		m_TObjBackBtn = Instantiate( m_TexBack );
		m_TObjBackBtn.setPriority( cWinPri );
		cap.x = -180.0f;
		cap.y = -417.5f;
		m_TObjBackBtn.setPosition( cap );
		m_TObjBackBtn.setUpdateEnable(true);
		m_TObjBackBtn.setButtonAnime(true);
		m_BackBtn = false;

		// 各アイテムを作成.
		for ( int i = 0 ; i < cItemNum ; ++i ) {
			// ウィンドウ作成.
			cap.x = 0.0f;
			// Rows are 128 units apart from the top: row 0's window sits at y 345 and row 3's at
			// 345 - 3 * 128 = -39.
			cap.y = 345.0f - ( ( float )( i ) * 128.0f );
			m_TObjSelWin[i] = Instantiate( m_TexWindow );
			m_TObjSelWin[i].init(2);
			m_TObjSelWin[i].setPriority( cWinPri );
			m_TObjSelWin[i].setPosition( cap );

			// 選択窓作成.
			cap.y -= ( 35.0f );
			m_TObjDisable[i] = Instantiate( m_TexDisable );
			m_TObjDisable[i].setPriority( cWinPri - 7.0f );
			m_TObjDisable[i].setPosition( cap );

			// 時計、プリン、シールド、什器のテクスチャ作成.
			cap.y -= ( 5.0f );
			cap.x = -160.0f;
			m_TObjSelItem[i] = Instantiate( m_TexSelItem );
			m_TObjSelItem[i].setPriority( cWinPri - 5.0f );
			m_TObjSelItem[i].setTexId( i );
			m_TObjSelItem[i].setPosition( cap );

			// チェックボックスのテクスチャ作成.
			cap.x = -250.0f;
			m_TObjSelCheckBox[i] = Instantiate( m_TexSelCheckBox );
			m_TObjSelCheckBox[i].setPriority( cWinPri - 5.0f );
			m_TObjSelCheckBox[i].setPosition( cap );
			m_TObjSelCheckBox[i].setSize( new Vector2( 1200.0f , 100.0f ) );
			m_TObjSelCheckBox[i].setUpdateEnable(true);

			// 硬貨数テクスチャ作成.
			cap.y -= ( 15.0f );
			cap.x = ( 120.0f );
			m_CObjSelCoin[i] = Instantiate( m_ObjSkinNumber );
			m_CObjSelCoin[i].setDigit( 5 , false );
			m_CObjSelCoin[i].setDigitRight( true );
			m_CObjSelCoin[i].setPriority( cWinPri - 5.0f );
			m_CObjSelCoin[i].setPosition( cap );
			// The cost shown here is the same Status.getOptionValue(i) that Update compares with
			// the spendable coins.
			m_CObjSelCoin[i].setNumber( Status.getOptionValue( i ) , true );

			cap.x = 68.0f;
			m_TObjClover[i] = Instantiate( m_TexClover );
			m_TObjClover[i].setPriority( cWinPri - 5.0f );
			m_TObjClover[i].setPosition( cap );

			// Lvテクスチャ作成.
			cap.x = -190.0f;
			cap.y -= ( 5.0f );
			m_TObjLv[i] = Instantiate( m_TexLv );
			m_TObjLv[i].setPriority( cWinPri - 6.0f );
			m_TObjLv[i].setPosition( cap );

			// Lv数テクスチャ作成.
			cap.x = -150.0f;
			cap.y += ( 3.0f );
			m_SObjLv[i] = Instantiate( m_ObjSkinNumber );
			m_SObjLv[i].setDigit( 2 , false );
			m_SObjLv[i].setDigitRight( true );
			m_SObjLv[i].setZero( true );
			m_SObjLv[i].setPriority( cWinPri - 6.0f );
			m_SObjLv[i].setPosition( cap );
			// Stored item levels start at zero, so the display adds one: a stored level of 0 shows
			// as 1.
			m_SObjLv[i].setNumber( Status.getItemLevel( ( Status.eItem )( i ) ) + 1 , true );
			m_SObjLv[i].setScale( 0.75f );

//				 設定値表示.
			cap.x = 105.0f;
			cap.y += ( 53.0f );
			m_TObjItemText[i] = Instantiate( m_TexItemText );
			m_TObjItemText[i].setPriority( cWinPri - 5.0f );
			m_TObjItemText[i].setTexId( i );
			m_TObjItemText[i].setPosition( cap );

			// 値.
			if ( i == 0 ) {
				// At stored level 9 the row 0 value moves from x -15 to x -7.
				if ( Status.getItemLevel( ( Status.eItem )( i ) ) == 9 ) {
					cap.x = -7.0f;
				} else {
					cap.x = -15.0f;
				}
				m_SObjValueC = Instantiate( m_ObjSkinNumber );
				m_SObjValueC.setDigit( 2 , false );
				m_SObjValueC.setDigitRight( true );
				m_SObjValueC.setPriority( cWinPri - 6.0f );
				m_SObjValueC.setPosition( cap );
				m_SObjValueC.setNumber( ( int )Status.getItemVal( ( Status.eItem )( i ) ) , true );
				m_SObjValueC.setScale( 0.5f );
			} else {
				cap.x = -2.0f;
				// Row 3's value is placed 39.5 further right than rows 1 and 2, at x 37.5 instead
				// of -2.
				if ( i == 3 ) {
					cap.x += 39.5f;
				}
				// Only the layout is set here; the numbers for rows 1 to 3 are filled in by Start.
				m_SObjValue[i-1] = Instantiate( m_ObjSmallNumber );
				m_SObjValue[i-1].setDigit( 2 );
				m_SObjValue[i-1].setDigitRight( true );
				m_SObjValue[i-1].setPriority( cWinPri - 6.0f );
				m_SObjValue[i-1].setTexId( 2 );
				m_SObjValue[i-1].setPosition( cap );
			}
		}

		cap.x = 0.0f;
		cap.y = 490.0f;
		m_TObjTitle = Instantiate( m_TexTitle );
		m_TObjTitle.setPriority( cWinPri );
		m_TObjTitle.setPosition( cap );

		m_PObjCoin = Instantiate( m_ObjCoinPlate );
		cap.x = -95.0f;
		cap.y = 420.0f;
		m_PObjCoin.setPriority( cWinPri );
		m_PObjCoin.setPosition(cap);

		
		objOK = Instantiate(texOK);
		objOK.setPriority(cWinPri);
		objOK.setPositionY(-307.5f);
		objOK.setUpdateEnable(true);
		objOK.setButtonAnime(true);
		m_OKCounter = 0.0f;

		// Spendable coins are the coins held minus Status.getPayCoin(false). Starting the counter
		// at that value means the plate doesn't animate when the screen opens.
		m_CoinCount = Status.getCoin() - Status.getPayCoin( false );

		// 消費 テクスチャ作成.
		m_TObjText = Instantiate( m_TexText );
		m_TObjText.setPriority( cWinPri );
		m_TObjText.setPositionY(-197.5f);

		m_PObjCoin.setNumber(m_CoinCount);
	}

	// オブジェクト削除
	public void term() {
		// Releases every object made in Awake, using the same row 0 and rows 1 to 3 split for the
		// value numbers, then destroys this component's GameObject.
		m_TObjBackBtn.term();
		for ( int i = 0 ; i < cItemNum ; ++i ) {
			m_TObjSelWin[i].term();
			m_TObjDisable[i].term();
			m_TObjSelItem[i].term();
			m_TObjSelCheckBox[i].term();
			m_CObjSelCoin[i].term();
			m_TObjClover[i].term();
			m_TObjLv[i].term();
			m_SObjLv[i].term();
			m_TObjItemText[i].term();
			if ( i == 0 ) {
				m_SObjValueC.term();
			} else {
				m_SObjValue[i-1].term();
			}
		}
		m_TObjTitle.term();
		m_PObjCoin.term();
		objOK.term();
		m_TObjText.term();
		Destroy( gameObject );
	}

	// Use this for initialization
	void Start () {
		// Makes the built objects visible and syncs each checkbox with Status.isOption. Texture id
		// 1 means checked and 0 means unchecked, and Update later reads this id back as the
		// checked state.
		m_TObjTitle.setVisible( true );
		m_TObjBackBtn.setVisible( true );

		// These three derived values match the shop's effect text, which takes 0.1 off, so a
		// pudding value of 1.5 shows 1.4, and a shield value of 1.2 shows 0.8.
		m_SObjValue[0].setNumber(Status.getItemVal(Status.eItem.ePudding, false) - 0.1f, true);
		m_SObjValue[1].setNumber(2.0f - Status.getItemVal(Status.eItem.eShield, false), true);
		m_SObjValue[2].setNumber(2.0f - Status.getItemVal(Status.eItem.eBook, false), true);

		for ( int i = 0 ; i < cItemNum ; ++i ) {
			if ( Status.isOption( ( Status.eOption )( i ) ) ) {
				m_TObjSelCheckBox[i].setTexId(1);
			} else {
				m_TObjSelCheckBox[i].setTexId(0);
			}
			m_TObjSelCheckBox[i].setVisible( true );
			m_TObjSelItem[i].setVisible( true );
			m_TObjSelWin[i].setVisible( true );
			m_TObjClover[i].setVisible( true );
			m_TObjLv[i].setVisible( true );

			m_TObjItemText[i].setVisible( true );
			// The 0.5 scale is applied only to rows 1 to 3 here, because m_SObjValueC was already
			// scaled in Awake.
			if ( i != 0 ) {
				m_SObjValue[i-1].setScale( 0.5f );
			}
		}
		objOK.setVisible(true);
		m_TObjText.setVisible( true );
	}
	
	// Update is called once per frame
	void Update() {
		// ---------- コイン数で選べないオプションの明暗.
		for ( int i = 0 ; i < cItemNum ; ++i ) {
			// Only unchecked rows are re-evaluated each frame. The overlay shows when spendable
			// coins fall below the option's cost: for example, 120 spendable against a cost of 150
			// dims the row.
			if ( m_TObjSelCheckBox[i].getTexId() == 0 ) {
				if ( (Status.getCoin() - Status.getPayCoin( false )) >= Status.getOptionValue( i ) ) {
					m_TObjDisable[i].setVisible( false );
				} else {
					m_TObjDisable[i].setVisible( true );
				}
			}
		}
		// Scales by frame time, so the counter grows by 1 per frame at 60 fps and by 2 per frame
		// at 30 fps. Subtracting 20 instead of resetting to 0 keeps the leftover fraction. This
		// runs even while the screen is disabled.
		m_OKCounter += 1.0f * ( Time.deltaTime / 0.016666668f );
		if ( m_OKCounter > 20.0f)
		{
			m_OKCounter -= 20.0f;
		}
		// ---------- 行動.
		if ( m_Next != eNext.eNon || !m_Enable ) {
			return;
		}

		if(Input.GetKeyUp(KeyCode.Escape)){
			m_BackBtn = false;
			m_Next = eNext.eMenu;
			m_SoundManager.play( Sound.eNo.eCancel );
			return;
		}
		
		// ---------- 戻るボタン.
		if ( m_BackBtn == false ) {
			if ( m_TObjBackBtn.isDown() == true ) {
				m_BackBtn = true;
			}
		} else {
			if ( m_TObjBackBtn.isHit() == false ) {
				m_BackBtn = false;
			} else {
				if ( m_TObjBackBtn.isUp() == true ) {
					m_BackBtn = false;
					m_Next = eNext.eMenu;
					m_SoundManager.play( Sound.eNo.eCancel );
					return;
				}
			}
		}
		
	
		// Only one checkbox can be armed at a time. The loop stops at the first pressed row that
		// is allowed.
		if ( m_CheckBox == -1 ) {
			for ( int i = 0 ; i < cItemNum ; ++i ) {
				if ( m_TObjSelCheckBox[i].isDown() == true ) {
					// チェックボックスが押されている.
					if ( (Status.getCoin()- Status.getPayCoin( false )) >= Status.getOptionValue( i ) || 
					     Status.isOption( ( Status.eOption )( i ) ) ) {
						// コイン数が足りている or すでにチェックボックスにチェックされている.
						m_CheckBox = i;
						break;
					}
				}
			}
		} else {
			if ( m_TObjSelCheckBox[m_CheckBox].isHit() == false ) {
				// 外れた.
				m_CheckBox = -1;
			} else {
				if ( m_TObjSelCheckBox[m_CheckBox].isUp() == true ) {
					// After the toggle, the texture and sound follow Status.isOption, so the
					// display matches what Status reports rather than an assumed toggle direction.
					Status.switchOption( ( Status.eOption )( m_CheckBox ) );
					if ( Status.isOption( ( Status.eOption )( m_CheckBox ) ) ) {
						m_TObjSelCheckBox[m_CheckBox].setTexId(1);
						m_SoundManager.play( Sound.eNo.eBuy, true );
					} else {
						m_TObjSelCheckBox[m_CheckBox].setTexId(0);
						m_SoundManager.play( Sound.eNo.eCancel, true );
					}
					m_CheckBox = -1;
				}
			}
		}

		Vector2	cap;
		cap.y = cSelOG3CoinPosY;
		cap.x = cSelOG3CoinPosX;

		// OKボタン処理.
		if(!m_OK){
			// The OK button can only be armed while its texture id is 0.
			if(objOK.getTexId() == 0 && objOK.isDown() == true){
				// OKボタンが消えていたら押せない.
				m_OK = true;
			}
		} else {
			if(objOK.isHit() == false){
				// 外れた.
				m_OK = false;
			} else {
				if(objOK.isUp() == true){
					m_OK = false;
					m_Next = eNext.eGame;
					m_SoundManager.play( Sound.eNo.eStartEnd, true );
				}
			}
		}

		// 所持OG3のカウンタ表示
		int coinCount = Status.getCoin() - Status.getPayCoin( false );
		// Moves 47 per frame toward the spendable count and clamps on overshoot. For example,
		// going from 1000 shown to 900 actual shows 953, then 906, then 900 instead of 859.
		if(coinCount < m_CoinCount){
			m_CoinCount -= 47;
			if(coinCount >= m_CoinCount){
				m_CoinCount = coinCount;
			}
		} else if(coinCount > m_CoinCount){
			m_CoinCount += 47;
			if(coinCount <= m_CoinCount){
				m_CoinCount = coinCount;
			}
		}

		cap.x = 0.0f;
		cap.y = -75.0f - 85.0f;
		m_PObjCoin.setNumber(m_CoinCount);
	}

	// 処理先を返す.
	public eNext doNext() {
		return m_Next;
	}

	// Enableをセットする.
	public void setEnable( bool flag ) {
		m_Enable		= flag;
	}

	/// <summary>
	/// Must be set before input is handled, because the back, Escape, checkbox and OK paths all
	/// call m_SoundManager.play.
	/// </summary>
	public void setSoundManager( Sound mng ) {
		m_SoundManager = mng;
	}
}
