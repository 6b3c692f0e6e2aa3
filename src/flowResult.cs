/*
 * Runs the end-of-game result screen. Awake spawns three rows, each with a window, icon, label,
 * record marker and digit counter, plus a title, a record banner and three buttons. Start shows
 * the rows with zeroed counters. Each Update ticks the press cooldown and runs setPhase once per
 * phase change. While setEnable(true) is in force, it also steps a phase machine that counts the
 * stage, touch and clover values up from zero in turn, stores high scores, credits coins and then
 * waits on the buttons. The owner injects the sound manager before enabling, may call returnFlow
 * to jump to the buttons, reads doNext for the next screen and calls term to tear everything down.
 */
using UnityEngine;

public class flowResult : MonoBehaviour
{
	/// <summary>
	/// Row index into every per-row array, in the order stage, touch, clover; eNum equals cTextNum.
	/// </summary>
	enum eText
	{
		eStage,
		eTouch,
       eClover,
		eNum
	}

    /// <summary>
    /// Button index; the order matches the texture ids and the x positions set in Awake, and m_Btn
    /// is cast to it.
    /// </summary>
    enum eBtn
    {
        eTwitter,
        eMenu,
        eFacebook,
		eNum
	}

    /// <summary>
    /// Result of doNext; eNon means the owner should stay on this screen.
    /// </summary>
    public enum eNext
    {
    	eNon,
		eGame,
		eTitle,
		eYakata,
		eRanking,
		eTrophy,
        eCoin,
        eMenu,
    }

	/// <summary>
	/// Update walks eStart, eStageCount, eCountWait1, eTouchCount, eCountWait2, eCloverCount,
	/// eCountWait3 and eBtn in that order, and the menu button leads to eEndToMenu.
	/// </summary>
	enum ePhase
	{
		eNon,
		eStart,
        eStageCount,
        eCountWait1,
        eTouchCount,
        eCountWait2,
        eCloverCount,
        eCountWait3,
		eScoreCount,
		eWait1,
		eLuckyCount,
		eWait2,
		eTimeBonus,
		eWait3,
        eOpenOG3,
		eBtn,
		eEndToGame,
		eEndToTitle,
		eEndToYakata,
		eEndToRanking,
		eEndToTrophy,
		eEndToCoin,
        eEndToMenu,
	}

	/// <summary>
	/// Row count; sizes all per-row arrays and the row loops in Awake, Start and term.
	/// </summary>
	const int cTextNum = 3;

	public Tex m_TexText;
	Tex[] m_TObjText = new Tex[cTextNum];

	public WindowConv m_TexWindow;
	WindowConv[] m_TObjWindow = new WindowConv[cTextNum];

	public Tex m_TexIcon;
	Tex[] m_TObjIcon = new Tex[cTextNum];

	int m_Stage;
    int m_Touch;
    int m_Clover;
    float m_Rate;

    public Tex m_TexHiScore;
    Tex m_TObjHiScore;
    public Tex m_TexHiScoreS;
    Tex[] m_TObjHiScoreS = new Tex[cTextNum];

    public Tex m_TexBtn;
	Tex[] m_TObjBtn = new Tex[(int)eBtn.eNum];

	public SkinNumber m_ObjSkinNumber;
	SkinNumber[] m_SObjNumber = new SkinNumber[cTextNum];

	const int cBtnNum = 3;
	float m_WaitTimer;

	int m_TotalScore;

	const float cRateCount = 60f;
	/// <summary>
	/// Windows, banner, title and buttons draw at this priority, and the row contents at one less.
	/// </summary>
	const float cPriority = 90f;


	Vector2 m_OG3Position;

	/// <summary>
	/// With cStartWait at 0, eStart moves on during the first enabled frame. cWait3Timer is both
	/// the pause before the buttons and the divisor that makes the touch count last one second.
	/// </summary>
	const float cStartWait  =  0f;
    const float cWait1Timer =  0f;
    const float cWait2Timer =  0f;
    const float cWait3Timer =  1f;

    /// <summary>
    /// When these differ, the next Update calls setPhase, which copies m_Phase into m_OldPhase, so
    /// entry work runs once per change.
    /// </summary>
    ePhase m_Phase;
    ePhase m_OldPhase;

