using UnityEngine;
using prironor.ae;

/// <summary>
/// The Colle class of the Yakata flow
/// </summary>
public class flowYakata : MonoBehaviour {

	/// <summary>
	/// The enum of the next scene
	/// </summary>
	public enum eNext {
		/// <summary>Colle scene</summary>
		eNon,
		/// <summary>Return</summary>
		eReturn,
		/// <summary>Coin Increasing</summary>
		eCoin,

	};
	const float cWinPri = 750.0f; /// Priority for the page windows
	const float cRateCount = 75.0f;
	const float cWinTitlePosY = 430.0f; /// Y position for the titles
	const int cOG3Num = 12; /// OG3 num on the page
	bool	m_Enable;			///< If it is true update is enable

	public Tex		m_TexPageBar;		///< Yakata Page Window
	public Tex		m_TexMark;			///< Mark Yakata Page
	public SkinNumber	m_ObjSkinNumber;	///< The num set for the Yakata Page
	public CoinNumber	m_ObjCoinNumber;	///< The num set for the coins
	public CoinPlate	m_ObjCoinPlate;		///< Coin plate
	public Tex		m_TexBack;			///< Return button
	Tex	m_TObjBackBtn;		///< Return button
	public ColleWindow	m_ObjWin;			///< The page windows
	ColleWindow	m_WObjWindow;		///< The page windows

	SkinNumber	m_SObjTotalPage;	///< The total page 
	SkinNumber	m_SObjNowPage;		///< The now page
	Tex	m_TObjMark;				///< The mark Yakata Page
	Tex	m_TObjPageBar;			///< The Yakata Page Window

	const float cDefOG3Scale = 0.58f; /// OG3 scale

	public Tex	m_TexArrow;			///< Left and right arrow
	const int	cArrowNum = 2; /// Arrow num
	Tex[] m_TObjArrow = new Tex[cArrowNum];		///< Arrow
	int	m_ArrowCount;		///< The arrow count for the animation

	public Tex	m_TexOG3;			///< OG3 texture
	Tex[] m_TObjOG3 = new Tex[cOG3Num];			///< OG3
	SkinNumber[]	m_SObjNumber = new SkinNumber[cOG3Num];		///< The numbers

	Tex[] m_TObjLevelMark = new Tex[cOG3Num];	///< The level marks

	int	m_OG3;		///< The Selected OG3 icon
	/// <summary>
	/// 52 items split into pages of 12 gives ceil(52 / 12) = 5 pages; the last page holds only 4
	/// items.
	/// </summary>
	int m_OG3PageNum = Mathf.CeilToInt (Status.cOG3Num / (float)cOG3Num); /// The num of the pages

	int m_MoveID = -1;//touchID

	WindowConv	m_TObjOG3Win;	///< OG3 Window
	public WindowConv	m_TexOG3Win;	///< OG3 Window

	Tex	m_TObjOG3Close;			///< OG3 Window Close
	public Tex	m_TexOG3Close;			///< OG3 Window Close

	Tex	m_TObjOG3Name;			///< The name
	public Tex	m_TexOG3Name;			///< The name

	Tex	m_TObjOG3Tex;			///< The image of OG3
	Tex	m_TObjOG3LevelText;		///< The level text
	public Tex	m_TexOG3LevelText;		///< The level text

	Tex	m_TObjOG3LevelBtn;		///< The level button
	public Tex	m_TexOG3LevelBtn;		///< The level button

	Tex	m_TObjOG3BtnFade;		///< The fade on the level button
	public Tex	m_TexOG3BtnFade;		///< The fade on the level button

	SkinNumber		m_SObjOG3Level;		///< The now level
	CoinNumber		m_CObjOG3Level;		///< The coin value
	CoinPlate		m_PObjOG3Coin;		///< The coin Plate

	public Tex	m_TexOG3BonusText;		///< The level text
	public prironor.ae.CmtAEController m_PreEffect;
	CmtAEController	m_Effect;

	int	m_WindowOG3;		///< The opened OG3 window(the previous setting)
	bool	m_LevelBtn;		///< If the Level button is downed
	bool	m_CloseBtn;		///< If the close button is downed
	SkinNumber	m_BonusClover;		///< The points for clover
	SkinNumber	m_No;		///< The OG3 No
	Tex	m_TObjOG3BonusText;	///< The level text
	Tex	m_TObjOG3No;		///< The level text
	public Tex	m_TexOG3No;		///< The level text
    Tex	m_TObjFade;			///< The fade of the back and the buttons
    public Tex	m_TexFade;			///< The fade of the back and the buttons

