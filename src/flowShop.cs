/*
 * Runs the shop screen where coins are spent to raise the level of four items. Awake lays out four
 * rows 185 units apart and a shared level-up effect scaled to the screen, and Start fills in
 * prices, levels and effect values and disables rows that are maxed or unaffordable. Update uses a
 * press-then-release pattern for the buttons. On a level-up it charges Status, raises the level,
 * saves, refreshes that row, plays the effect over the item, and starts a 1.25 second coin
 * countdown on the plate. The owning code sets the sound manager, enables the screen, polls doNext
 * and finally calls term.
 */
using UnityEngine;

public class flowShop : MonoBehaviour {
	// 定数.
	private const int	cItemNum = 4;				// アイテム数.
	private const float cShopPriority = 750.0f;		// ウィンドウのプライオリティ
	private const int	cCoinCount = 127;				// 表示しているコインが変化する間隔（ディレイ）.
	private const float	cRateCount = 75.0f;			// コイン数加算時の分解度.
	/// <summary>
	/// Together with m_PerHeight, holds one screen scale factor measured against a 640 by 1136
	/// reference. It is used to size the effect and to convert item positions into effect
	/// positions.
	/// </summary>
	private float	m_PerWidth;		// Widthのパーセンテージ
	private float	m_PerHeight;	// Heightのパーセンテージ
	/// <summary>
	/// Values 0 to 3 double as the item index and are cast to Status.eItem. eBack, which is 4, is
	/// the value m_BtnDown holds while the back button is armed.
	/// </summary>
	private enum eBtn{				// ボタンの並び順.
		eClock,						// 時計
		ePudding,					// プリン
		eShield,					// シールド
		eBook,						// 什器
		eBack,						// 戻る

	}

	// Publicメンバ変数.
	public Tex				m_TexLevelBtn;				// Lv上げるボタンテクスチャ.
	public Tex				m_TexBtnFade;				// Lv上げるボタン使用不可テクスチャ.
	public Tex				m_TexBackBtn;				// 戻るボタンテクスチャ.
	private Tex				m_TObjBackBtn;				// 戻るボタン.

	public Tex				m_TexTitle;					// トップ画面のタイトル.
	private Tex				m_TObjTitle;				// トップ画面のタイトル.

	public CoinPlate		m_ObjCoinPlate;				// OG3プレート
	private CoinPlate		m_PObjCoin;					// OG3プレート

	public WindowConv		m_TexWindow;				// ウィンドウのテクスチャ.

	public Tex				m_TexItem;					// 時計、プリン、シールド、什器
	public Tex				m_TexName;					// 各名前テキスト名.
	public Tex				m_TexText;					// 効果テキスト.

	public SkinNumber		m_ObjSkinNumber;			// その他の数字
	public SmallNumber		m_ObjSmallNumber;			// Fontの数字
	private SkinNumber		m_SObjTextC;					// 残り◯個◯秒の数字.

	public Tex				m_TexLevel;					// 各Lvテキスト.

	public prironor.ae.CmtAEController	m_PreEffect;			// エフェクトプレファブ.
	private prironor.ae.CmtAEController	m_Effect;

	// Privateメンバ変数.
	private Tex[]		m_TObjLevelBtn = new Tex[cItemNum]	;		// Lv上げるボタン.
	private Tex[]		m_TObjBtnFade = new Tex[cItemNum];			// Lv上げるボタン使用不可.
	
	private WindowConv[]	m_TObjWindow = new WindowConv[cItemNum];		// ウィンドウ.
	private Tex[]		m_TObjItem = new Tex[cItemNum];				// 時計、プリン、シールド、什器.
	private Tex[]		m_TObjName = new Tex[cItemNum];				// 各名前テキスト名.
	private Tex[]		m_TObjText = new Tex[cItemNum];				// 効果テキスト.

	private SkinNumber[]	m_SObjRequire = new SkinNumber[cItemNum];	// 必要硬貨数数字.
	private SkinNumber[]	m_SObjLevel = new SkinNumber[cItemNum];		// Lv数字.
	/// <summary>
	/// Holds values only for rows 1 to 3, the pudding, shield and book rows. The clock row's value
	/// uses m_SObjTextC.
	/// </summary>
	private SmallNumber[]	m_SObjText = new SmallNumber[cItemNum-1];	// 効果テキスト用数字.

	private Tex[]		m_TObjLevel = new Tex[cItemNum];				// 各Lvテキスト.

	public enum eNext {		// 遷移先定義.
		eNon,				// なし
		eMenu,				// メニュー選択.

	};
	private eNext				m_Next;					// 遷移先.
	private bool				m_Enable;				// 処理を行うかどうか.