	/// <summary>
	/// Index of the button held down, or -1 when none is held.
	/// </summary>
	int m_Btn;
    float m_PushWait;
    bool m_Enable;

	Sound m_SoundManager;

	int m_OpenOG3;
	int m_OpenOG3Btn;

    /// <summary>
    /// Static, so it is shared by every result screen; when set, entering eBtn shows the banner,
    /// and leaving to game or title clears it.
    /// </summary>
    static bool m_DrawHiScore = false;
    public Tex m_TexWinTitle;
    Tex m_TObjWinTitle;

    int m_CloseCnt;
    const int cCloseCount = 10;

    float m_BtnOfs;
    /// <summary>
    /// Set by returnFlow so that entering eBtn skips checkMessage.
    /// </summary>
    bool m_ReturnFlow;


	// Use this for initialization
	void Awake()
	{
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_BtnOfs = 0;
        }

		// Label and counter positions per row, in eText order.
		Vector2[] textPosition = new Vector2[cTextNum]{
			new Vector2( 180f, 305f),
			new Vector2( 200f, 125f),
			new Vector2( 235f, -55f),
		};
		Vector2[] numofs = new Vector2[cTextNum]{
			new Vector2( -54.5f, 310f),
			new Vector2( -60f, 130f),
			new Vector2( -110f, -50f),
		};

        // Buttons sit in a row at x -250, 0 and 250; m_BtnOfs shifts the whole row vertically.
        Vector2[] btnPositon = new Vector2[(int)eBtn.eNum]{
			new Vector2( -250f, -420f + m_BtnOfs ),
			new Vector2(    0f, -420f + m_BtnOfs ),
			new Vector2(  250f, -420f + m_BtnOfs ),
		};

        // The outer buttons are 80x80 and the middle menu button is 350x100.
        Vector2[] sizeofs = new Vector2[(int)eBtn.eNum]{
			new Vector2( 80f, 80f ),
            new Vector2( 350f, 100f),
			new Vector2( 80f, 80f ),
		};

        // Digit capacity handed to setDigit for each counter: 3 for stage, 4 for touch and 7 for
        // clover.
        int[] digitNum = new int[cTextNum]{
            3,
            4,
            7,
		};

		// Until setEnable(true), Update runs no phase logic. m_OldPhase starts at eNon so that
		// setPhase runs on the first Update.
		m_Enable   = false;
		m_WaitTimer = cStartWait;
		m_Phase = ePhase.eStart;
		m_OldPhase = ePhase.eNon;
		m_TotalScore = 0;

		m_OpenOG3 = 0;

		m_CloseCnt = 0;

		m_PushWait = 0;

        m_ReturnFlow = false;

        m_Stage = 0;
        m_Touch = 0;
        m_Clover = 0;
        m_Rate = 0;

		Vector2 position;

		// テキスト確保
		for ( int i = 0; i < cTextNum; ++i )
		{
			position.x = 0.0f;
            position.y = 350f - i * 180f;

			m_TObjWindow[i] = Instantiate(m_TexWindow);
            m_TObjWindow[i].init(2);
			m_TObjWindow[i].setPriority( cPriority );
			m_TObjWindow[i].setPosition( position );

            position.x = -210f;
            position.y -= 35;

            m_TObjIcon[i] = Instantiate(m_TexIcon);
			m_TObjIcon[i].setPriority( cPriority - 1 );
            m_TObjIcon[i].setTexId( i );
            m_TObjIcon[i].setPosition(position);

            position.x = 200f;
            position.y += 85;

            m_TObjHiScoreS[i] = Instantiate(m_TexHiScoreS);
            m_TObjHiScoreS[i].setPriority(cPriority - 1);
            m_TObjHiScoreS[i].setPosition(position);

			m_TObjText[i] = Instantiate(m_TexText);
			m_TObjText[i].setPriority( cPriority - 1 );
            m_TObjText[i].setTexId(i);
			m_TObjText[i].setPosition( textPosition[i] );

			m_SObjNumber[i] = Instantiate( m_ObjSkinNumber );
            m_SObjNumber[i].setPriority(cPriority - 1);
            m_SObjNumber[i].setDigit(digitNum[i],false);
            m_SObjNumber[i].setDigitRight(true);
            m_SObjNumber[i].setPosition( numofs[i] ); 
		}