    int	m_Page;				///< The displayed page
    int	m_Arrow;			///< The selected arrow

    int	m_SubCoin;			///< The subcoin
    int	m_Coin;			///< The dest coin
    int	m_NowCoin;		///< The now coin
    float	m_Rate;			///< The rate for linear interpolation

    bool	m_BackBtn;		///< If return button is downed
    bool	m_Row;			///< If only 1 line of OG3 icon is displayed
    eNext	m_End;					///< The next scene
    Sound	m_SoundManager;			///< The sound manager
    Vector2	m_TouchPos;				///< The touch position
    int m_PageCount;//scroll
	bool m_BtnEnable;

	/// <summary>
	/// Initializes this instance.
	/// </summary>
	void	Awake() {
		// Coordinate of OG3 icon 
		Vector2[]	og3Pos = {
			new Vector2(-195.0f, 247.0f),
			new Vector2(-68.3333f, 247.0f),
			new Vector2(58.3333f, 247.0f),
			new Vector2(185.0f, 247.0f),

			new Vector2(-195.0f, 27.0f),
			new Vector2(-68.3333f, 27.0f),
			new Vector2(58.3333f, 27.0f),
			new Vector2(185.0f, 27.0f),

			new Vector2(-195.0f, -193.0f),
			new Vector2(-68.3333f, -193.0f),
			new Vector2(58.3333f, -193.0f),
			new Vector2(185.0f, -193.0f),
		};

		// The "new" markers are cleared as soon as this screen is created, before anything is
		// drawn.
		Status.clearOG3New ();

		// Create the back button.
		m_TObjBackBtn = Instantiate( m_TexBack );
		m_TObjBackBtn.setPriority( cWinPri );
		Vector2 pos;
		pos.x = 0.0f;
		pos.y = -390.0f;
		m_TObjBackBtn.setPosition( pos );
		m_TObjBackBtn.setSize( new Vector2( 200.0f, 86.0f ) );
		m_TObjBackBtn.setUpdateEnable( true );
		m_TObjBackBtn.setButtonAnime( true );

		// Create the page window.
		m_WObjWindow = Instantiate( m_ObjWin );
		m_WObjWindow.setVisible( true );

		// Create the now page mark.
		pos.x = 165.0f;
		pos.y = cWinTitlePosY;
		m_SObjNowPage = Instantiate( m_ObjSkinNumber );
		m_SObjNowPage.setDigit( 1, false );
		m_SObjNowPage.setPriority( 749.0f );
		m_SObjNowPage.setPosition( pos );
		// Create the mark of the page
		m_TObjMark = Instantiate( m_TexMark );
		m_TObjMark.setPriority( 749.0f );
		pos.x += 37.5f;
		m_TObjMark.setPosition( pos );
		m_TObjMark.setTexId( 3 );
		// Create the total page
		m_SObjTotalPage = Instantiate( m_ObjSkinNumber );
		m_SObjTotalPage.setDigit( 1, false );
		m_SObjTotalPage.setPriority( 749.0f );
		pos.x += 37.5f;
		m_SObjTotalPage.setPosition( pos );

		// Create the page window.
		m_TObjPageBar = Instantiate( m_TexPageBar );
		pos.x = 210.0f;
		m_TObjPageBar.setPosition( pos );
		m_TObjPageBar.setPriority( cWinPri );
		m_TObjPageBar.setUpdateEnable( true );

		// Create the coin plate.
		m_ObjCoinPlate = Instantiate(m_ObjCoinPlate);
		m_ObjCoinPlate.setPriority(748.0f);
		m_ObjCoinPlate.setPosition(new Vector2(-100.0f, 428.0f));
		m_ObjCoinPlate.setNumber(Status.getCoin());

		// Create the arrows.
		float[] px = { -287.5f, 287.5f };
		float py = -25.0f;
		m_ArrowCount = 0;
		for (int i = 0; i < cArrowNum; i++) {
			m_TObjArrow [i] = Instantiate (m_TexArrow);
			m_TObjArrow [i].setPriority (748.0f);
			m_TObjArrow [i].setTexId (i);
			pos.y = py;
			pos.x = px [i];
			m_TObjArrow [i].setPosition (pos);
			m_TObjArrow [i].setUpdateEnable (true);
			m_TObjArrow [i].setSize (new Vector2 (60.0f, 240.0f));
			m_TObjArrow [i].setButtonAnime (true);

		}

		// Create the OG3.
		for (int i = 0; i < cOG3Num; i++) {
			m_TObjOG3 [i] = Instantiate (m_TexOG3);
			m_TObjOG3 [i].setPriority (749.0f);
			m_TObjOG3 [i].setSize (new Vector2 (180.0f, 180.0f));
			m_TObjOG3 [i].setSizeScale (cDefOG3Scale);
			m_TObjOG3 [i].setPosition (og3Pos [i]);
		}

		// Create the level numbers.
		for (int i = 0; i < cOG3Num; i++) {
			pos = og3Pos [i];
			pos.y -= 50.0f;
			m_SObjNumber [i] = Instantiate (m_ObjSkinNumber);
			m_SObjNumber [i].setDigit (2, false);
			m_SObjNumber [i].setPriority (749.0f);
			m_SObjNumber [i].setPosition (pos);

			m_TObjLevelMark [i] = Instantiate (m_TexMark);
			m_TObjLevelMark [i].setPriority (749.0f);
			pos.x -= 16.0f;
			m_TObjLevelMark [i].setPosition (pos);
			m_TObjLevelMark [i].setTexId (0);
		}

		// Create the OG3 window.
		m_TObjOG3Win = Instantiate( m_TexOG3Win );
		m_TObjOG3Win.init( 7 );
		m_TObjOG3Win.setPosition( new Vector2( 0.0f, 180.0f ) );
		m_TObjOG3Win.setPriority( cWinPri - 10.0f );

		// Create the close button of the OG3 window.
		m_TObjOG3Close = Instantiate( m_TexOG3Close );
		m_TObjOG3Close.setPriority( cWinPri - 11.0f );
		m_TObjOG3Close.setPositionX( 250.0f );
		m_TObjOG3Close.setPositionY( 190.0f );
		m_TObjOG3Close.setButtonAnime( true );

		// Create the title of the OG3 window.
		m_TObjOG3Name = Instantiate( m_TexOG3Name );
		m_TObjOG3Name.setPriority( cWinPri - 12.0f );
		m_TObjOG3Name.setPosition( new Vector2( 50.0f, 140.0f ) );

		// Create the OG3 image of the OG3 window.
		pos.x = -180.0f;
		pos.y = -20.0f;
		m_TObjOG3Tex = Instantiate( m_TexOG3 );
		m_TObjOG3Tex.setPriority( cWinPri - 11.0f );
		m_TObjOG3Tex.setPositionX( pos.x );
		m_TObjOG3Tex.setPositionY( pos.y );
		m_TObjOG3Tex.setSizeScale( 0.9f );

		// Create the Level Up Effect.
		float	rRate = ( (float)Screen.width / 640.0f );
		float	rRate2 = ( (float)Screen.height / 1136.0f );
		if (rRate > rRate2) rRate = rRate2;
		else rRate2 = rRate;
		m_Effect = Instantiate(m_PreEffect);
		// pos still holds the detail image position (-180, -20), so the effect sits on the item
		// image.
		m_Effect.transform.position = new Vector3(pos.x * rRate, pos.y * rRate2, cWinPri - 13.0f);
		m_Effect.transform.localScale = new Vector3(rRate * 0.8f, rRate2 * 0.8f, 1.0f);

		// Create the level text.
		pos.x = 40.0f;
		pos.y = 70.0f;
		m_TObjOG3LevelText = Instantiate( m_TexOG3LevelText );
		m_TObjOG3LevelText.setPriority( cWinPri - 11.0f );
		m_TObjOG3LevelText.setPosition( pos );

		// Create the level.
		m_SObjOG3Level = Instantiate( m_ObjSkinNumber );
		m_SObjOG3Level.setDigit( 3, false );
		m_SObjOG3Level.setDigitRight( true );
		m_SObjOG3Level.setPriority( cWinPri - 11.0f );
		pos.x = 183.0f;
		pos.y = 70.0f;
		m_SObjOG3Level.setPosition( pos );

		// Create the level button.
		pos.x = 100.0f;
		pos.y = -100.0f;
		m_TObjOG3LevelBtn = Instantiate( m_TexOG3LevelBtn );
		m_TObjOG3LevelBtn.setPriority( cWinPri - 11.0f );
		m_TObjOG3LevelBtn.setPosition( pos );
		m_TObjOG3LevelBtn.setUpdateEnable( true );
		m_TObjOG3LevelBtn.setButtonAnime( true );
		// Create the level button fade.
		m_TObjOG3BtnFade = Instantiate( m_TexOG3BtnFade );
		m_TObjOG3BtnFade.setPriority( cWinPri - 13.0f );
		m_TObjOG3BtnFade.setPosition( pos );
		m_TObjOG3BtnFade.setButtonAnime( true );

		// Create the coin.
		m_CObjOG3Level = Instantiate( m_ObjCoinNumber );
		m_CObjOG3Level.setDigitRight( true );
		m_CObjOG3Level.setPriority( cWinPri - 12.0f );
		pos.x = 56.0f;
		// pos.y was -100 from the level button, so the coin number sits at y -110 inside the
		// button.
		pos.y -= 10.0f;
		m_CObjOG3Level.setPosition( pos );

		m_TObjOG3BonusText = Instantiate( m_TexOG3BonusText );
		m_TObjOG3BonusText.setPriority( cWinPri - 11.0f );
		pos.x = 40.0f;
		pos.y = 20.0f;
		m_TObjOG3BonusText.setPosition( pos );

		// Create the clover value.
		m_BonusClover = Instantiate( m_ObjSkinNumber );
		m_BonusClover.setDigit( 4, false );
		m_BonusClover.setDigitRight( true );
		m_BonusClover.setPriority( cWinPri - 11.0f );
		m_BonusClover.setScale( 0.75f );
		pos.x = 176.0f;
		pos.y = 20.0f;
		m_BonusClover.setPosition( pos );

		// Create the title
		m_TObjOG3No = Instantiate( m_TexOG3No );
		m_TObjOG3No.setPriority( cWinPri - 11.0f );
		pos.x = -220.0f;
		pos.y = 142.5f;
		m_TObjOG3No.setPosition( pos );

		// Create the No Number
		m_No = Instantiate( m_ObjSkinNumber );
		m_No.setDigit( 2, false );
		m_No.setDigitRight( true );
		m_No.setZero( true );
		m_No.setPriority( cWinPri - 11.0f );
		pos.x = -156.5f;
		// pos.y was 142.5, so the number sits at 139.5, level with the title.
		pos.y -= 3.0f;
		m_No.setPosition( pos );

		// The fade of this scene.
		m_TObjFade = Instantiate( m_TexFade );
		m_TObjFade.setPriority( 749.0f );
		m_TObjFade.setAlpha( 0.5f );
		pos.x = 0.0f;
		pos.y = 0.0f;
		m_TObjFade.setPosition( pos );

		// These reset values run before Start, which may reopen a window and set a page.
		m_Row = false;
		m_Page = 0;
		m_Arrow = -1;
		m_BackBtn = false;
		m_Enable = false;
		m_End = eNext.eNon;
		m_SubCoin = 0;
		m_Coin = 0;
		m_Rate = 0.0f;
		m_NowCoin = 0;
  }