	private int					m_BtnDown;				// ボタンが押されているかどうか.マイナスだったら押されていない.

	private int					m_SubCoin;				// 現在所持していた硬貨数.
	private	int					m_Coin;					// 引いた後の硬貨数.
	private int					m_NowCoin;				// 表示している硬貨.
	/// <summary>
	/// Goes from 1 down to 0 and is the weight for interpolating the plate between m_Coin and
	/// m_SubCoin. A value of 0 means no countdown is running.
	/// </summary>
	private	float				m_Rate;					// 表示用硬貨.

	// サウンドマネージャー.
	private Sound	m_SoundManager;

	void Awake () {
		m_Rate = 0.0f;
		m_Coin = Status.getCoin();
		m_SubCoin = m_Coin;
		Vector2	cap;
		
		// 各Lvアップボタン作成.
		for ( int i = 0 ; i < cItemNum ; ++i ) {
			// 縦間隔.
            float	a = ( ( float )( i ) * 185.0f );

			// Rows are 185 units apart: row 0's window is at y 350 and row 3's at 350 - 555 =
			// -205. Every y coordinate in the loop subtracts the row's offset a.
			cap.x = 65.0f;
			cap.y = 242.5f - a;
			m_TObjLevelBtn[i] = Instantiate( m_TexLevelBtn );
			m_TObjLevelBtn[i].setPriority( cShopPriority - 1.0f );
			m_TObjLevelBtn[i].setPosition( cap );
			m_TObjLevelBtn[i].setUpdateEnable(true);

			// Lvアップ使用不可.
			m_TObjBtnFade[i] = Instantiate( m_TexBtnFade );
			// The fade overlay sits on the button's position, drawn at a lower priority. It stays
			// hidden until Start or Update finds the row unaffordable.
			m_TObjBtnFade[i].setPriority( (cShopPriority) - 3.0f );
			m_TObjBtnFade[i].setPosition( cap );
			
			cap.x = ( 0.0f );
			cap.y = ( 350.0f ) - a;
			m_TObjWindow[i] = Instantiate( m_TexWindow );
			m_TObjWindow[i].init(3);
			m_TObjWindow[i].setPriority( cShopPriority );
			m_TObjWindow[i].setPosition( cap );

			// アイテムテクスチャ.
			cap.x = ( -212.5f );
			cap.y = ( 287.5f ) - a;
			m_TObjItem[i] = Instantiate( m_TexItem );
			m_TObjItem[i].setPriority( cShopPriority - 1.0f );
			m_TObjItem[i].setTexId(i);
			m_TObjItem[i].setPosition( cap );
			
			// 時計テキストテクスチャ.
			cap.x = ( -18.0f );
			// Places the name 60 above the item icon, at 347.5 - a.
			cap.y += ( 60.0f );
			m_TObjName[i] = Instantiate( m_TexName );
			m_TObjName[i].setPriority( cShopPriority - 1.0f );
			m_TObjName[i].setTexId(i);
			m_TObjName[i].setPosition( cap );

			// 説明文テキストテクスチャ.
			cap.x = ( 62.2f );
			cap.y = ( 307.5f ) - a;
			m_TObjText[i] = Instantiate( m_TexText );
			m_TObjText[i].setPriority( cShopPriority - 1.0f );
			m_TObjText[i].setTexId(i);
			m_TObjText[i].setPosition( cap );

			// Lvテキスト作成.
			cap.x = ( 165.0f );
			cap.y = ( 346.5f ) - a;
			m_TObjLevel[i] = Instantiate( m_TexLevel );
			m_TObjLevel[i].setPriority( cShopPriority - 1.0f );
			m_TObjLevel[i].setPosition( cap );

			// 必要硬貨数テクスチャ作成.
			cap.x = ( 72.0f );
			cap.y = ( 242.5f ) - a;
			m_SObjRequire[i] = Instantiate( m_ObjSkinNumber );
			m_SObjRequire[i].setDigit( 6 , false );
			m_SObjRequire[i].setPriority( (cShopPriority)-2.0f );
			m_SObjRequire[i].setDigitRight( true );
			m_SObjRequire[i].setPosition( cap );

			// Lvテキスト.
			cap.x = ( 225.0f );
			cap.y = ( 347.5f ) - a;
			m_SObjLevel[i] = Instantiate( m_ObjSkinNumber );
			m_SObjLevel[i].setDigit( 2 , false );
			m_SObjLevel[i].setDigitRight( true );
			m_SObjLevel[i].setZero( true );
			m_SObjLevel[i].setPriority( cShopPriority - 1.0f );
			m_SObjLevel[i].setPosition( cap );
		}
		
		// Example: a 1080 by 1920 screen gives 1080 / 640 = 1.6875 and 1920 / 1136 ≈ 1.690. The
		// smaller value, 1.6875, is then used for both axes, so the effect keeps its proportions.
		m_PerWidth = (float)Screen.width/640.0f;
		m_PerHeight = (float)Screen.height/1136.0f;
		
		if(m_PerWidth > m_PerHeight){
			m_PerWidth = m_PerHeight;
		} else {
			m_PerHeight = m_PerWidth;
		}
		
		
		// エフェクトのスケールを拡縮する
		m_Effect = Instantiate(m_PreEffect);
		// The effect is drawn at 55 percent of the screen scale in x and y.
		m_Effect.transform.localScale = new Vector3(m_PerWidth * 0.55f,m_PerHeight * 0.55f, 1.0f);
		
		
		cap.x = ( -60.0f );
		cap.y = ( 310.0f );
		m_SObjTextC = Instantiate( m_ObjSkinNumber );
		m_SObjTextC.setDigit( 2 , false );
		m_SObjTextC.setPriority( (cShopPriority)-2.0f );
		m_SObjTextC.setPosition( cap );
		// Creates three small numbers at fixed positions, y 110, -75 and -261. These fall inside
		// rows 1 to 3, which are also 185 apart.
		for ( int i = 0 ; i < ( cItemNum - 1 ) ; ++i ) {
			m_SObjText[i] = Instantiate( m_ObjSmallNumber );
			m_SObjText[i].setDigit( 2 );
			m_SObjText[i].setTexId( 2 );
			m_SObjText[i].setPriority( (cShopPriority)-2.0f );
		}
		cap.x = ( -6.0f );
		cap.y = ( 110.0f );
		m_SObjText[0].setPosition( cap );
		cap.x = ( -27.0f );
		cap.y = ( -75.0f );
		m_SObjText[1].setPosition( cap );
		cap.x = ( -60.0f );
		cap.y = ( -261.0f );
		m_SObjText[2].setPosition( cap );

		// 戻るボタン作成.
		cap.x = ( 0.0f );
		cap.y = ( -417.5f );
		m_TObjBackBtn = Instantiate( m_TexBackBtn );
		m_TObjBackBtn.setPriority( cShopPriority );
		m_TObjBackBtn.setPosition( cap );
		m_TObjBackBtn.setSize(new Vector2(200.0f, 83.0f));
		m_TObjBackBtn.setUpdateEnable(true);
		m_TObjBackBtn.setButtonAnime(true);

		// タイトルテクスチャ作成.
		cap.y = ( 490.0f );
		m_TObjTitle = Instantiate( m_TexTitle );
		m_TObjTitle.setPriority( cShopPriority );
		m_TObjTitle.setPosition( cap );

		m_PObjCoin = Instantiate(m_ObjCoinPlate);
		// The coin plate ends at x -95, y 420, because cap still holds the title position x 0, y
		// 490.
		cap.x -= (95.0f);
		cap.y -= (70.0f);
		m_PObjCoin.setPriority(cShopPriority);
		m_PObjCoin.setPosition(cap);
	}
	
