/*
 * Runs the main menu screen. Awake creates eight menu buttons, a sound toggle, a title image and a
 * coin plate, and Start makes them visible and loads the full-screen ad spot. After
 * setEnable(true), Update follows one press at a time. A finished tap either stores a destination
 * in m_Next or acts at once: it shows the ad, opens a link or toggles sound. An owner polls doNext
 * for the destination and calls term to destroy every created object. setSoundManager must be
 * called before input is enabled, because Update plays sounds through it.
 */
using UnityEngine;

public class flowMenu : MonoBehaviour {
    //==============================================================
    // ＣＯＮＳＴ
    //==============================================================

    private enum eBtn {
        /// <summary>
        /// Values 0 through 7 index m_TObjBtn and the pos and size tables in Awake, so their order
        /// must match those tables.
        /// </summary>
        eSelect,
        eColle,
        eShop,
        eTitle,
        eHelp,
        eRanking,
        eOsusume,
        link,
        /// <summary>
        /// eNum is 8 and sets cBtnNum. eToggleBgm comes after it, so it is 9 and never indexes
        /// m_TObjBtn; it only marks the separate toggle button in m_BtnDown.
        /// </summary>
        eNum,

        eToggleBgm,
    }

    public enum eNext {
        /// <summary>
        /// eNon is the value m_Next holds until a tap or Escape sets another destination.
        /// </summary>
        eNon,

        eSelect,
        eColle,
        eShop,
        eTitle,
        eHelp,
        eRanking,
        eNum,
    }

    private const int         cBtnNum     = (int)eBtn.eNum;
    private const float       cTitlePosY  = +60.0f;

    private const float       cTitlePriority = 750.0f;



    //==============================================================
    // ＭＥＭＢＥＲ
    //==============================================================
    private Sound      m_SoundManager;
    private bool       m_Enable;

    public Tex         m_TexBtn;
    public Tex         m_TexToggleBgmBtn;
    private Tex        m_TObjToggleBgmBtn;

    public Tex         m_TexTitle;
    private Tex        m_TObjTitle;

    public CoinPlate   m_ObjCoinPlate;
    private CoinPlate  m_PObjCoin;

    /// <summary>
    /// One instance per menu button, indexed by eBtn values 0 to 7.
    /// </summary>
    private Tex[]      m_TObjBtn       = new Tex [cBtnNum];

    /// <summary>
    /// -1 means no button is held. Otherwise it holds the index of the held menu button, or 9
    /// (eToggleBgm) for the sound toggle.
    /// </summary>
    private int        m_BtnDown;

    private eNext      m_Next;

    private bool       m_EnableBgm;

    private int        m_CoinCount;

    private bool       m_wall;

    //==============================================================
    // ＰＵＢＬＩＣ
    //==============================================================

    void Awake() {
        // The coin count is read once, so the plate shows the value at the moment the menu was
        // created.
        m_CoinCount = Status.getCoin();


        // Entry i places button i. This table and size each need exactly cBtnNum entries, or the
        // loop below reads past their ends.
        Vector2[] pos = new Vector2[] { 
            new Vector2(-40.5f, +232.5f),

            new Vector2(80.0f, 15.0f),

            new Vector2(-65.0f, -98.0f),

            new Vector2(160.0f, -235.0f),

            new Vector2(120.0f, +335.0f),

            new Vector2(120.0f, +125.0f),

            new Vector2(200.0f, -375.0f),

            new Vector2(255.0f, +495.0f),
        };

        Vector2[] size = new Vector2[] { 
            new Vector2(450.0f, 125.0f),

            new Vector2(420.0f, 105.0f),

            new Vector2(450.0f, 120.0f),

            new Vector2(270.0f, 100.0f),

            new Vector2(350.0f, 100.0f),

            new Vector2(350.0f, 90.0f),

            new Vector2(220.0f, 160.0f),

            new Vector2(80.0f, 80.0f),

        };




        for (int loop = 0;loop < cBtnNum;loop ++) {
            m_TObjBtn[loop] = Instantiate(m_TexBtn);
            // The texture id equals the eBtn value, so each copy of the shared prefab shows its
            // own button image.
            m_TObjBtn[loop].setTexId(loop);
            m_TObjBtn[loop].setPriority(cTitlePriority - 2.0f);
            m_TObjBtn[loop].setPosition(pos[loop]);
            m_TObjBtn[loop].setSize(size[loop]);
            m_TObjBtn[loop].setUpdateEnable(true);
            m_TObjBtn[loop].setButtonAnime(true);
        }


        m_TObjToggleBgmBtn = Instantiate(m_TexToggleBgmBtn);
        m_TObjToggleBgmBtn.setPriority(cTitlePriority - 2.0f);
        m_TObjToggleBgmBtn.setPosition(new Vector2(-235.0f, -370.0f));
        m_TObjToggleBgmBtn.setUpdateEnable(true);
        m_TObjToggleBgmBtn.setButtonAnime(true);



        m_TObjTitle    = Instantiate(m_TexTitle);
        m_TObjTitle.setPriority(cTitlePriority - 2.0f);
        m_TObjTitle.setPosition(new Vector2(0.0f, +500.0f));

        m_PObjCoin     = Instantiate(m_ObjCoinPlate);
        m_PObjCoin.setPriority(cTitlePriority - 2.0f);
        m_PObjCoin.setPosition(new Vector2(-100.0f, +428.0f));
        m_PObjCoin.setNumber(m_CoinCount);


        m_BtnDown      = -1;

        // Input is ignored until the owner calls setEnable(true).
        m_Enable = false;

        m_EnableBgm = true;
    }
    public void term() {

        for (int loop = 0;loop < cBtnNum;loop ++) {
            m_TObjBtn[loop].term();
        }

        m_TObjToggleBgmBtn.term();

        m_TObjTitle.term();

        m_PObjCoin.term();

        Destroy(gameObject);
    }
    // Use this for initialization
    void Start () {
        for (int loop = 0;loop < cBtnNum;loop ++) {
            m_TObjBtn[loop].setVisible(true);
        }

        m_TObjToggleBgmBtn.setVisible(true);
        // The toggle shows texture 1 while sound is off and texture 0 otherwise, the same mapping
        // Update uses when switching.
        if(!Status.isSound()) {
            m_TObjToggleBgmBtn.setTexId(1);
        }


        m_TObjTitle.setVisible(true);



        // The wall spot is registered and its ad loaded here, so the show call behind the eOsusume
        // button has an ad ready.
        IMobileSdkAdsUnityPlugin.registerFullScreen(Status.cPartnerID, Status.cMediaID, Status.cSpotID[(int)Status.eSpotID.wall]);

        // 全面広告SPOTの広告情報を読み込む
        IMobileSdkAdsUnityPlugin.start(Status.cSpotID[(int)Status.eSpotID.wall]);
    }

