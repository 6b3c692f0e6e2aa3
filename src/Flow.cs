/*
 * Runs the game's screen flow as a state machine over eFlow, driven once per frame by Unity's
 * callbacks. Update polls the current state (curtain status, a screen object's doNext or isEnd,
 * game end flags) and only chooses m_NextFlow. LateUpdate then calls setFlow, which runs the entry
 * actions for the new state once and commits it to m_Flow. setFlowObj keeps at most one screen
 * object alive at a time, and a small return stack records where side screens were entered from.
 * Ad popups and background music are switched as side effects of these transitions.
 */
using UnityEngine;

public class Flow : MonoBehaviour {
	/// <summary>
	/// Must equal eFlowObj.eNum, which counts eTitle (0) through eCode (13), so 14. m_FlowObjEnable
	/// is sized by this constant but indexed by the enum.
	/// </summary>
	private const int cFlowNum = 14;
	private const int cBGNum = 2;
	private const int cBlackNum = 2;
    /// <summary>
    /// Capacity of the return stack; with no bounds check, a fifth push without a pop, or a pop at
    /// depth zero, indexes outside the array.
    /// </summary>
    private const int cFlowStackNum = 4;

    private const float cLogoCount = 30.0f;

    public Tex m_TexBG;
    public Curtain m_ObjCurtain;
    public Tex m_TexLogo;
    public Tex m_TexBlack;
    public Join m_ObjJoin;
    public Open m_ObjOpen;
    public flowTitle m_FlowTitle;
    public flowMenu m_FlowMenu;
    public flowShop m_FlowShop;
    public flowYakata m_FlowYakata;
    public flowHelp m_FlowHelp;
    public flowRanking m_FlowRanking;
    public flowSelect m_FlowSelect;
    public flowGame m_FlowGame;
    public flowResult m_FlowResult;
    public flowJoin m_FlowJoin;


    /// <summary>
    /// Index 0 is the background and index 1 the pause image, matching eBG; cBGNum equals eBG.eNum.
    /// </summary>
    private Tex[] m_TObjBG = new Tex[cBGNum];
    private Tex[] m_TObjBlack = new Tex[cBlackNum];
	private Tex m_TObjLogo;
	private Join m_Join;
	private Open m_Open;
    private flowTitle m_FObjTitle;
    private flowMenu m_FObjMenu;
    private flowShop m_FObjShop;
    private flowYakata m_FObjYakata;
    private flowHelp m_FObjHelp;
    private flowRanking m_FObjRanking;
    private flowSelect m_FObjSelect;
    private flowGame m_FObjGame;
    private flowResult m_FObjResult;
    private flowJoin m_FObjJoin;
    /// <summary>
    /// One flag per eFlowObj value, true while that screen object is instantiated and not yet
    /// term()'d; only setFlowObj writes it after Awake.
    /// </summary>
    private bool[] m_FlowObjEnable = new bool[cFlowNum];
    /// <summary>
    /// m_Flow is the committed state; m_NextFlow is reset to it at the top of each Update and
    /// differs only when Update requests a change, which LateUpdate applies.
    /// </summary>
    private eFlow m_Flow;
    private eFlow m_NextFlow;
	/// <summary>
	/// True while m_Join and m_Open exist; they are created once per play session in
	/// setFlow(eOutSelectToGame) and destroyed in setFlow(eResult).
	/// </summary>
	bool m_ObjJoinEnable;
    /// <summary>
    /// Return stack of where a side screen was entered from; read through pushFlow, popFlow and
    /// getFlowState only.
    /// </summary>
    eToFlow[] m_ToFlowState = new eToFlow[cFlowStackNum];
	int m_ToFlowStateCnt;
    /// <summary>
    /// Set false at the start of each outgoing transition and true by an interstitial ShowAd, so
    /// the following incoming state shows a text ad only when no interstitial was just shown.
    /// </summary>
    private bool m_ad;

    public Sound m_SoundManager;
	/// <summary>
	/// m_BGMNo is the requested track and m_OldBGMNo the one playing; LateUpdate reconciles them,
	/// so assigning the same track again does not restart it.
	/// </summary>
	private Sound.eNo m_BGMNo;
	private Sound.eNo m_OldBGMNo;
    /// <summary>
    /// Logo fade progress from 0 to 1, also written to the logo's alpha.
    /// </summary>
    private float m_LogoCount;
    private float m_Wait;
    /// <summary>
    /// Cleared when the logo finishes; the first eInTitle after that only sets it, so a random ad
    /// appears on later title entries but not the one right after the logo.
    /// </summary>
    private bool m_Popup;                  //Popup処理

    private bool m_Pause;


    private int m_per = 9;

	//================================================================
	private enum eBG {
		eBackGround,
		ePause,
		eNum
	};