	// オブジェクト削除.
	public void term() {
		for ( int i = 0 ; i < cItemNum ; ++i ) {
			m_TObjLevelBtn[i].term();
			m_TObjBtnFade[i].term();
			m_TObjWindow[i].term();
			m_TObjItem[i].term();
			m_TObjName[i].term();
			m_TObjText[i].term();
			m_TObjLevel[i].term();

			m_SObjLevel[i].term();
			m_SObjRequire[i].term();
		}
		m_SObjTextC.term();
		m_SObjText[0].term();
		m_SObjText[1].term();
		m_SObjText[2].term();
		
		m_TObjBackBtn.term();
		m_TObjTitle.term();
		m_PObjCoin.term();
		Destroy(m_Effect.gameObject);
		Destroy( gameObject );
	}
	
	// Use this for initialization
	void Start () {
		for ( int i = 0 ; i < cItemNum ; ++i ) {
			m_TObjLevelBtn[i].setVisible( true );
			m_TObjWindow[i].setVisible( true );
			m_TObjItem[i].setVisible( true );
			m_TObjName[i].setVisible( true );
			m_TObjText[i].setVisible( true );
			m_TObjLevel[i].setVisible( true );

			// Prices and levels come straight from Status. Levels are shown plus one, so a stored
			// level 0 reads as 1.
			m_SObjRequire[i].setNumber( Status.getItemPrice( ( Status.eItem )( i ) ) , true, 0 );

			m_SObjLevel[i].setNumber( Status.getItemLevel( ( Status.eItem )( i ) ) + 1 , true, 0 );
			m_SObjLevel[i].setScale( 0.7f );
		}
		// At clock level 9 the clock value moves from x -60 to x -69. Update reapplies the same
		// rule after each clock upgrade.
		if(Status.getItemLevel(Status.eItem.eClock) == 9){
			m_SObjTextC.setPosition(new Vector2(-69.0f, 310.0f));
		}
		m_SObjTextC.setNumber( ( int )Status.getItemVal( Status.eItem.eClock ) , true, 0 );
		m_SObjTextC.setScale( 0.5f );
		
		m_SObjText[0].setNumber(Status.getItemVal(Status.eItem.ePudding, false) - 0.1f, true);
		m_SObjText[1].setNumber(2.0f - Status.getItemVal(Status.eItem.eShield, false), true);
		m_SObjText[2].setNumber(2.0f - Status.getItemVal(Status.eItem.eBook, false), true);

		for ( int i = 0 ; i < ( cItemNum - 1 ) ; ++i ) {
			m_SObjText[i].setScale( 0.5f );
		}

		m_TObjBackBtn.setVisible( true );
		m_TObjTitle.setVisible( true );

		m_PObjCoin.setNumber( Status.getCoin() );
		
		int coin = Status.getCoin();
		for ( int i = 0 ; i < cItemNum ; ++i ) {
			// A maxed row switches its button to texture 1, stops it from updating and clears its
			// price. A row below max that costs more than the coins held gets the fade overlay and
			// a disabled button.
			if ( Status.getItemLevel( ( Status.eItem )( i ) ) == Status.cItemLevelMax[i] ) {
				m_TObjLevelBtn[i].setUpdateEnable(false);
				m_TObjLevelBtn[i].setTexId(1);
				m_SObjRequire[i].resetNumber();
			} else if( coin < Status.getItemPrice( ( Status.eItem )( i ) ) ){
				m_TObjBtnFade[i].setVisible(true);
				m_TObjLevelBtn[i].setUpdateEnable(false);
			}
		}
	}
	