    // Update is called once per frame
    void Update () {

        if (!m_Enable) {
            return;
        }

        // Escape acts like the title button: it requests eTitle with the cancel sound.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            m_Next = eNext.eTitle;
            m_SoundManager.play(Sound.eNo.eCancel);

            return;
        }

        int btnSel = -1;

        // The first menu button that reports isDown becomes the held one. The toggle is checked
        // after that loop, so if it is also down it takes the press.
        if (m_BtnDown == -1) {
            for (int loop = 0;loop < cBtnNum;loop ++) {
                if (m_TObjBtn[loop].isDown()) {
                    m_BtnDown = loop;
                    break;
                }
            }
            if(m_TObjToggleBgmBtn.isDown()) {
                m_BtnDown = (int)eBtn.eToggleBgm;
            }
        }
        else if(m_BtnDown == (int)eBtn.eToggleBgm) {
            // Sliding off the held control (isHit false) cancels the press, and releasing while
            // still over it selects it.
            if (!m_TObjToggleBgmBtn.isHit()) {
                m_BtnDown = -1;
            }
            else if (m_TObjToggleBgmBtn.isUp()) {

                btnSel    = m_BtnDown;
                m_BtnDown   = -1;
            }
        }
        else {
            if (!m_TObjBtn[m_BtnDown].isHit()) {
                m_BtnDown = -1;
            }
            else if (m_TObjBtn[m_BtnDown].isUp()) {

                btnSel    = m_BtnDown;
                m_BtnDown   = -1;
            }
        }


        if (btnSel != -1) {
            // A button fires at most once per release, since m_BtnDown is reset to -1 when
            // btnSel is set.
            switch ((eBtn)btnSel) {
            case eBtn.eSelect:
                m_Next = eNext.eSelect;
                m_SoundManager.play(Sound.eNo.eDecision);

                break;

            case eBtn.eColle:
                m_Next = eNext.eColle;
                m_SoundManager.play(Sound.eNo.eDecision);

                break;

            case eBtn.eShop:
                m_Next = eNext.eShop;
                m_SoundManager.play(Sound.eNo.eDecision);

                break;

            case eBtn.eTitle:
                m_Next = eNext.eTitle;
                m_SoundManager.play(Sound.eNo.eCancel);

                break;

            case eBtn.eHelp:
                m_Next = eNext.eHelp;
                m_SoundManager.play(Sound.eNo.eDecision);

                break;

            case eBtn.eRanking:
                m_Next = eNext.eRanking;
                m_SoundManager.play(Sound.eNo.eDecision);

                break;

            case eBtn.eOsusume:
                IMobileSdkAdsUnityPlugin.show(Status.cSpotID[(int)Status.eSpotID.wall]);
                m_wall = true;


                m_SoundManager.play(Sound.eNo.eDecision);

                break;
            case eBtn.link:
                Application.OpenURL(GameString.cPandaApp);

                break;
            case eBtn.eToggleBgm:

                // isSound is read before switchSound flips it, so the branch sets the new state.
                // If sound was on, the toggle shows texture 1 and the sound manager is disabled;
                // m_EnableBgm follows the manager flag.
                if(Status.isSound()) {
                    m_TObjToggleBgmBtn.setTexId(1);
                    m_SoundManager.m_Enable = false;
                    m_EnableBgm = false;
                }
                else {
                    m_TObjToggleBgmBtn.setTexId(0);
                    m_SoundManager.m_Enable = true;
                    m_EnableBgm = true;
                }

                Status.switchSound();

                break;

            default:
                break;
            }
        }
    }

    public void setEnable(bool flag) {
        m_Enable = flag;
    }

    /// <summary>
    /// Returns the pending destination without clearing it.
    /// </summary>
    public eNext doNext() {
        return m_Next;
    }

    public void setSoundManager(Sound mng) {
        m_SoundManager = mng;

        // m_EnableBgm takes the manager's flag, replacing the true set in Awake.
        m_EnableBgm = m_SoundManager.m_Enable;
    }

    /// <summary>
    /// Clears m_wall only when the closed spot is the wall spot shown by the eOsusume button; any
    /// other spot id leaves it set.
    /// </summary>
    private void imobileSdkAdsSpotDidClose(string spotId){
        if (spotId == Status.cSpotID[(int)Status.eSpotID.wall]) {
            m_wall = false;
        }

    }
}