        m_TObjHiScore = Instantiate(m_TexHiScore);
        m_TObjHiScore.setPriority(cPriority);
        m_TObjHiScore.setPositionY(-280f);

		// Buttons react to input and animate, and setPhase makes them visible on entering eBtn.
		for( int i = 0; i < cBtnNum; ++ i ) {
            m_TObjBtn[i] = Instantiate(m_TexBtn);
            m_TObjBtn[i].setPriority(cPriority);
            m_TObjBtn[i].setTexId(i);
            m_TObjBtn[i].setPosition(btnPositon[i]);
			m_TObjBtn[i].setUpdateEnable( true );
            m_TObjBtn[i].setSize(sizeofs[i]);
			m_TObjBtn[i].setButtonAnime( true );
		}

        m_TObjWinTitle = Instantiate(m_TexWinTitle);
        m_TObjWinTitle.setPriority(cPriority);
        m_TObjWinTitle.setPositionY(490f);
	}

    /// <summary>
    /// Terminates every spawned object and then destroys this game object; the instance must not be
    /// used afterwards.
    /// </summary>
    public void term()
    {
		for( int i = 0; i < cTextNum; ++ i ) 
		{
            m_TObjText[i].term();
			m_SObjNumber[i].term(); 
			m_TObjWindow[i].term();
            m_TObjIcon[i].term();
            m_TObjHiScoreS[i].term();
		}
        m_TObjHiScore.term();
        m_TObjWinTitle.term();
		for( int i = 0; i < cBtnNum; ++ i ) {
			m_TObjBtn[i].term();
		}

		Object.Destroy( gameObject );

    }
	/// <summary>
	/// Counters start at 0. Record markers and the banner are not shown here; they appear only when
	/// a record is beaten.
	/// </summary>
	void Start()
	{
		for( int i = 0; i < cTextNum; ++ i ) 
		{
			m_SObjNumber[i].setNumber( 0, true, 12f );

            m_TObjText[i].setVisible( true );
            m_TObjWindow[i].setVisible(true);
            m_TObjIcon[i].setVisible(true);
		}

        m_TObjWinTitle.setVisible(true);

	}

	// Update is called once per frame
	void Update()
	{
        // Counts the cooldown down by frame time, clamped at zero.
        if (m_PushWait != 0)
        {
            m_PushWait -= Time.deltaTime;
            if (m_PushWait < 0.0f)
            {
                m_PushWait = 0.0f;
            }
        }


        // This runs before the enable check, so a jump made by returnFlow does its eBtn entry work
        // even while disabled.
        if( m_Phase != m_OldPhase ) {
            setPhase();
        }

        drawTotalScore();

        if( m_Enable == false ) {
            return;
        }

		// Count progress per frame for a one-second count; the stage and clover phases replace it
		// with 0.5 s and 2 s rates.
		float dTime = Time.deltaTime / cWait3Timer;

		switch( m_Phase ) {
		case ePhase.eStart:
			m_WaitTimer -= Time.deltaTime;
			if( m_WaitTimer <= 0.0f ) {
				m_Phase = ePhase.eStageCount;
                m_WaitTimer = cWait1Timer;
			}
			break;
		case ePhase.eStageCount:
		{
			// Played every frame while counting.
			m_SoundManager.play( Sound.eNo.eResultup );
            int hiscore = Status.getUtage();
            dTime = Time.deltaTime / 0.5f;
            m_Rate += dTime;
            // Lerp clamps m_Rate at 1. For a target of 40 at 0.25 s, m_Rate is 0.5 and the counter
            // shows 20, reaching 40 by 0.5 s. A target of 0 ends the phase on the first frame.
            m_Stage = (int)Mathf.Lerp(0.0f,(float)hiscore,m_Rate);
            m_SObjNumber[(int)eText.eStage].setNumber(m_Stage, true, 12f);
            // Releasing Fire1 skips straight to the final value.
            if (m_Stage >= hiscore || Input.GetButtonUp("Fire1"))
            {
                m_SObjNumber[(int)eText.eStage].resetNumber(false);
                m_SObjNumber[(int)eText.eStage].setNumber(hiscore, true, 12f);
                m_Phase = ePhase.eCountWait1;
                m_WaitTimer = 0.3f;
                // Reset so the next count starts from zero.
                m_Rate = 0;
                // The marker compares this run with the stored record at index 0, before
                // setHiScore in the clover phase writes new records.
                if (Status.getUtage() > Status.getHiStage(0))
                {
                    m_TObjHiScoreS[(int)eText.eStage].setVisible(true);
                }
            }
		}				break;
        case ePhase.eCountWait1:
            m_WaitTimer -= Time.deltaTime;
            if (m_WaitTimer <= 0.0f)
            {
                m_Phase = ePhase.eTouchCount;
                m_WaitTimer = 0.0f;
            }
            break;
        case ePhase.eTouchCount:
        {
            m_SoundManager.play(Sound.eNo.eResultup);
            int hiscore = Status.getTotalOG3Num();
            m_Rate += dTime;
            m_Touch = (int)Mathf.Lerp(0.0f, (float)hiscore, m_Rate);
            m_SObjNumber[(int)eText.eTouch].setNumber(m_Touch, true, 12f);
            if (m_Touch >= hiscore || Input.GetButtonUp("Fire1"))
            {
                m_SObjNumber[(int)eText.eTouch].resetNumber(false);
                m_SObjNumber[(int)eText.eTouch].setNumber(hiscore, true, 12f);
                m_Phase = ePhase.eCountWait2;
                m_WaitTimer = 0.3f;
                m_Rate = 0;
                if (Status.getTotalOG3Num() > Status.getHiTouch(0))
                {
                    m_TObjHiScoreS[(int)eText.eTouch].setVisible(true);
                }
            }
        }
            break;
        case ePhase.eCountWait2:
            m_WaitTimer -= Time.deltaTime;
            if (m_WaitTimer <= 0.0f)
            {
                m_Phase = ePhase.eCloverCount;
                m_WaitTimer = 0.0f;
            }
            break;
        case ePhase.eCloverCount:
        {
            m_SoundManager.play(Sound.eNo.eResultup);
            int hiscore = Status.getGameCoin();
            // The clover count runs over two seconds: 1000 coins show 500 after one second.
            dTime = Time.deltaTime / 2f;
            m_Rate += dTime;

            m_Clover = (int)Mathf.Lerp(0.0f, (float)hiscore, m_Rate);
            m_SObjNumber[(int)eText.eClover].setNumber(m_Clover, true, 12f);
          
            if (m_Clover >= hiscore || Input.GetButtonUp("Fire1"))
            {
                m_SObjNumber[(int)eText.eClover].resetNumber(false);
                m_SObjNumber[(int)eText.eClover].setNumber(hiscore, true, 12f);
                m_Phase = ePhase.eCountWait3;
                m_WaitTimer = cWait3Timer;
                if (Status.getGameCoin() > Status.getHiScore(0))
                {
                    m_TObjHiScoreS[(int)eText.eClover].setVisible(true);
                }
                // setHiScore receives the coin, touch and stage values. Only when it returns true
                // is m_Rate reset and the banner made visible at alpha 0, ready to fade in.
                if (Status.setHiScore(Status.getGameCoin(), Status.getTotalOG3Num(), Status.getUtage()))
                {
                    m_Rate = 0;
                    m_TObjHiScore.setAlpha(0);
                    m_TObjHiScore.setVisible(true);
                }
            }
        }
            break;
        case ePhase.eCountWait3:
            m_WaitTimer -= Time.deltaTime;

            // m_Rate counts 60 fps frames, and alpha = m_Rate/30 reaches 1 after 30 frames (0.5 s)
            // and stays clamped there.
            if (m_TObjHiScore.getVisible())
            {
                float alpha = m_Rate / 30f;
                m_TObjHiScore.setAlpha(alpha);
                m_Rate += (1f * Time.deltaTime / 0.016666668f);
                if (m_Rate >= 30f)
                {
                    m_Rate = 30;
                }
            }
            // After one second the phase moves to eBtn, so the total sound and the coin credit
            // happen once.
            if (m_WaitTimer <= 0.0f)
            {
                m_Phase = ePhase.eBtn;
				m_SoundManager.play( Sound.eNo.eResulttotal );
                m_WaitTimer = 0.0f;
                Status.addCoin(Status.getGameCoin());
            }
            break;
        // Both waits move on when the timer runs out or Fire1 is released.
        case ePhase.eWait2:
			m_WaitTimer -= Time.deltaTime;
			if( m_WaitTimer < 0.0f || Input.GetButtonUp( "Fire1" )) {
				m_WaitTimer = 0.0f;
				m_Phase = ePhase.eTimeBonus;
			}
			break;
		case ePhase.eWait3:
			m_WaitTimer -= Time.deltaTime;
			if( m_WaitTimer < 0.0f || Input.GetButtonUp( "Fire1" )) {
				m_WaitTimer = 0.0f;
				m_Phase = ePhase.eBtn;
			}
			break;
        // A button acts only if it is pressed and released while still hit. Leaving the button
        // mid-press cancels the press.
        case ePhase.eBtn:
			// 全部押され待ち
			if( m_Btn == -1 ) {
				for( int i = 0; i < cBtnNum; ++ i ) {
					if( m_TObjBtn[i].isDown() == true ) {
						// 選択ボタン決定
						m_Btn = i;
						break;
					}
				}
			}
			// 押されている途中
			else if( m_TObjBtn[m_Btn].isHit() == false ) {
				m_Btn = -1;
			}
			// 押されて離された
			else if( m_TObjBtn[m_Btn].isUp() == true ) {
				switch( (eBtn)m_Btn ) {
				case eBtn.eMenu:
					m_Phase = ePhase.eEndToMenu;
					m_SoundManager.play( Sound.eNo.eDecision );
					break;
				// Builds a share-dialog URL with this run's coin count in the description,
				// escaping each query parameter.
				case eBtn.eFacebook:
                    string shareText = GameString.cFB_Description + Status.getGameCoin() + GameString.cFB_Description2;
                    Application.OpenURL(GameString.cFBAddr + "?app_id=" + WWW.EscapeURL(GameString.cFBAppID)
                        + "&redirect_uri=" + WWW.EscapeURL(GameString.cFBRedirect)
                        + "&link=" + WWW.EscapeURL(GameString.cOG3_URL)
                        + "&caption=" + WWW.EscapeURL(GameString.cFB_Caption)
                        + "&description=" + WWW.EscapeURL(shareText)
                        + "&name=" + WWW.EscapeURL(GameString.cFB_Name)
                        + "&picture=" + WWW.EscapeURL(GameString.cFB_Picture));

                    break;
                case eBtn.eTwitter:
                    string txt = GameString.cTWMessage + Status.getGameCoin() + GameString.cTWMessage2 + GameString.cOG3_URL + GameString.cTWMessage3;

                    Application.OpenURL( GameString.cTWAddr + "?text=" + WWW.EscapeURL(txt) ); 

                    break;
                }
				// The phase stays eBtn after a share, so the player can share again or press menu.
				m_Btn = -1;
			}
			break;
		case ePhase.eEndToGame:
			break;
		case ePhase.eEndToTitle:
			break;
		case ePhase.eEndToYakata:
			break;
		case ePhase.eEndToRanking:
			break;
		case ePhase.eEndToTrophy:
			break;
		}
	}

	/// <summary>
	/// Entry actions for the new phase; it finally syncs m_OldPhase so they do not repeat.
	/// </summary>
	void setPhase()
	{
		switch( m_Phase ) {
		case ePhase.eScoreCount:
			break;
		case ePhase.eWait1:
			m_WaitTimer = cWait1Timer;
			break;
		case ePhase.eLuckyCount:
			break;
		case ePhase.eWait2:
			m_WaitTimer = cWait2Timer;
			break;
		// Adds this screen's total score and the run's touches to the running totals and credits
		// the total score as coins.
		case ePhase.eWait3:
			m_WaitTimer = cWait3Timer;
			Status.addTotalScore( m_TotalScore );
			Status.addTotalTouch( Status.getTotalOG3Num() );

			Status.addCoin( m_TotalScore );
            
			break;
		case ePhase.eBtn:
            int rShareOg3 = Random.Range(0, 9);

            if (m_DrawHiScore)
            {
                m_TObjHiScore.setVisible(true);
            }

			// m_Btn defaults to 0, so without resetting it to -1 button 0 would count as already
			// held.
			for( int i = 0; i < cBtnNum; ++ i ) {
				m_TObjBtn[i].setVisible( true );
			}

			m_Btn = -1;

            if (Status.isOG3New())
            {
            }
            if (Status.isAchivementNew())
            {
            }
            else if (Status.isAchivementEnable())
            {
            }

            // Saves after the counting phases have stored records and credited coins.
            Status.save();

            if (!m_ReturnFlow)
            {
                checkMessage();
            }
            // Shows the end-of-game ad slot.
            IMobileSdkAdsUnityPlugin.show(Status.cSpotID_add[(int)Status.eAddAd.eEndMovie]);

			break;
		case ePhase.eEndToGame:
            m_DrawHiScore = false;
			break;
		case ePhase.eEndToTitle:
            m_DrawHiScore = false;
			break;
		case ePhase.eEndToYakata:
			break;
		case ePhase.eEndToRanking:
			break;
		case ePhase.eEndToTrophy:
			break;
		}

		m_OldPhase = m_Phase;
	}

	/// <summary>
	/// Counts the displayed digits in j, from the ten-thousands down, skipping leading zeros; the
	/// units digit is always counted. For example 305 gives j = 3 and 0 gives 1.
	/// </summary>
	void drawTotalScore()
	{
		int digit;
		bool draw = false;
		int j = 0;
		
		digit = m_TotalScore / 10000;
		if( digit != 0 ) {
			draw = true;
			++ j;
		}
		digit = m_TotalScore / 1000 % 10;
		if( digit != 0 || draw ) {
			draw = true;
			++ j;
		}
		digit = m_TotalScore /  100 % 10;
		if( digit != 0 || draw ) {
			draw = true;
			++ j;
		}
		digit = m_TotalScore /   10 % 10;
		if( digit != 0 || draw ) {
			draw = true;
			++ j;
		}
		digit = m_TotalScore /    1 % 10;
       ++ j;
	}

	/// <summary>
	/// When not in review, counts opened entries in achievement and sums their levels in lv, then
	/// tests m_OpenOG3 against cCloseCount and lv against 50.
	/// </summary>
	void checkMessage()
	{
		if( Status.isReview() == false ) {
			int achievement = 0;
			int lv = 0;
			for( int i = 0; i < Status.cOG3Num; ++ i ) {
				if( Status.isOpenOG3( i ) == true ) {
					++ achievement;
					lv += Status.getOG3Level( i );
				}
			}

			if( m_OpenOG3 >= cCloseCount && lv >= 50 )
            {

			}
		}
	}

	/// <summary>
	/// Restores the total score from Status.popResult and jumps to eBtn without replaying the
	/// counts. The next Update runs the eBtn entry work but skips checkMessage.
	/// </summary>
	public void returnFlow()
	{
		m_TotalScore = Status.popResult();
        m_Phase = ePhase.eBtn;
        m_ReturnFlow = true;
	}

	/// <summary>
	/// Maps the end phases to the next screen. Any other phase, eEndToTitle included, gives eNon.
	/// </summary>
	public eNext doNext()
	{
        eNext ret = eNext.eNon;
		switch( m_Phase ) {
		case ePhase.eEndToGame:
			ret = eNext.eGame;
			break;
		case ePhase.eEndToMenu:
			ret = eNext.eMenu;
			break;
		case ePhase.eEndToYakata:
			ret = eNext.eYakata;
			break;
		case ePhase.eEndToRanking:
			ret = eNext.eRanking;
			break;
		case ePhase.eEndToTrophy:
			ret = eNext.eTrophy;
			break;
		case ePhase.eEndToCoin:
			ret = eNext.eCoin;
			break;
		}
		
		return( ret );
	}

	/// <summary>
	/// Gates only the phase stepping; setPhase and drawTotalScore still run while disabled.
	/// </summary>
	public void setEnable( bool flag )
	{
		m_Enable = flag;
	}

	/// <summary>
	/// Must be set before enabling, because the counting phases play sounds through it.
	/// </summary>
	public void setSoundManager( Sound mng )
	{
		m_SoundManager = mng;
	}
}