	// Update is called once per frame
	void Update() {
		// Stays -1 unless a button release completes this frame. A value of -1 matches no case in
		// the switch below.
		int		btn = -1;
		bool	coinUpdateFlag = false;
		if ( !m_Enable ) {
			return;
		}
		
		if(Input.GetKeyUp(KeyCode.Escape)){
			m_Next = eNext.eMenu;
			m_SoundManager.play( Sound.eNo.eCancel );
			return;
		}
		// ------ボタン操作.
		if ( m_BtnDown == -1 ) {
			for ( int i = 0 ; i < cItemNum ; ++i ) {
				if ( m_TObjLevelBtn[i].isDown() == true ) {
					m_BtnDown = i;
					break;
				}
			}
			// The back button is checked after the level buttons, so if both go down in the same
			// frame, back wins.
			if ( m_TObjBackBtn.isDown() == true ) {
				m_BtnDown = ( int )( eBtn.eBack );
			}		
		} else {
			if ( m_BtnDown == ( int )( eBtn.eBack ) ) {
				if ( m_TObjBackBtn.isHit() == false ) {
					m_BtnDown = -1;
				} else {
					if ( m_TObjBackBtn.isUp() == true ) {
						btn = ( int )( eBtn.eBack );
						m_BtnDown = -1;
					}
				}
			} else {
				if ( m_TObjLevelBtn[m_BtnDown].isHit() == false ) {
					m_BtnDown = -1;
				} else {
					if ( m_TObjLevelBtn[m_BtnDown].isUp() == true ) {
						btn = m_BtnDown;
						m_BtnDown = -1;
					}
				}
			}
		}
		
		
		
		// Lv上げボタン押した時の処理.
		switch ( ( eBtn )( btn ) ) {
			case eBtn.eClock:				// 砂時計Lv上げ.
			case eBtn.ePudding:				// プリンLv上げ.
			case eBtn.eShield:				// シールドLv上げ.
			case eBtn.eBook:				// 什器Lv上げ.
			// Lv上げ.
			if ( Status.getItemLevel( ( Status.eItem )( btn ) ) != Status.cItemLevelMax[btn] ) {
				int	cost = Status.getItemPrice( ( Status.eItem )( btn ) );
				// A purchase needs enough coins and no effect currently playing. If either fails,
				// nothing is bought, but coinUpdateFlag is still set below.
				if ( Status.getCoin() >= cost && !m_Effect.IsPlaying() ) {
					m_SoundManager.play( Sound.eNo.eLevelup , true );

					// When no countdown is running, the animation starts from Status's coin count.
					// Mid-countdown it starts from the shown m_NowCoin, so the plate continues
					// from the number on screen instead of jumping.
					if ( m_Rate == 0.0f ) {
						m_Coin = Status.getCoin();
					} else {
						m_Coin = m_NowCoin;
					}
					
					m_SubCoin = (Status.getCoin() - cost);
					m_Rate = 1.0f;

					// Status is charged, levelled and saved before the row is refreshed, so the
					// price and level read below are the post-upgrade values.
					Status.subCoin( cost );
					Status.addItemLevel( ( Status.eItem )( btn ) );
					Status.save();
					m_SObjRequire[btn].resetNumber();
					m_SObjRequire[btn].setNumber( Status.getItemPrice( ( Status.eItem )( btn ) ) , true , 0 );
					m_SObjLevel[btn].setNumber( Status.getItemLevel( ( Status.eItem )( btn ) ) + 1 , true , 0 );
					m_SObjLevel[btn].setScale( 0.7f );
					
					// Lv+エフェクトを出す.
					m_Effect.transform.position = new Vector3(m_TObjItem[btn].getPosition().x * m_PerWidth,
					                                         m_TObjItem[btn].getPosition().y * m_PerHeight,
					                                         740.0f);
					                                        
					m_Effect.Play();
					
					// Refreshes only the upgraded row's value, using the same formulas and
					// positions as Start.
					if ( btn == 0 ) {
						if ( Status.getItemLevel( ( Status.eItem )( btn ) ) == 9 ) {
							m_SObjTextC.setPosition(new Vector2(-69.0f, 310.0f));
						}
						m_SObjTextC.setNumber( ( int )Status.getItemVal( Status.eItem.eClock ) , true, 0 );
						m_SObjTextC.setScale( 0.5f );
					} else if ( btn == 1 ) {
						m_SObjText[btn-1].setNumber(Status.getItemVal((Status.eItem)(btn), false) - 0.1f, true);
						m_SObjText[btn-1].setScale( 0.5f );
					} else {
						m_SObjText[btn-1].setNumber( 2.0f - Status.getItemVal( ( Status.eItem )( btn ) ), true );
						m_SObjText[btn-1].setScale( 0.5f );

					}
				}
				coinUpdateFlag = true;
			} else {
				m_SoundManager.play( Sound.eNo.eInCorrect, true );
			}
			break;
			
			case eBtn.eBack:		// Backボタン.
			m_Next = eNext.eMenu;
			m_SoundManager.play( Sound.eNo.eCancel );
			break;
		}

		// 必要硬貨数テキスト更新.
		if ( coinUpdateFlag ) {
			int	i;
			int	coin = Status.getCoin();
			for ( i = 0 ; i < cItemNum ; ++i ) {
				if ( Status.getItemLevel( ( Status.eItem )( i ) ) == Status.cItemLevelMax[i] ) {
					m_TObjLevelBtn[i].setTexId(1);
					m_SObjRequire[i].resetNumber();
				} else if ( coin < Status.getItemPrice( ( Status.eItem )( i ) ) ) {
					m_TObjBtnFade[i].setVisible( true );
					m_TObjLevelBtn[i].setUpdateEnable(false);

				}
			}
		}
		
		if(m_Rate > 0.0f){
			// The weight drops from 1 to 0 over 1.25 seconds. Example: from 1000 coins with a cost
			// of 300, the plate shows 1000 at the start, 850 after 0.625 seconds and 700 at the
			// end. At that point it is reset and set from Status so it shows the exact count.
			m_Rate -= Time.deltaTime / 1.25f;
			if(m_Rate < 0.0f){
				m_Rate = 0.0f;
			}
			m_NowCoin = (int)Mathf.Lerp(m_SubCoin, m_Coin, m_Rate);
			m_PObjCoin.setNumber(m_NowCoin);
			if(m_Rate == 0.0f){
				m_PObjCoin.resetNumber();
				m_PObjCoin.setNumber( Status.getCoin() );
			}
		}
	}
	
	// Enableをセットする.
	public void setEnable( bool flag ) {
		m_Enable		= flag;
	}
	
	// 処理先を返す.
	public eNext doNext() {
		return m_Next;
	}
	
	/// <summary>
	/// Must be set before enabling, because the Escape, back and level-up paths all call
	/// m_SoundManager.play.
	/// </summary>
	public void setSoundManager( Sound mng ) {
		m_SoundManager = mng;
	}
}