	/// <summary>
	/// Free the memory of the using objects before this object is deleted.
	/// </summary>
	public void	term( ) {

		m_TObjBackBtn.term( );
		m_WObjWindow.term( );
		m_SObjTotalPage.term( );
		m_SObjNowPage.term( );
		m_TObjMark.term( );
		m_TObjPageBar.term( );

		for( int i = 0;i < cArrowNum;i++ ) {
			m_TObjArrow[ i ].term( );
    }
    for (int i = 0;i < cOG3Num;i++) {
      m_TObjOG3[i].term();
    }
    for (int i = 0; i < cOG3Num; i++) {
			m_SObjNumber[ i ].term( );
			m_TObjLevelMark[ i ].term( );
    }

		m_TObjOG3Win.term( );
		m_TObjOG3Close.term( );
		m_TObjOG3Name.term( );
		m_TObjOG3Tex.term( );
		m_TObjOG3LevelText.term( );
		m_TObjOG3LevelBtn.term( );
		m_TObjOG3BtnFade.term( );
		m_SObjOG3Level.term( );
		m_CObjOG3Level.term( );
		m_ObjCoinPlate.term();
		m_BonusClover.term( );
		m_TObjOG3BonusText.term( );
		m_TObjOG3No.term( );
		m_No.term( );
		m_TObjFade.term( );

		// The effect is a separate object, so it is destroyed here on its own before this object.
		Destroy(m_Effect.gameObject);
		Destroy( gameObject );
  }