    /// <summary>
    /// States come in groups: eOut… closes the curtain and waits for eCloseEnd, eIn… opens it and
    /// waits for eOpenEnd, and the plain name is the interactive screen.
    /// </summary>
    private enum eFlow
    {
        eNon = 0,
        eLogoEnd,
        eInTitle,
        eTitle,
        eOutTitleToMenu,
        eOutResultToMenu,
        eOutSelectToMenu,
        eInMenu,
        eMenu,
        eOutMenuToTitle,
        eOutTitleToSelect,
        eOutResultToSelect,
        eOutSelectToTitle,
        eOutMenuToSelect,
        eInSelect,
        eSelect,
        eOutSelectToGame,
        eOpenChara,
        eStartGame,
        eStartGame2,
        eInUtage,
        eUtage,
        eOutUtage,
        ePreResult,
        eInResult,
        eResult,
        eOutResult,
        eOutTitleToYakata,
        eOutResultToYakata,
        eOutSelectToYakata,
        eOutMenuToYakata,
        eInYakata,
        eYakata,
        eOutYakata,
        eOutMenuToShop,
        eInShop,
        eShop,
        eOutShop,
        eOutMenuToRanking,
        eOutResultToRanking,
        eInRanking,
        eRanking,
        eOutRanking,
        eOutTitleToTrophy,
        eOutResultToTrophy,
        eInTrophy,
        eTrophy,
        eOutTrophy,
        eOutTitleToCoin,
        eOutResultToCoin,
        eOutSelectToCoin,
        eOutYakataToCoin,
        eInCoin,
        eCoin,
        eOutCoin,
        eOutMenuToHelp,
        eInHelp,
        eHelp,
        eOutHelp,
        eOutTitleToCode,
        eInCode,
        eCode,
        eOutCode,
        eOutTitleToQuit,
        eQuit
    };

    /// <summary>
    /// Values index m_FlowObjEnable; eNon (-1) tells setFlowObj to terminate every screen and
    /// create none.
    /// </summary>
    private enum eFlowObj
    {
		eNon = -1,
        eTitle = 0,
        eMenu,
        eSelect,
        eJoin,
        eGame,
        eOpen,
        eResult, //open
        eYakata,
        eShop,
        eTrophy,
        eRanking,
        eCoin,
		eHelp,
        eCode,
        eNum
    };
    /// <summary>
    /// Origins pushed onto the return stack; setNextFlow maps each one back to the matching eIn…
    /// state.
    /// </summary>
    enum eToFlow {
		eNon = 0,
		eFromTitle,
		eFromMenu,
        eFromResult,
        eFromSelect,
        eFromYakata,
		eFromShop,
	};
	

	/// <summary>
	/// Values returned by GetType; non is never returned.
	/// </summary>
	private enum ePopupType
	{
		non = -1,
		interstitial,
		text
	};