	/// <summary>
	/// Use this for initialization
	/// </summary>
  void Start() {
		// The back button.
		m_TObjBackBtn.setVisible( true );

		// The title of the page windows.
		m_SObjTotalPage.setNumber( m_OG3PageNum, true, 0.0f );

		// The displayed image for the page.
		m_TObjMark.setVisible( true );

		// The page windows.
		m_TObjPageBar.setVisible( true );

		// The arrows.
		for( int i = 0;i < cArrowNum;i++ ) {
			m_TObjArrow[ i ].setVisible( true );
		}

    // The OG3 icons
		for( int i = 0;i < cOG3Num;i++ ) {
			m_TObjOG3[ i ].setVisible( true );
    }
		m_OG3 = -1;

		// A stored index other than -1 reopens that item's window. The page is then set to the one
		// holding it, e.g. index 30 / 12 gives page 2.
		m_WindowOG3 = Status.popYakata();
		// The OG3 window was opened before
		if (m_WindowOG3 != -1 ) {
			openOG3Window (m_WindowOG3);
			m_Page = m_WindowOG3 / cOG3Num;
		}

		setPage( false );
	}

	/// <summary>
	/// Update the window.
	/// </summary>
	void	Update() {

		// Nothing animates or takes input until setEnable(true) is called.
		if( m_Enable == false ) {
			return;
		}
			
		// The counter runs 0..60, which gives a 61-frame pulse. Alpha falls from 1 to 0 over
		// frames 0-29, then rises from 0 to 1 over frames 30-60.
		m_ArrowCount++;
		if( m_ArrowCount > 60 ) {
			m_ArrowCount = 0;
		}
		float alpha;
		if( m_ArrowCount < 30 ) {
			alpha = 1.0f - (float)m_ArrowCount / 30.0f;
		} else {
			alpha = (float)( m_ArrowCount - 30 ) / 30.0f;
		}
		for( int i = 0;i < cArrowNum;i++ ) {
			m_TObjArrow[ i ].setAlpha( alpha );
		}

		//The effect of coin increasing.
		if (m_Rate > 0.0f) {
			m_Rate -= (Time.deltaTime / (cRateCount/60.0f));
			if (m_Rate < 0.0f) {
				m_Rate = 0.0f;
			}
			m_NowCoin = (int)Mathf.Lerp ((float)m_SubCoin, (float)m_Coin, m_Rate);
			m_ObjCoinPlate.setNumber(m_NowCoin);
			// At the end, the plate is reset and snapped to the stored balance, so rounding from
			// the int cast never lingers.
			if (m_Rate == 0.0f) {
				m_ObjCoinPlate.resetNumber ();
				m_ObjCoinPlate.setNumber(Status.getCoin());
			}
		}

		// The effect of OG3 window.
		if( m_WindowOG3 != -1 ) {
			winOG3Frame();
			return;
		}

		// Back button.
		if (Input.GetKeyUp (KeyCode.Escape)) {
			m_BackBtn = false;
			m_End = eNext.eReturn;
			m_SoundManager.play(Sound.eNo.eCancel);
			return;
		}else if( m_BackBtn == false ) {
			if( m_TObjBackBtn.isDown() == true ) {
				m_BackBtn = true;
			}
		}else {
			if( m_TObjBackBtn.isHit() == false ) {
				m_BackBtn = false;
			}else if( m_TObjBackBtn.isUp() == true ) {
				m_BackBtn = false;
				m_End = eNext.eReturn;
				m_SoundManager.play(Sound.eNo.eCancel);
				return;
			}
		}

		if( m_BackBtn == true ) {
			return;
		}


		// OG3 buttons.
		og3Frame ();

		// OG3 window.
		// if not OG3 selected, the flick and the arrows are valid.
		if (m_OG3 != -1 ) {
			return;
		}
		arrowFrame ();
	}