    /// <summary>
    /// Registers ad spots, locks the frame rate to 30 and keeps the screen awake, then builds the
    /// persistent textures and resets all flow, BGM and stack state before the first Update runs in
    /// eNon.
    /// </summary>
    private void Awake()
    {
        Status.CreateAd(true);

        CreateAd();

        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Each background copy gets a texture id equal to its eBG index.
		for (int i = 0; i < cBGNum; i++) {
			m_TObjBG[i] = Instantiate( m_TexBG );
			m_TObjBG[i].setTexId( i );
		}
        m_TObjBG[(int)eBG.eBackGround].setPriority( 800.0f );
		m_TObjBG[(int)eBG.ePause].setPriority( 5.0f );
		m_TObjBG[(int)eBG.ePause].setSizeScale( 1.01f );

		// Two black textures placed symmetrically at x = -495 and x = 495.
		Vector2[] ptBlack = new Vector2[]{ new Vector2( -495.0f, 0.0f ), new Vector2( 495.0f, 0.0f ) };
		for (int i = 0; i < cBlackNum; i++) {
			m_TObjBlack[i] = Instantiate( m_TexBlack );
			m_TObjBlack[i].setPriority( 0.0f );
			m_TObjBlack[i].setPosition( ptBlack[i] );
		}
        m_TObjLogo = Instantiate( m_TexLogo );
        m_TObjLogo.setPriority( 150.0f );
        m_LogoCount = 0.0f;

        // eNon is the logo fade state, so the first Update starts fading in the logo.
        m_Flow = eFlow.eNon;
        for (int i = 0; i < (int)eFlowObj.eNum; i++) {
            m_FlowObjEnable[i] = false;
        }
		m_ObjJoinEnable = false;
		// Saved data is loaded here, and Status.save is called only on entering eQuit.
		Status.load();
		Status.resetOG3();
		m_BGMNo = Sound.eNo.eNon;
		m_OldBGMNo = Sound.eNo.eNon;
		for (int i = 0; i < cFlowStackNum; i++) {
			m_ToFlowState[i] = eToFlow.eNon;
		}
		m_ToFlowStateCnt = 0;
        m_Wait = 0.0f;
        m_Popup = false;

	}
    /*************************************************
    * ApplicationFocus
    *************************************************/
    void OnApplicationFocus(bool focus)
    {
        if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) && null != m_TObjBG[(int)eBG.ePause] && focus)
        {

        }
    }
	/*************************************************
	 * ApplicationPause
	 *************************************************/
	void OnApplicationPause(bool pause)
	{
        m_Pause = pause;
		if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) && null != m_TObjBG[(int)eBG.ePause] && m_Pause)
		{
            
		}
	}
	/// <summary>
	/// The logo and black textures are made visible after Awake has created them.
	/// </summary>
	void Start () {
		m_TObjLogo.setVisible( true );
		for (int i = 0; i < cBlackNum; i++) {
			m_TObjBlack[i].setVisible( true );
		}
	}

    /// <summary>
    /// Chooses the next state only; all entry actions for a state live in setFlow, so a state's
    /// polling here starts the frame after LateUpdate committed it.
    /// </summary>
    void Update()
    {
        // Without this reset a change chosen in the previous frame would be reapplied.
        m_NextFlow = m_Flow;
        switch (m_Flow) {
        case eFlow.eNon:
            // Dividing by 0.5 makes the fade take half a second: at 30 fps, deltaTime is about
            // 0.033, adding about 0.067 per frame, so the count passes 1 after about 15 frames and
            // is clamped to 1.
            m_LogoCount += Time.deltaTime / 0.5f;
            m_Wait += Time.deltaTime;
            if (m_LogoCount > 1.0f) {
                m_LogoCount = 1.0f;

                m_Popup = false;
                m_NextFlow = eFlow.eLogoEnd;
            }

            if (m_Wait > 0.9f) {
            }
            m_TObjLogo.setAlpha( m_LogoCount );
            break;
        case eFlow.eLogoEnd:
            // setFlow(eLogoEnd) has just started closing the curtain; the start movie spot is
            // shown once it is fully closed.
            if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd) {
				m_NextFlow = eFlow.eInTitle;

                IMobileSdkAdsUnityPlugin.show(Status.cSpotID_add[(int)Status.eAddAd.eStartMovie]);
            }
            break;
        case eFlow.eInTitle:
            // The curtain is still closed here, so this advances to eTitle on the next frame.
            if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd) {
                m_NextFlow = eFlow.eTitle;
                if (m_Popup)
                {
                    ShowAd(GetType(), m_per);
                }
                else
                {
                    m_Popup = true;
                }

				Status.SetVisibleAd( Status.eAdType.banner, true );
            }
            break;
        case eFlow.eTitle:
            // When the title object reports IsTrans, the flow goes back to the logo: a new logo is
            // made at alpha 0, the background is hidden, every screen object is terminated and the
            // curtain is marked fully open, so the eNon fade runs again.
            if (true == m_FObjTitle.IsTrans()) {
                m_NextFlow = eFlow.eNon;
                m_Wait = 0.0f;
                m_LogoCount = 0.0f;
                // A new instance is needed because setFlow(eInTitle) called term on the previous
                // logo.
                m_TObjLogo = Instantiate( m_TexLogo );
                m_TObjLogo.setPriority( 150.0f );
                m_TObjLogo.setVisible( true );
                m_TObjLogo.setAlpha( 0.0f );
                
                m_TObjBG[(int)eBG.eBackGround].setVisible( false );

                m_FObjTitle.setEnable( false );
                setFlowObj( eFlowObj.eNon );
                m_ObjCurtain.setStatus( Curtain.eStatus.eOpenEnd );

				Status.SetVisibleAd( Status.eAdType.banner, false );

            }else{
                // doNext is polled every frame; results with no case leave the title state
                // unchanged.
                switch (m_FObjTitle.doNext()) {
                case flowTitle.eNext.eStart:
                    m_NextFlow = eFlow.eOutTitleToMenu;
                    break;

                case flowTitle.eNext.eQuit:
                    // The second assignment wins: the flow moves straight to eQuit, so setFlow's
                    // eOutTitleToQuit entry does not run.
                    m_NextFlow = eFlow.eOutTitleToQuit;

                        m_NextFlow = eFlow.eQuit;
                        break;
                }
			}
            break;
        case eFlow.eOutTitleToMenu:
        case eFlow.eOutResultToMenu:
        case eFlow.eOutSelectToMenu:
			// Cleared on every frame of the wait, so it is false until the interstitial below sets
			// it in the frame the curtain finishes closing.
			m_ad = false;
            if (m_ObjCurtain.getStatus()== Curtain.eStatus.eCloseEnd){
                m_NextFlow = eFlow.eInMenu;
				// GetType draws a new random value here, so about half of the transitions show an
				// interstitial.
				if (GetType() == ePopupType.interstitial) {
					ShowAd(ePopupType.interstitial, m_per);
                }
            }
            break;
        case eFlow.eInMenu:
            if (m_ObjCurtain.getStatus() == Curtain.eStatus.eOpenEnd){
                m_NextFlow = eFlow.eMenu;
                // Shows the text ad only when the outgoing transition did not show an
                // interstitial.
                if (false == m_ad)
                {
                    ShowAd(ePopupType.text, m_per);
                }
                Status.SetVisibleAd( Status.eAdType.banner, true );
                Status.SetVisibleAd( Status.eAdType.icon, true );
            }
            break;
        case eFlow.eMenu:
            switch (m_FObjMenu.doNext()) {
            case flowMenu.eNext.eSelect:
                m_NextFlow = eFlow.eOutMenuToSelect;
                break;
			case flowMenu.eNext.eShop:
				m_NextFlow = eFlow.eOutMenuToShop;
				break;
            case flowMenu.eNext.eTitle:
                m_NextFlow = eFlow.eOutMenuToTitle;
                break;
			case flowMenu.eNext.eColle:
                m_NextFlow = eFlow.eOutMenuToYakata;
                break;
			case flowMenu.eNext.eHelp:
				m_NextFlow = eFlow.eOutMenuToHelp;
                break;
            case flowMenu.eNext.eRanking:
                m_NextFlow = eFlow.eOutMenuToRanking;
                break;
			}
            break;
        case eFlow.eOutMenuToTitle:
            if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd) {
                m_NextFlow = eFlow.eInTitle;
            }
            break;
		case eFlow.eOutMenuToShop:
			m_ad = false;
			if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd) {
				m_NextFlow = eFlow.eInShop;
				// Records that the shop was entered from the menu, so eOutShop returns to eInMenu
				// through setNextFlow.
				pushFlow( eToFlow.eFromMenu );
				if (GetType() == ePopupType.interstitial) {
					ShowAd(ePopupType.interstitial, m_per);
				}
			}
			break;
		case eFlow.eInShop:
			if (m_ObjCurtain.getStatus() == Curtain.eStatus.eOpenEnd) {
				m_NextFlow = eFlow.eShop;
				if (false == m_ad) {
					ShowAd(ePopupType.text, m_per);
				}
				Status.SetVisibleAd( Status.eAdType.banner, true );
			}
			break;
		case eFlow.eShop:
			// Any other doNext result keeps the shop open.
			if (flowShop.eNext.eMenu == m_FObjShop.doNext()) {
				m_NextFlow = eFlow.eOutShop;
			}
			break;
        case eFlow.eOutMenuToSelect:
            if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd){
                m_NextFlow = eFlow.eInSelect;
            }
            break;
        case eFlow.eInSelect:
            if (m_ObjCurtain.getStatus() == Curtain.eStatus.eOpenEnd){
                m_NextFlow = eFlow.eSelect;
				Status.SetVisibleAd( Status.eAdType.banner, true );
            }
            break;
        case eFlow.eSelect:
            switch (m_FObjSelect.doNext()) {
            case flowSelect.eNext.eGame:
                m_NextFlow = eFlow.eOutSelectToGame;
                break;
            case flowSelect.eNext.eMenu:
                m_NextFlow = eFlow.eOutSelectToMenu;
                break;
            }
            break;
        case eFlow.eOutSelectToGame:
            if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd){
				m_NextFlow = eFlow.eStartGame;
            }
            break;
        case eFlow.eOpenChara:
            if (m_Open.doEnd()) {
                m_NextFlow = eFlow.eStartGame;
            }
            break;
        case eFlow.eStartGame:
  			// m_Join.doEnd is polled twice in a row, once for eStartGame and once for eStartGame2;
  			// each setFlow entry starts a new step for the join object before the next wait.
  			if (m_Join.doEnd()) {
                m_NextFlow = eFlow.eStartGame2;
            }
			break;
		case eFlow.eStartGame2:
			if (m_Join.doEnd()) {
				m_NextFlow = eFlow.eInUtage;
			}
			break;
        case eFlow.eInUtage:
            if (m_ObjCurtain.getStatus()== Curtain.eStatus.eOpenEnd){
                m_NextFlow = eFlow.eUtage;
				Status.SetVisibleAd( Status.eAdType.banner, true );
            }
            break;
        case eFlow.eUtage:
            // Both conditions must hold: an end result is set and isAllOG3End reports true.
            if( Status.getEnd()!=Status.eUtageEnd.eNon ){
            	if( Status.isAllOG3End() ){
					m_NextFlow = eFlow.eOutUtage;
				}
			}
            break;
        case eFlow.eOutUtage:
            if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd){
                m_NextFlow = eFlow.ePreResult;
            }
            break;
		// setFlow(ePreResult) has already called addUtage on a clear, so the count tested here is
		// the updated one. Example: a clear with 10 gives 10 % 5 == 0 and goes to eOpenChara; 11
		// goes straight to eStartGame; 998 or more, or any non-clear end, goes to results.
		case eFlow.ePreResult:
			if( m_Join.doEnd() ){
				if( Status.getEnd()==Status.eUtageEnd.eClear ){
					if( Status.getUtage() >= 998 ){
						m_NextFlow = eFlow.eInResult;
					}else{
						if( Status.getUtage()%5==0 ){
							m_NextFlow = eFlow.eOpenChara;
						}else{
							m_NextFlow = eFlow.eStartGame;
						}
					}
				}else{
					m_NextFlow = eFlow.eInResult;
				}
			}
			break;
        case eFlow.eInResult:
            // Moves on the next frame with no curtain wait; setFlow(eInResult) has already built
            // the result screen.
            m_NextFlow = eFlow.eResult;
			Status.SetVisibleAd( Status.eAdType.banner, true );
            break;
        case eFlow.eResult:
            switch (m_FObjResult.doNext()) {
            case flowResult.eNext.eGame:
                m_NextFlow = eFlow.eOutResultToSelect;
                break;
            case flowResult.eNext.eMenu:
                m_NextFlow = eFlow.eOutResult;
                break;
			case flowResult.eNext.eYakata:
				m_NextFlow = eFlow.eOutResultToYakata;
				break;
			case flowResult.eNext.eRanking:
				m_NextFlow = eFlow.eOutResultToRanking;
				break;
			case flowResult.eNext.eTrophy:
				m_NextFlow = eFlow.eOutResultToTrophy;
				break;
			case flowResult.eNext.eCoin:
				m_NextFlow = eFlow.eOutResultToCoin;
				break;
            }
            break;
        case eFlow.eOutResult:
			m_ad = false;
			// Goes to the menu without waiting for the curtain, because setFlow(eOutResult) does
			// not close it.
			m_NextFlow = eFlow.eInMenu;
			if (GetType() == ePopupType.interstitial) {
				ShowAd(ePopupType.interstitial, m_per);
			}
			break;
		case eFlow.eOutMenuToYakata:
			m_ad = false;
			if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd){
				m_NextFlow = eFlow.eInYakata;
				pushFlow( eToFlow.eFromMenu );
				if (GetType() == ePopupType.interstitial) {
					ShowAd(ePopupType.interstitial, m_per);
				}
			}
			break;
		case eFlow.eOutTitleToYakata:
			if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd){
				m_NextFlow = eFlow.eInYakata;
				pushFlow( eToFlow.eFromTitle );
			}
			break;
		case eFlow.eOutResultToYakata:
			if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd){
				m_NextFlow = eFlow.eInYakata;
				pushFlow( eToFlow.eFromResult );
			}
			break;
		case eFlow.eInYakata:
			if (m_ObjCurtain.getStatus() == Curtain.eStatus.eOpenEnd){
				m_NextFlow = eFlow.eYakata;
				if (false == m_ad) {
					ShowAd(ePopupType.text, m_per);
				}
				Status.SetVisibleAd( Status.eAdType.banner, true );
			}
			break;
		case eFlow.eYakata:
			switch (m_FObjYakata.doNext()) {
			case flowYakata.eNext.eReturn:
				m_NextFlow = eFlow.eOutYakata;
				break;
			case flowYakata.eNext.eCoin:
				m_NextFlow = eFlow.eOutYakataToCoin;
				break;
            }
			break;
		case eFlow.eOutYakata:
		case eFlow.eOutShop:
		case eFlow.eOutRanking:
			m_ad = false;
			if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd) {
				// Picks the return target from the top of the return stack.
				setNextFlow();
				if (GetType() == ePopupType.interstitial) {
					ShowAd(ePopupType.interstitial, m_per);
				}
			}
			break;
		case eFlow.eOutMenuToHelp:
			m_ad = false;
			if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd) {
				m_NextFlow = eFlow.eInHelp;
				if (GetType() == ePopupType.interstitial) {
					ShowAd(ePopupType.interstitial, m_per);
				}
			}
			break;
		case eFlow.eInHelp:
			if (m_ObjCurtain.getStatus() == Curtain.eStatus.eOpenEnd) {
				m_NextFlow = eFlow.eHelp;
				if (false == m_ad) {
					ShowAd(ePopupType.text, m_per);
				}
				Status.SetVisibleAd( Status.eAdType.banner, true );
			}
			break;
		case eFlow.eHelp:
			if( m_FObjHelp.isEnd() ){
				m_NextFlow = eFlow.eOutHelp;
			}
			break;
		case eFlow.eOutHelp:
			m_ad = false;
			if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd) {
				m_NextFlow = eFlow.eInMenu;
				if (GetType() == ePopupType.interstitial) {
					ShowAd(ePopupType.interstitial, m_per);
				}
			}
			break;
		case eFlow.eOutMenuToRanking:
			m_ad = false;
			if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd) {
				m_NextFlow = eFlow.eInRanking;
				if (GetType() == ePopupType.interstitial) {
					ShowAd(ePopupType.interstitial, m_per);
				}
				// Pushed after the ad call; the order does not matter because ShowAd does not
				// touch the stack.
				pushFlow( eToFlow.eFromMenu );
			}
			break;
		case eFlow.eInRanking:
			if (m_ObjCurtain.getStatus() == Curtain.eStatus.eOpenEnd) {
				m_NextFlow = eFlow.eRanking;
				if (false == m_ad) {
					ShowAd(ePopupType.text, m_per);
				}
				Status.SetVisibleAd( Status.eAdType.banner, true );
			}
			break;
		case eFlow.eRanking:
			if( m_FObjRanking.isEnd() ){
				m_NextFlow = eFlow.eOutRanking;
			}
			break;
		case eFlow.eOutTitleToQuit:
			if (m_ObjCurtain.getStatus() == Curtain.eStatus.eCloseEnd) {
				m_NextFlow = eFlow.eQuit;
			}
			break;

        }
    }

    /// <summary>
    /// OnGUI runs after LateUpdate in a frame, so setFlow(eQuit) has already saved data before
    /// Application.Quit is called.
    /// </summary>
    void OnGUI()
    {
        if (m_Flow == eFlow.eQuit) {
            Application.Quit();
        }
    }
    /// <summary>
    /// Peeks at the return stack to choose the eIn… state to return to. Only eFromTitle is popped
    /// here; for the other origins the target's setFlow entry pops, for example eInMenu pops
    /// whenever the stack is not empty. With an empty stack or eFromShop, m_NextFlow is left
    /// unchanged and the exit state is polled again.
    /// </summary>
    void setNextFlow()
    {
        switch (getFlowState()) {
        case eToFlow.eFromTitle:
            m_NextFlow = eFlow.eInTitle;
			popFlow();
            break;
        case eToFlow.eFromMenu:
            m_NextFlow = eFlow.eInMenu;
            break;
        case eToFlow.eFromResult:
            m_NextFlow = eFlow.eInResult;
            break;
        case eToFlow.eFromSelect:
            m_NextFlow = eFlow.eInSelect;
            break;
        case eToFlow.eFromYakata:
            m_NextFlow = eFlow.eInYakata;
            break;
		}
    }

    /// <summary>
    /// Applies the state chosen in Update, then switches music, so a track set by setFlow takes
    /// effect in the same frame.
    /// </summary>
    void LateUpdate()
    {
        if (m_NextFlow != m_Flow){
            setFlow(m_NextFlow);
        }
		// Stops the old track and plays the new one once per change; eNon on either side means
		// silence on that side.
		if( m_BGMNo != m_OldBGMNo ){
			if( m_OldBGMNo != Sound.eNo.eNon ){
				m_SoundManager.stop( m_OldBGMNo );
			}
			if( m_BGMNo != Sound.eNo.eNon ){
				m_SoundManager.play( m_BGMNo );
			}
			m_OldBGMNo = m_BGMNo;
		}

    }
    /// <summary>
    /// Runs the one-time entry actions for a new state, then commits it to m_Flow. Asking for the
    /// current state does nothing, so these actions never repeat while a state is held.
    /// </summary>
    void setFlow(eFlow flow)
    {
        if (m_Flow != flow) {
            switch (flow) {
            case eFlow.eLogoEnd:
				m_ObjCurtain.setStatus( Curtain.eStatus.eClose );
                break;
            case eFlow.eInTitle:
                // The logo is released on every entry to the title.
                if ( m_TObjLogo != null ) {
                    m_TObjLogo.term();
                }
                setFlowObj( eFlowObj.eTitle );
				m_BGMNo = Sound.eNo.eMain;
                break;
            case eFlow.eTitle:
                m_TObjBG[(int)eBG.eBackGround].setVisible( true );

                m_FObjTitle.setEnable( true );
                break;
            case eFlow.eOutTitleToMenu:
            case eFlow.eOutTitleToYakata:
            case eFlow.eOutTitleToTrophy:
            case eFlow.eOutTitleToCoin:
            case eFlow.eOutTitleToCode:
                m_FObjTitle.setEnable( false );
                break;
            case eFlow.eInMenu:
                // An empty stack means the menu was reached from title, select or result;
                // otherwise the top entry is removed. Example: menu to ranking pushes eFromMenu
                // (depth 1), leaving ranking returns here and pops it (depth 0).
                if (getFlowState() == eToFlow.eNon) {
                    //Title
                } else {
					popFlow();
				}
				m_ObjCurtain.setStatus( Curtain.eStatus.eOpen );

				Status.SetVisibleAd( Status.eAdType.banner, false );

                setFlowObj( eFlowObj.eMenu );
                break;
            case eFlow.eMenu:
                m_FObjMenu.setEnable( true );
                break;
            case eFlow.eOutSelectToMenu:
                m_FObjSelect.setEnable( false );
				m_ObjCurtain.setStatus( Curtain.eStatus.eClose );

				Status.SetVisibleAd( Status.eAdType.banner, false );
				Status.SetVisibleAd( Status.eAdType.icon, false );
                break;
            case eFlow.eOutMenuToTitle:
                m_FObjMenu.setEnable( false );
				m_ObjCurtain.setStatus( Curtain.eStatus.eClose );

				Status.SetVisibleAd( Status.eAdType.banner, false );
				Status.SetVisibleAd( Status.eAdType.icon, false );
                break;

			case eFlow.eOutMenuToYakata:
			case eFlow.eOutMenuToRanking:
			case eFlow.eOutMenuToHelp:
				m_FObjMenu.setEnable( false );
				m_ObjCurtain.setStatus( Curtain.eStatus.eClose );

				Status.SetVisibleAd( Status.eAdType.banner, false );
				Status.SetVisibleAd( Status.eAdType.icon, false );
				break;

			case eFlow.eOutMenuToShop:
				m_FObjMenu.setEnable( false );
				m_ObjCurtain.setStatus( Curtain.eStatus.eClose );

				Status.SetVisibleAd( Status.eAdType.banner, false );
				Status.SetVisibleAd( Status.eAdType.icon, false );
				break;

			case eFlow.eOutMenuToSelect:
                m_FObjMenu.setEnable( false );
				m_ObjCurtain.setStatus( Curtain.eStatus.eClose );

				Status.SetVisibleAd( Status.eAdType.banner, false );
				Status.SetVisibleAd( Status.eAdType.icon, false );
                break;
            case eFlow.eInSelect:

                // An empty stack means a fresh visit, so the OG3 state is reset and set; a
                // non-empty stack is popped instead.
                if (getFlowState() == eToFlow.eNon) {
					Status.resetOG3();
					Status.setOG3();

                } else {
					popFlow();
                }
                setFlowObj( eFlowObj.eSelect );
				m_ObjCurtain.setStatus( Curtain.eStatus.eOpen );
                break;
            case eFlow.eSelect:
                m_FObjSelect.setEnable( true );
                break;
            case eFlow.eOutSelectToGame:
                m_FObjSelect.setEnable( false );
				m_ObjCurtain.setStatus( Curtain.eStatus.eClose );

				Status.SetVisibleAd( Status.eAdType.banner, false );
				if( Status.isOption( Status.eOption.eTime ) ){
					Status.addTimer( Status.getItemVal( Status.eItem.eClock, false ) );
				}
				Status.resetGameCoin();
				// Join and Open are instantiated only once per session, and the flag stops later
				// rounds from creating duplicates.
				if( false == m_ObjJoinEnable ){
					m_Join = Instantiate( m_ObjJoin );
					m_Open = Instantiate( m_ObjOpen );
					m_ObjJoinEnable = true;
				}
				m_Join.downWindow();
				m_Join.startUtage();
                break;
			case eFlow.eOpenChara:
                m_Join.setResultText( false );
                m_Join.setWindow( false );
				m_Open.startOpen();
				Status.setOpenCharacter();
				break;
			case eFlow.eStartGame:
				setFlowObj( eFlowObj.eJoin );
    			m_Join.startUtage();
				break;
		    case eFlow.eStartGame2:
                // The pay call happens only when the Utage count is 0, so later rounds of the same
                // session do not charge again.
                if (Status.getUtage() == 0) {
					Status.getPayCoin(true);
                }
				Status.setUtageOG3();
				m_Join.setDispTime();
				m_Join.setWindow( true );
		        m_Join.setPriority(true);
				m_BGMNo = Sound.eNo.eGame;
				break;
            case eFlow.eInUtage:
                setFlowObj( eFlowObj.eGame );
				m_ObjCurtain.setStatus( Curtain.eStatus.eOpen );
                break;
            case eFlow.eUtage:
                m_Join.setPriority(false);
                m_FObjGame.setEnable( true );
                break;
            case eFlow.eOutUtage:
                m_FObjGame.setEnable( false );
                m_ObjCurtain.setStatus( Curtain.eStatus.eClose );
				Status.SetVisibleAd( Status.eAdType.banner, false );
                break;

			// Terminates every screen object, including the game, before showing the end or clear
			// display on the join object.
			case eFlow.ePreResult:
				setFlowObj( eFlowObj.eNon );
				if( Status.getEnd()==Status.eUtageEnd.eClear ){
					if( Status.getUtage() >= 998 ){
						m_Join.dispEnd();
					}else{
						m_Join.dispClear(0);
						Status.addUtage();
					}
				}else{
					m_Join.dispEnd();
                }
                break;
            case eFlow.eInResult:
				// Checks the flag because m_Join may already have been terminated by an earlier
				// eResult entry.
				if( true == m_ObjJoinEnable ){
					m_Join.upWindow();
				}
				setFlowObj( eFlowObj.eResult );
                // Returning to results from a side screen restores the result screen through
                // returnFlow and removes that stack entry.
                if (getFlowState() == eToFlow.eFromResult) {
                    m_FObjResult.returnFlow();
                    popFlow();
                }
				m_BGMNo = Sound.eNo.eMain;
                break;
            case eFlow.eResult:
				if( true == m_ObjJoinEnable ){
					m_Join.term();
					m_Open.term();
					m_ObjJoinEnable = false;
				}
                m_FObjResult.setEnable( true );
                Status.setAdFlg( true );
                break;

            case eFlow.eOutResult:
                m_FObjResult.setEnable( false );
				Status.SetVisibleAd( Status.eAdType.banner, false );
                break;
			case eFlow.eInYakata:
				setFlowObj( eFlowObj.eYakata );
				m_ObjCurtain.setStatus( Curtain.eStatus.eOpen );
				// The stack is popped here only when its top is eFromYakata; other origins stay
				// for setNextFlow to read later.
				if( getFlowState() == eToFlow.eFromYakata ){
					popFlow();
				}
				break;
			case eFlow.eYakata:
				m_FObjYakata.setEnable( true );
				break;
			case eFlow.eOutYakata:
			case eFlow.eOutYakataToCoin:
				m_FObjYakata.setEnable( false );
				m_ObjCurtain.setStatus( Curtain.eStatus.eClose );
				Status.SetVisibleAd( Status.eAdType.banner, false );
				break;

			case eFlow.eInShop:
				setFlowObj( eFlowObj.eShop );
				m_ObjCurtain.setStatus( Curtain.eStatus.eOpen );
				if( getFlowState() == eToFlow.eFromShop ){
					popFlow();
				}
				break;
			case eFlow.eShop:
				m_FObjShop.setEnable( true );
				break;
			case eFlow.eOutShop:
				m_FObjShop.setEnable( false );
				m_ObjCurtain.setStatus( Curtain.eStatus.eClose );
				Status.SetVisibleAd( Status.eAdType.banner, false );
				break;

			case eFlow.eInRanking:
				setFlowObj( eFlowObj.eRanking );
				m_ObjCurtain.setStatus( Curtain.eStatus.eOpen );
				break;
			case eFlow.eRanking:
				m_FObjRanking.setEnable( true );
				break;
			case eFlow.eOutRanking:
				m_FObjRanking.setEnable( false );
				m_ObjCurtain.setStatus( Curtain.eStatus.eClose );
				Status.SetVisibleAd( Status.eAdType.banner, false );
				break;

			case eFlow.eInHelp:
				setFlowObj( eFlowObj.eHelp );
				m_ObjCurtain.setStatus( Curtain.eStatus.eOpen );
				break;
			case eFlow.eHelp:
				m_FObjHelp.setEnable( true );
				break;
			case eFlow.eOutHelp:
				m_FObjHelp.setEnable( false );
				m_ObjCurtain.setStatus( Curtain.eStatus.eClose );
				Status.SetVisibleAd( Status.eAdType.banner, false );
				break;

			case eFlow.eOutTitleToQuit:
				m_FObjTitle.setEnable( false );
				m_ObjCurtain.setStatus( Curtain.eStatus.eClose );
				break;

			// Clearing the track lets LateUpdate stop the music in this same call, before OnGUI
			// quits.
			case eFlow.eQuit:
				m_BGMNo = Sound.eNo.eNon;
				Status.save();
				break;
            }
            m_Flow = flow;
        }
    }
    /// <summary>
    /// Terminates every enabled screen object except obj and clears its flag, frees unused assets,
    /// then instantiates obj if it is not alive already. An object that is already enabled is kept
    /// as it is, and eNon leaves nothing alive.
    /// </summary>
    void setFlowObj(eFlowObj obj)
    {
        for (int i = 0; i < (int)eFlowObj.eNum; i++) {
            if (i != (int)obj) {
                if (m_FlowObjEnable[i]) {
                    switch ((eFlowObj)i) {
                    case eFlowObj.eTitle:
                        m_FObjTitle.term();
                        break;
                    case eFlowObj.eMenu:
                        m_FObjMenu.term();
                        break;
                    case eFlowObj.eYakata:
                        m_FObjYakata.term();
                        break;
					case eFlowObj.eShop:
						m_FObjShop.term();
						break;
                    case eFlowObj.eSelect:
                        m_FObjSelect.term();
                        break;
                    case eFlowObj.eJoin:
                        m_FObjJoin.term();
                        break;
                    case eFlowObj.eGame:
                        m_FObjGame.term();
                        break;
                    case eFlowObj.eResult:
                        m_FObjResult.term();
                        break;
                    case eFlowObj.eRanking:
                        m_FObjRanking.term();
                        break;
					case eFlowObj.eHelp:
						m_FObjHelp.term();
						break;
                    }
                    m_FlowObjEnable[i] = false;
                }
            }
        }
		// Runs after the term calls, so assets released by the terminated screens can be unloaded.
		Resources.UnloadUnusedAssets();
        // The eNon check also keeps the -1 index away from the flag array.
        if ((obj != eFlowObj.eNon) && (m_FlowObjEnable[(int)obj] == false)) {
            switch (obj) {
            case eFlowObj.eTitle:
                m_FObjTitle = Instantiate( m_FlowTitle );
                m_FObjTitle.setSoundManager( m_SoundManager );
                break;
            case eFlowObj.eMenu:
				m_FObjMenu = Instantiate( m_FlowMenu );
                m_FObjMenu.setSoundManager( m_SoundManager );
                break;
            case eFlowObj.eYakata:
                m_FObjYakata = Instantiate( m_FlowYakata );
                m_FObjYakata.setSoundManager( m_SoundManager );
                break;
			case eFlowObj.eShop:
				m_FObjShop = Instantiate( m_FlowShop );
				m_FObjShop.setSoundManager( m_SoundManager );
				break;
            case eFlowObj.eSelect:
                m_FObjSelect = Instantiate( m_FlowSelect );
                m_FObjSelect.setSoundManager( m_SoundManager );
                break;
   			case eFlowObj.eJoin:
	    	    m_FObjJoin = Instantiate( m_FlowJoin );
		        break;
            case eFlowObj.eGame:
                m_FObjGame = Instantiate( m_FlowGame );
                m_FObjGame.setSoundManager(m_SoundManager);
                break;
            case eFlowObj.eResult:
				m_FObjResult = Instantiate( m_FlowResult );
				m_FObjResult.setSoundManager( m_SoundManager );
                break;
			case eFlowObj.eRanking:
                m_FObjRanking = Instantiate( m_FlowRanking );
                m_FObjRanking.setSoundManager( m_SoundManager );
                break;
			case eFlowObj.eHelp:
				m_FObjHelp = Instantiate( m_FlowHelp );
				m_FObjHelp.setSoundManager( m_SoundManager );
				break;

			}
            m_FlowObjEnable[(int)obj] = true;
        }
    }

	/// <summary>
	/// Stores at the current depth and then increments it; there is no capacity check.
	/// </summary>
	void pushFlow( eToFlow flow ){
		m_ToFlowState[m_ToFlowStateCnt] = flow;
		m_ToFlowStateCnt++;
	}
	/// <summary>
	/// Decrements first, so it returns the most recent push and clears that slot back to eNon.
	/// </summary>
	eToFlow popFlow(){
		m_ToFlowStateCnt--;
		eToFlow flow = m_ToFlowState[m_ToFlowStateCnt];
		m_ToFlowState[m_ToFlowStateCnt] = eToFlow.eNon;
		return flow;
	}
	/// <summary>
	/// Returns the top entry without removing it, or eNon when the stack is empty, so it is safe to
	/// call at any depth.
	/// </summary>
	eToFlow getFlowState(){
		if( m_ToFlowStateCnt==0 ){
			return eToFlow.eNon;
		}
		return m_ToFlowState[m_ToFlowStateCnt - 1];
	}
	
	/// <summary>
	/// An interstitial shows the cross spot and sets m_ad, which suppresses the text ad in the
	/// following eIn… state; text shows the rectangle spot.
	/// </summary>
	private void ShowAd(ePopupType popupType, int per = 9)
	{
		switch (popupType)
		{
			case ePopupType.interstitial:
			IMobileSdkAdsUnityPlugin.show( Status.cSpotID[(int)Status.eAd.eCross] );
            m_ad = true;
                break;
        case ePopupType.text:
            IMobileSdkAdsUnityPlugin.show(Status.cSpotID[(int)Status.eAd.eRectangle]);
            break;
		}

        // Runs for either type; setFlow(eResult) sets the flag back to true.
        Status.setAdFlg( false );
    }
	
	/// <summary>
	/// Registers four full-screen spots, two from cSpotID and two from cSpotID_add. Each one is
	/// registered, given this GameObject's name as observer, then started, in that order, before
	/// any show call in Update uses them.
	/// </summary>
	private void CreateAd()
	{
		IMobileSdkAdsUnityPlugin.registerFullScreen( Status.cPartnerID, Status.cMediaID, Status.cSpotID[(int)Status.eAd.eCross] );
		IMobileSdkAdsUnityPlugin.addObserver( gameObject.name );
		IMobileSdkAdsUnityPlugin.start( Status.cSpotID[(int)Status.eAd.eCross] );	
		IMobileSdkAdsUnityPlugin.registerFullScreen( Status.cPartnerID, Status.cMediaID, Status.cSpotID_add[(int)Status.eAddAd.eEndMovie] );
		IMobileSdkAdsUnityPlugin.addObserver( gameObject.name );
		IMobileSdkAdsUnityPlugin.start( Status.cSpotID_add[(int)Status.eAddAd.eEndMovie] );

        IMobileSdkAdsUnityPlugin.registerFullScreen(Status.cPartnerID, Status.cMediaID, Status.cSpotID[(int)Status.eAd.eRectangle]);
        IMobileSdkAdsUnityPlugin.addObserver(gameObject.name);
        IMobileSdkAdsUnityPlugin.start(Status.cSpotID[(int)Status.eAd.eRectangle]);
        IMobileSdkAdsUnityPlugin.registerFullScreen(Status.cPartnerID, Status.cMediaID, Status.cSpotID_add[(int)Status.eAddAd.eStartMovie]);
        IMobileSdkAdsUnityPlugin.addObserver(gameObject.name);
        IMobileSdkAdsUnityPlugin.start(Status.cSpotID_add[(int)Status.eAddAd.eStartMovie]);
    }

	/// <summary>
	/// Random.Range with int arguments returns 0 to 99. Values 50 to 99 give interstitial and 0 to
	/// 49 give text, so each has a 50% chance.
	/// </summary>
	private ePopupType GetType()
	{
		int num = Random.Range(0, 100);
		if (num > 49) {
            return ePopupType.interstitial;
        }
        else
        {
            return ePopupType.text;
        }
	}
}