	/// <summary>
	/// This handles input for the open detail window: closing, and buying a level.
	/// </summary>
	void	winOG3Frame() {
		//Close button
		if (Input.GetKeyUp (KeyCode.Escape)) {
			closeOG3Window();
			m_CloseBtn = false;
			m_SoundManager.play(Sound.eNo.eCancel);
			return;
		}else if (m_CloseBtn  == false) {
			if (m_TObjOG3Close.isDown () == true) {
				m_CloseBtn = true;
			}
		} else {
			if (m_TObjOG3Close.isHit () == false) {
				m_CloseBtn = false;
			} else if (m_TObjOG3Close.isUp () == true) {
				closeOG3Window ();
				m_CloseBtn = false;
				m_SoundManager.play (Sound.eNo.eCancel);
				return;
			}
		}

		// level up button.
		if (m_CloseBtn  == false) {
			if (m_LevelBtn  == false) {
				if (m_TObjOG3LevelBtn.isDown () == true) {
					m_LevelBtn = true;
				}
			} else {
				if (m_TObjOG3LevelBtn.isHit () == false) {
					m_LevelBtn = false;
				} else if (m_TObjOG3LevelBtn.isUp () == true) {
					// Level 19 is the cap; the level is shown as +1, so the top shown level is 20.
					if (Status.getOG3Level (m_WindowOG3) < 19) {
						if (m_BtnEnable && !m_Effect.IsPlaying()) {
							int v = Status.getOG3LevelUpCoin (Status.getOG3Level (m_WindowOG3));
							// If a countdown is still running, the new one starts from the number
							// on screen, so the display does not jump back up.
							if (m_Rate == 0.0f) {
								m_Coin = Status.getCoin ();
							} else {
								//指出中であれば現在表示されているコインから開始する
								m_Coin = m_NowCoin;
							}
							// The new target is computed before subCoin, so it equals the balance
							// after this purchase.
							m_SubCoin = Status.getCoin () - v;
							m_Rate = 1.0f;
							Status.subCoin (v);
							// The save follows both the coin change and the level change, so they
							// persist together.
							Status.addOG3Level (m_WindowOG3);
							Status.save ();

							m_SObjOG3Level.setNumber (Status.getOG3Level (m_WindowOG3) + 1, true, 0.0f);

							m_BonusClover.setNumber (Status.getOG3Point (m_WindowOG3), true, 0.0f);
							m_BonusClover.setScale (0.75f);
							v = Status.getOG3LevelUpCoin (Status.getOG3Level (m_WindowOG3));

							// A cost of 0 hides the coin number.
							if (v == 0) {
								m_CObjOG3Level.resetNumber ();
							} else {
								m_CObjOG3Level.setNumber (v, true);
							}

							// The grid is redrawn so the level numbers reflect the purchase.
							// checkCoin then re-checks affordability for the next level.
							setPage (false);
							checkCoin (true);

							m_SoundManager.play (Sound.eNo.eLevelup, true);

							m_LevelBtn = false;

							m_Effect.Play();
						}
					} else {
						m_SoundManager.play (Sound.eNo.eInCorrect, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Proccess regarding the OG3 operation.
	/// </summary>
	void	og3Frame() {

		if (m_OG3 == -1) {
			for (int i = 0; i < cOG3Num; i++) {
				if (m_TObjOG3 [i].isDown () == true) {
					m_OG3 = i;
					break;
				}
			}
		} else if (m_TObjOG3 [m_OG3].isHit () == false) {
			m_OG3 = -1;
		} else if (m_TObjOG3 [m_OG3].isUp () == true) {
			m_SoundManager.play (Sound.eNo.eDecision);
			// In single-row mode the visible icons are slots 4-7, showing the items of slots 0-3,
			// so 4 is subtracted to get the item's index on the page.
			if (m_Row == true) {
				m_OG3 -= 4;
				openOG3Window (m_OG3 + m_Page * cOG3Num);
			} else {
				openOG3Window (m_OG3 + m_Page * cOG3Num);
			}
			m_OG3 = -1;
		}
	}

	/// <summary>
	/// Proccess regarding the arrows.
	/// </summary>
	void	arrowFrame() {
		// Flick
		if( m_MoveID == -1 ) {
			for( int i = 0;i < Input.touchCount;i++ ) {
				Touch work = Input.GetTouch( i );
				if( work.phase == TouchPhase.Began ) {
					if( m_WObjWindow.isHit( work.position ) == true ) {
						m_MoveID = work.fingerId;
						m_TouchPos = work.position;
					}
				}
			}
		}else {
			bool	flag = true;
			int i;
			for( i = 0;i < Input.touchCount;i++ ) {
				Touch work = Input.GetTouch( i );
				if( work.fingerId == m_MoveID ) {
					flag = false;
					if( work.phase == TouchPhase.Ended ) {
						if( m_PageCount == 1 ) {
							if( m_Page < m_OG3PageNum - 1 ) {
								m_Page++;
								setPage( true );
							}else {
								m_Page = 0;
								setPage( true );
							}
						}else if( m_PageCount == -1 ) {
							if( m_Page > 0 ) {
								m_Page--;
								setPage( true );
							}else {
								// Wrapping back from the first page jumps to page index 4, the
								// last page of the 5 pages.
								m_Page = 4;
								setPage( true );
							}
						}
						m_MoveID = -1;
						m_PageCount = 0;
					}else {
						Vector2 v = work.position - m_TouchPos;
						m_TouchPos = work.position;
						if( v.x <= -(float)( Screen.width / Status.cFlick ) ) {
							m_PageCount = 1;
						}else if( v.x >= Screen.width / Status.cFlick ) {
							m_PageCount = -1;
						}
					}
					break;
				}
			}
			// If the tracked finger is gone from the touch list, tracking stops without changing
			// the page.
			if( flag == true ) {
				m_MoveID = -1;
			}
		}

		// Button
		if( m_Arrow == -1 ) {
			for( int i = 0;i < cArrowNum;i++ ) {
				if( m_TObjArrow[ i ].isDown() == true ) {
					m_Arrow = i;
					break;
				}
			}
		}else if( m_TObjArrow[ m_Arrow ].isHit() == false ) {
			m_Arrow = -1;
		}else if( m_TObjArrow[ m_Arrow ].isUp() == true ) {
			if( m_Arrow == 0 ) {
				if( m_Page > 0 ) {
					m_Page--;
					setPage( true );
				}else {
					m_Page = 4;
					setPage( true );
				}
			}else {
				if( m_Page < m_OG3PageNum - 1 ) {
					m_Page++;
					setPage( true );
				}else {
					m_Page = 0;
					setPage( true );
				}
			}
			m_Arrow = -1;
		}

	}

	/// <summary>
	/// Sets the page.
	/// </summary>
	/// <param name="se">If set to <c>true</c> se.</param>
	void	setPage( bool se ) {
		// Slots past index 51 are hidden. Locked items show texture 52 and ignore touches.
		int	sum;
		int	num = 0;
		for( int i = 0;i < cOG3Num;i++ ) {
			sum = m_Page * cOG3Num + i;
			if (sum >= Status.cOG3Num ) {
				m_TObjOG3 [i].setVisible (false);
			} else {
				m_TObjOG3 [i].setVisible (true);
				m_SObjNumber [i].resetNumber (false);
				if (Status.isOpenOG3 (sum) == true) {
					m_TObjOG3 [i].setTexId (sum);
					m_TObjOG3 [i].setUpdateEnable (true);
				} else {
					m_TObjOG3 [i].setTexId (52);
					m_TObjOG3 [i].setUpdateEnable (false);
				}
				num++;
			}
		}

		// num is the count of visible slots; dividing by 4 gives the number of rows, e.g. the last
		// page has 4 items, so 1 row. It also picks the window size.
		num /= 4;
		m_WObjWindow.setWindow( num );

		// With one row, the items move from the top row to the middle row, so they sit centred in
		// the smaller window.
		if( num == 1 ) {
			m_Row = true;
			for( int i = 0;i < 4;i++ ) {
				m_TObjOG3[ i + 4 ].setTexId( m_TObjOG3[ i ].getTexId() );
				m_TObjOG3[ i + 4 ].setVisible( true );
				m_TObjOG3[ i + 4 ].setUpdateEnable( Status.isOpenOG3( m_Page * cOG3Num + i ) );
				m_TObjOG3[ i ].setVisible( false );
			}
		}else {
			m_Row = false;
		}

		// Display the page number.
		m_SObjNowPage.setNumber( m_Page + 1, true, 0.0f );

		if( se == true ) {
			m_SoundManager.play( Sound.eNo.eDecision, true );
		}

	}

	/// <summary>
	/// Opens the OG3 window.
	/// </summary>
	/// <param name="og3">Og3.</param>
	void	openOG3Window( int og3 ) {
		m_WindowOG3 = og3;

		// Any countdown in progress still runs, because m_Rate is not touched here.
		m_SubCoin = Status.getCoin(); //Coin of increasing

		m_LevelBtn = false;
		m_CloseBtn = false;

		// The page.
		m_TObjOG3Win.setVisible( true );

		// The close button.
		m_TObjOG3Close.setVisible( true );
		m_TObjOG3Close.setUpdateEnable( true );

		// The OG3 icon.
		m_TObjOG3Tex.setVisible( true );
		m_TObjOG3Tex.setTexId( m_WindowOG3 );

		// The title.
		m_TObjOG3Name.setVisible( true );
		m_TObjOG3Name.setTexId( m_WindowOG3 );

		// The level text.
		m_TObjOG3LevelText.setVisible( true );

		// The level button.
		m_TObjOG3LevelBtn.setVisible( true );

		// The level bonus text.
		m_TObjOG3BonusText.setVisible( true );

		// The OG3 No text.
		m_TObjOG3No.setVisible( true );

		// The fade.
		m_TObjFade.setVisible( true );

		//level up button
		if (Status.getOG3Level (m_WindowOG3) == 19) {
			m_TObjOG3LevelBtn.setTexId (1);
		} else {
			m_TObjOG3LevelBtn.setTexId (0);
		}

		//Display the level.
		m_SObjOG3Level.setNumber( Status.getOG3Level( m_WindowOG3 ) + 1, true, 0.0f );

		//Display the counter.
		m_BonusClover.setNumber( Status.getOG3Point( m_WindowOG3 ), true, 0.0f );
		m_BonusClover.setScale( 0.75f );

		//Display the No.
		m_No.setNumber( m_WindowOG3 + 1, true, 5.0f );

		//Display the coin.
		int v = Status.getOG3LevelUpCoin( Status.getOG3Level( m_WindowOG3 ) );
		if( v == 0 ) {
			m_CObjOG3Level.resetNumber();
		}else {
			m_CObjOG3Level.setNumber( v, true );
		}

		//Display the current coin.
		m_ObjCoinPlate.setNumber( Status.getCoin() );

		//Decide if the level up button is valid or invalid according to the remaining coin.
		checkCoin( false );
	}

	/// <summary>
	/// Check the coin.
	/// </summary>
	/// <param name="message">If set to <c>true</c> message.</param>
	void	checkCoin( bool message ) {
		int lv = Status.getOG3Level(m_WindowOG3);
		// If remeining coin is not enough, display the fade on the level button.
		if ( (Status.getOG3LevelUpCoin(lv) > Status.getCoin()) || lv >= 19) {
			if ( lv < 19)
			{
				m_TObjOG3BtnFade.setVisible (true);
			}
			else {
				// If Max level, change texture.
				m_TObjOG3LevelBtn.setTexId (1);
			}
			m_BtnEnable = false;
		}else {
			//If Enough to buy, hide the button fade
			m_TObjOG3BtnFade.setVisible( false );
			// The level button is never disabled here: the cost and cap checks in winOG3Frame do
			// the gating.
			m_TObjOG3LevelBtn.setUpdateEnable( true );
			m_BtnEnable = true;
		}
	}

	/// <summary>
	/// Closes the OG3 window.
	/// </summary>
	void	closeOG3Window() {
		m_WindowOG3 = -1;
		m_TObjOG3Win.setVisible( false );
		m_TObjOG3Close.setVisible( false );
		m_TObjOG3Close.setUpdateEnable( false );
		m_TObjOG3Name.setVisible( false );
		m_TObjOG3Tex.setVisible( false );
		m_TObjOG3LevelText.setVisible( false );
		m_TObjOG3LevelBtn.setVisible( false );
		m_TObjOG3BtnFade.setVisible( false );
		m_SObjOG3Level.resetNumber( false );
		m_CObjOG3Level.resetNumber();
		m_BonusClover.resetNumber( false );
		m_No.resetNumber( false );
		m_TObjOG3BonusText.setVisible( false );
		m_TObjOG3No.setVisible( false );
		m_TObjFade.setVisible( false );
		m_ObjCoinPlate.setNumber(Status.getCoin());

		// The level-up effect is stopped so it does not carry over to the next item opened.
		m_Effect.Reset();
	}

	/// <summary>
	/// Does the next.
	/// </summary>
	/// <returns>The next.</returns>
	public eNext	doNext() {
		return( m_End );
	}

	/// <summary>
	/// Sets the enable.
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void	setEnable( bool flag ) {
		m_Enable = flag;
	}

	/// <summary>
	/// Sets the sound manager.
	/// </summary>
	/// <param name="mng">Mng.</param>
	public void	setSoundManager( Sound mng ) {
		m_SoundManager = mng;
	}
}
