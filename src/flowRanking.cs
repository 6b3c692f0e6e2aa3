/*
 * Runs a two-page ranking screen. Page 0 lists three high-score rows and a total, and page 1 lists
 * three rows of best stage and touch counts. Awake creates every sprite and number object once.
 * setPage, first called from Start, picks which ones are visible and fills their numbers from
 * Status for the current m_Page. After setEnable(true), Update handles Escape and the back button
 * by setting m_End, which an owner polls with isEnd. It also pulses the arrow alpha and passes
 * page switching to arrowFrame, which accepts an arrow tap or a horizontal flick.
 */
using UnityEngine;

public class flowRanking : MonoBehaviour {
    //==============================================================
    // ＣＯＮＳＴ
    //==============================================================
    private const float  cWinPri   = 750.0f; 
    /// <summary>
    /// cDecoNum and cArrowNum are both 2. term destroys the decorations inside the arrow loop, so
    /// the two counts must stay equal.
    /// </summary>
    private const int    cDecoNum  = 2;
    /// <summary>
    /// Three rows per page; it also sizes the window array, which holds two page-0 windows and one
    /// page-1 window.
    /// </summary>
    private const int    cRankNum  = 3;
    private const int    cArrowNum = 2;
    /// <summary>
    /// Frames in each half of the arrow fade: alpha falls from 1 to 0 over 40 frames, then rises
    /// back over the next 40.
    /// </summary>
    private const float  cArrowCount = 40.0f;
    /// <summary>
    /// Offset and scale passed with every number set in setPage.
    /// </summary>
    private const float  cNumberOfs   = 15.0f;
    private const float  cNumberScale = 0.825f;

    //==============================================================
    // ＭＥＭＢＥＲ
    //==============================================================
    public Tex        m_TexBack;
    private Tex       m_TObjBackBtn;
    /// <summary>
    /// True while the back button is held after being pressed.
    /// </summary>
    private bool      m_BackBtn;

    public WindowConv  m_TexWindow;
    private WindowConv[] m_TObjWindow = new WindowConv[cRankNum];

    public Tex        m_TexArrow;
    private Tex[]     m_TObjArrow = new Tex[cArrowNum];

    public Tex        m_TexTitle;
    private Tex       m_TObjTitle;

    public Tex        m_TexDeco;
    private Tex[]     m_TObjDeco = new Tex[cDecoNum];

    public Tex        m_TexRank;
    public Tex        m_TexIcon;
    private Tex[]     m_TObjRank   = new Tex[cRankNum];
    private Tex[]     m_TObjClover = new Tex[cRankNum];
    private Tex[]     m_TObjStage  = new Tex[cRankNum];
    private Tex[]     m_TObjTouch  = new Tex[cRankNum];
    private Tex       m_TObjTotalClover;

    public Tex        m_TexTextCST;
    private Tex[]     m_TObjTextClover = new Tex[cRankNum];
    private Tex[]     m_TObjTextStage  = new Tex[cRankNum];
    private Tex[]     m_TObjTextTouch  = new Tex[cRankNum];

    public Tex        m_TexText;
    private Tex       m_TObjText;

    /// <summary>
    /// Finger id of the touch followed for flicks, or -1 when no finger is followed.
    /// </summary>
    private int       m_MoveID = -1;

    public SkinNumber m_ObjSkinNumber;
    private SkinNumber[] m_SObjClover = new SkinNumber[cRankNum];
    private SkinNumber[] m_SObjStage  = new SkinNumber[cRankNum];
    private SkinNumber[] m_SObjTouch  = new SkinNumber[cRankNum];
    private SkinNumber   m_SObjTotal;

    /// <summary>
    /// Seconds left to wait. Update lowers it by frame time and clamps it at zero.
    /// </summary>
    private float     m_PushWait;

    /// <summary>
    /// Current page, always 0 or 1.
    /// </summary>
    private int       m_Page;
    /// <summary>
    /// Index of the held arrow button, or -1 when none is held.
    /// </summary>
    private int       m_Arrow;
    private int       m_ArrowCount;

    private bool      m_End;
    private bool      m_Enable;

    private Sound     m_SoundManager;

    private Vector2   m_TouchPos;

    /// <summary>
    /// Set to +1 after a leftward flick and -1 after a rightward one. It is read and reset to 0
    /// when the followed finger lifts.
    /// </summary>
    private int       m_PageCount;



    //==============================================================
    // ＰＵＢＬＩＣ
    //==============================================================
    void Awake() {

        m_TObjBackBtn = Instantiate(m_TexBack);
        m_TObjBackBtn.setPriority(cWinPri);
        Vector2 pos;
        pos.x = 0.0f;
        pos.y  = -417.5f;
        m_TObjBackBtn.setPosition(pos);
        m_TObjBackBtn.setUpdateEnable(true);
        m_TObjBackBtn.setButtonAnime(true);



        // 矢印
        float yp   = -25.0f; 
        // The two arrows sit at x -287.5 and +287.5 at height -25. Each uses the texture id equal
        // to its index.
        float[]  xp = new float[]{ -287.5f, +287.5f };
        m_ArrowCount = 0;
        for(int loop = 0;loop < cArrowNum;loop ++) {
           m_TObjArrow[loop] = Instantiate(m_TexArrow);
           m_TObjArrow[loop].setPriority(cWinPri - 2.0f);
           m_TObjArrow[loop].setTexId(loop);
           pos.y = yp;
           pos.x = xp[loop];
           m_TObjArrow[loop].setPosition(pos);
           m_TObjArrow[loop].setUpdateEnable(true);
           m_TObjArrow[loop].setSize(new Vector2(60.0f, 240.0f));
           m_TObjArrow[loop].setButtonAnime(true);
        }

        // Title
        pos.x = 0.0f;
        // This y of 490 is left in pos, so the decorations placed below also sit at y 490.
        pos.y = 490.0f;
        m_TObjTitle    = Instantiate(m_TexTitle);
        m_TObjTitle.setPriority(cWinPri);
        m_TObjTitle.setPosition(pos);


        // Deco
        for(int loop = 0;loop < cDecoNum;loop ++) {
            // The first decoration sits at x -230 and the second at x 230.
            pos.x = -230.0f + loop * 460;
            m_TObjDeco[loop] = Instantiate(m_TexDeco);
            m_TObjDeco[loop].setPriority(cWinPri - 1.0f);
            m_TObjDeco[loop].setPosition(pos);
            m_TObjDeco[loop].setTexId(loop);
        }

        // Window
        Vector2[] windowPos = new Vector2[] { 
            new Vector2(0.0f, 405.0f),
            new Vector2(0.0f, -185.0f),
            new Vector2(0.0f, 395.0f)
        };
        for(int loop = 0;loop < cRankNum;loop ++) {
            m_TObjWindow[loop] = Instantiate(m_TexWindow);
        }
        // Windows 0 and 1 belong to page 0 and window 2 to page 1 (see setPage), and each gets its
        // own init value.
        m_TObjWindow[0].init(10);
        m_TObjWindow[1].init(3);
        m_TObjWindow[2].init(13);
        for(int loop = 0;loop < cRankNum;loop ++) {
            m_TObjWindow[loop].setPriority(cWinPri);
            m_TObjWindow[loop].setPosition(windowPos[loop]);
        }


        // WindowText
        pos.x = -220.0f;
        // The rank badges here take whatever pos holds at the start of each pass. setPage, run
        // from Start, sets all three badge positions again, so the layout below applies only to
        // the other objects.
        for(int loop = 0;loop < cRankNum;loop ++) {
            m_TObjRank[loop] = Instantiate(m_TexRank);
            m_TObjRank[loop].setPriority(cWinPri - 1.0f);
            m_TObjRank[loop].setTexId(loop);
            m_TObjRank[loop].setPosition(pos);

            // Page-0 rows are 172 units apart: passes 0, 1 and 2 put the icon, number and label at
            // y 320, 148 and -24.
            pos.y = +320.0f - loop * 172.0f;
            pos.x = -117.0f;
            m_TObjClover[loop] = Instantiate(m_TexIcon);
            m_TObjClover[loop].setPriority(cWinPri - 1.0f);
            m_TObjClover[loop].setPosition(pos);

            pos.x = -50.0f;
            m_SObjClover[loop] = Instantiate(m_ObjSkinNumber);
            // Digit counts are 7 for scores, 3 for stages, 4 for touches and 9 for the total.
            m_SObjClover[loop].setDigit(7);
            m_SObjClover[loop].setDigitRight(true);
            m_SObjClover[loop].setPriority(cWinPri - 1.0f);
            m_SObjClover[loop].setPosition(pos);


            pos.x = +240.0f;
            m_TObjTextClover[loop] = Instantiate(m_TexTextCST);
            m_TObjTextClover[loop].setPriority(cWinPri - 1.0f);
            m_TObjTextClover[loop].setPosition(pos);

            // Page-1 rows are 231 units apart. Stage items sit at y 320, 89 and -142, and each
            // touch item sits 75 lower, at 245, 14 and -217.
            pos.y = +320.0f - loop * 231.0f;
            pos.x = -80.0f;
            m_TObjStage[loop] = Instantiate(m_TexIcon);
            m_TObjStage[loop].setPriority(cWinPri - 1.0f);
            m_TObjStage[loop].setTexId(1);
            m_TObjStage[loop].setPosition(pos);
            // Each -75/+75 pair puts the touch item under the stage item, then restores pos.y for
            // the next object.
            pos.y -= 75.0f;
            m_TObjTouch[loop] = Instantiate(m_TexIcon);
            m_TObjTouch[loop].setPriority(cWinPri - 1.0f);
            m_TObjTouch[loop].setTexId(2);
            m_TObjTouch[loop].setPosition(pos);
            pos.y += 75.0f;

            pos.x = -10.0f;
            m_SObjStage[loop] = Instantiate(m_ObjSkinNumber);
            m_SObjStage[loop].setDigit(3);
            m_SObjStage[loop].setDigitRight(true);
            m_SObjStage[loop].setPriority(cWinPri - 1.0f);
            m_SObjStage[loop].setPosition(pos);
            pos.y -= 75.0f;
            m_SObjTouch[loop] = Instantiate(m_ObjSkinNumber);
            m_SObjTouch[loop].setDigit(4);
            m_SObjTouch[loop].setDigitRight(true);
            m_SObjTouch[loop].setPriority(cWinPri - 1.0f);
            m_SObjTouch[loop].setPosition(pos);
            pos.y += 75.0f;

            pos.x = 185.0f;
            m_TObjTextStage[loop] = Instantiate(m_TexTextCST);
            m_TObjTextStage[loop].setPriority(cWinPri - 1.0f);
            m_TObjTextStage[loop].setTexId(1);
            m_TObjTextStage[loop].setPosition(pos);
            // The touch label sits 18 right of and 75 below the stage label. pos.x and pos.y are
            // both reassigned at the start of the next pass.
            pos.x += 18.0f; pos.y -= 75.0f;
            m_TObjTextTouch[loop] = Instantiate(m_TexTextCST);
            m_TObjTextTouch[loop].setPriority(cWinPri - 1.0f);
            m_TObjTextTouch[loop].setTexId(2);
            m_TObjTextTouch[loop].setPosition(pos);


        }

        // Touchテキスト
        pos.x = -50.0f;
        // The touch text, total icon and total number below belong to page 0 and sit under its
        // rows.
        pos.y = -210.0f;
        m_TObjText = Instantiate(m_TexText);
        m_TObjText.setPriority(cWinPri - 1.0f);
        m_TObjText.setPosition(pos);


        pos.x = -175.0f;
        pos.y = -280.0f;
        m_TObjTotalClover = Instantiate(m_TexIcon);
        m_TObjTotalClover.setPriority(cWinPri - 1.0f);
        m_TObjTotalClover.setPosition(pos);

        // The total number sits one unit lower than its icon.
        pos.x = -100.0f; pos.y -= 1.0f;
        m_SObjTotal = Instantiate(m_ObjSkinNumber);
        m_SObjTotal.setDigit(9);
        m_SObjTotal.setDigitRight(true);
        m_SObjTotal.setPriority(cWinPri - 1.0f);
        m_SObjTotal.setPosition(pos);




        m_PushWait = 0.0f;

        m_End   = false;
        m_Enable = false;

        m_Page = 0;
        m_Arrow = -1;
        m_ArrowCount = 0;
    }

    public void term() {
        m_TObjBackBtn.term();

        // 矢印
        for(int loop = 0;loop < cArrowNum;loop ++) {
           // The decorations are destroyed here, relying on cDecoNum equalling cArrowNum.
           m_TObjArrow[loop].term();
           m_TObjDeco[loop].term();
        }

        // Title
        m_TObjTitle.term();

        for(int loop = 0;loop < cRankNum;loop ++) {
            m_TObjRank[loop].term();
            m_TObjWindow[loop].term();

            m_TObjClover[loop].term();
            m_TObjTextClover[loop].term();

            m_TObjStage[loop].term();
            m_TObjTouch[loop].term();
            m_TObjTextStage[loop].term();
            m_TObjTextTouch[loop].term();

            m_SObjClover[loop].term();
            m_SObjStage[loop].term();
            m_SObjTouch[loop].term();
        }

        m_TObjText.term();
        m_TObjTotalClover.term();

        m_SObjTotal.term();


        // The child objects are released before this object is destroyed.
        Destroy(gameObject);
    }
    // Use this for initialization
    void Start () {

        // 矢印
        for(int loop = 0;loop < cArrowNum;loop ++) {
           m_TObjArrow[loop].setVisible(true);
           m_TObjDeco[loop].setVisible(true);
        }

        // Title
        m_TObjTitle.setVisible(true);

        m_TObjBackBtn.setVisible(true);

        for(int loop = 0;loop < cRankNum;loop ++) {
            m_TObjRank[loop].setVisible(true);

        }

        // setPage places the rank badges and sets the page-specific visibility and numbers. The
        // calls above cover only the objects shared by both pages.
        setPage();


    }

    // Update is called once per frame
    void Update () {

        // The wait counts down even while input is disabled, because this runs before the m_Enable
        // check.
        if (m_PushWait != 0) {
            m_PushWait -= Time.deltaTime;
            if (m_PushWait < 0.0f) {
                m_PushWait = 0.0f;
            }
        }

        if (!m_Enable) {
            return;
        }

        // Escape ends the screen like the back button and also drops any held back-button press.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            m_BackBtn = false;
            m_End = true;
            m_SoundManager.play(Sound.eNo.eCancel);

            return;
        }

        // Back button: a press starts holding, sliding off cancels, and releasing while over it
        // ends the screen.
        if (!m_BackBtn) {
            if (m_TObjBackBtn.isDown()) {
                m_BackBtn = true;
            }
        }
        else {
            if (!m_TObjBackBtn.isHit()) {
                m_BackBtn = false;
            }
            else if (m_TObjBackBtn.isUp()) {
                m_BackBtn = false;
                m_End = true;
                m_SoundManager.play(Sound.eNo.eCancel);

                return;
            }
        }


        // The fade is counted in frames, so its speed follows the frame rate. The counter runs
        // from 0 to 80 and wraps to 0 when it reaches 81.
        m_ArrowCount ++;
        if (m_ArrowCount > cArrowCount * 2) {
            m_ArrowCount = 0;
        }

        float alpha;
        // Example: a count of 20 gives 1 - 20/40 = 0.5, and 60 gives (60-40)/40 = 0.5. A count of
        // 80 gives 1, the same as after the wrap to 0, so the fade has no jump.
        if (m_ArrowCount < cArrowCount) {
            alpha = 1.0f - (m_ArrowCount/cArrowCount);
        }
        else {
            alpha = ((m_ArrowCount - cArrowCount)/cArrowCount);
        }

        for(int loop = 0;loop < cArrowNum;loop ++) {
           m_TObjArrow[loop].setAlpha(alpha);
        }


        // Reached only when neither Escape nor the back button ended the screen this frame.
        arrowFrame();
    }

    public bool isEnd() { 
        return m_End;
    }

    public void setEnable(bool flag) {
        m_Enable = flag;
    }

    /// <summary>
    /// Follows one finger for flick paging and, separately, tracks the arrow buttons. Both paths
    /// change m_Page and then call setPage.
    /// </summary>
    private void arrowFrame() {
        Touch touch;

        if (m_MoveID == -1) {
            // There is no break, so if several touches begin in one frame, the last one in the
            // list becomes the followed finger.
            for (int loop = 0; loop < Input.touchCount; loop++) {
                touch = Input.GetTouch(loop);

                if (touch.phase == TouchPhase.Began) {
                    m_MoveID = touch.fingerId;
                    m_TouchPos = touch.position;
                }
            }
        }
        else {
            bool miss = true;
            for (int loop = 0; loop < Input.touchCount; loop++) {
                touch = Input.GetTouch(loop);


                // Only the followed finger counts. If it is absent from this frame's touches, miss
                // stays true and tracking resets below.
                if (touch.fingerId == m_MoveID) {
                    miss = false;

                    // On lift, a nonzero m_PageCount flips between the two pages, and either
                    // direction flips because there are only two. The sound and setPage run on
                    // every lift, including a plain tap with m_PageCount 0.
                    if (touch.phase == TouchPhase.Ended) {
                        if (m_PageCount == 1) {
                            if (m_Page == 0) {
                                m_Page = 1;
                            }
                            else {
                                m_Page = 0;
                            }
                        }
                        else if (m_PageCount == -1) {
                            if (m_Page == 0) {
                                m_Page = 1;
                            }
                            else {
                                m_Page = 0;
                            }
                        }

                        m_SoundManager.play(Sound.eNo.eDecision, true);

                        setPage();


                        m_MoveID    = -1;
                        m_PageCount = 0;
                    }
                    else {
                        // The movement is measured from the previous frame's position, so a flick
                        // must move at least Screen.width/Status.cFlick in one frame. A slower
                        // drag never sets m_PageCount.
                        Vector2 diffPos = touch.position - m_TouchPos;

                        m_TouchPos = touch.position;


                        // A smaller move does not reset m_PageCount, so the last qualifying flick
                        // before the lift decides.
                        if (diffPos.x <= -(Screen.width/Status.cFlick)) {
                            m_PageCount = 1;
                        }
                        else if (diffPos.x >= Screen.width/Status.cFlick) {       
                            m_PageCount = -1;
                        }
                        
                    }

                    break;
                }
            }

            if (miss) {
                m_MoveID = -1;
            }
        }



        // Arrows use the same press, hold and release pattern as the back button.
        if (m_Arrow == -1) {
            for (int loop = 0; loop < cArrowNum; loop++) {
                if (m_TObjArrow[loop].isDown()) {
                    m_Arrow = loop;
                    break;
                }
            }
        }
        else {
            if (!m_TObjArrow[m_Arrow].isHit()) {
                m_Arrow = -1;
            }
            else if (m_TObjArrow[m_Arrow].isUp()) {
                // Both arrows flip m_Page between 0 and 1, so either arrow shows the other page.
                if (m_Arrow == 0) {
                    if (m_Page == 0) {
                        m_Page = 1;
                        m_SoundManager.play(Sound.eNo.eDecision, true);
                    }
                    else {
                        m_Page = 0;
                        m_SoundManager.play(Sound.eNo.eDecision, true);
                    }
                }
                else {
                    if (m_Page == 0) {
                        m_Page = 1;
                        m_SoundManager.play(Sound.eNo.eDecision, true);
                    }
                    else {
                        m_Page = 0;
                        m_SoundManager.play(Sound.eNo.eDecision, true);
                    }
                }
                setPage();

                m_Arrow = -1;
            }
        }
    }

    /// <summary>
    /// Sets up every page-dependent object for m_Page: badge positions, title and decoration
    /// textures, window and row visibility, and number contents.
    /// </summary>
    public void setPage() {
        bool flag;
        bool txtflag;
        int decoId;
        Vector2 pos;
        pos.x = -220.0f;

        // Page-0 badges sit at y 330, 158 and -14, ten units above their row items.
        if (m_Page == 0) {
            flag = true;
            txtflag = false;
            decoId = 0;

            for (int loop = 0; loop < cRankNum; loop++) {
                pos.y = +330.0f - loop * 172.0f;
                m_TObjRank[loop].setPosition(pos);
            }
        }
        else {
            flag = false;
            txtflag = true;
            decoId = 2;

            // Page-1 badges sit at y 290, 59 and -172.
            for(int loop = 0;loop < cRankNum;loop ++) {
                pos.y = +290.0f - loop  * 231.0f;
                m_TObjRank[loop].setPosition(pos);
            }
        }

        // The title texture id equals the page number.
        m_TObjTitle.setTexId(m_Page);

        for(int loop = 0;loop < cDecoNum;loop ++) {
            // The decorations use texture ids 0 and 1 on page 0 and ids 2 and 3 on page 1.
            m_TObjDeco[loop].setTexId(decoId + loop);
        }


        m_TObjWindow[0].setVisible(flag);
        m_TObjWindow[1].setVisible(flag);
        m_TObjWindow[2].setVisible(txtflag);

        for (int loop = 0;loop < cRankNum;loop ++) {
            m_TObjClover[loop].setVisible(flag);
            m_TObjTextClover[loop].setVisible(flag);
            m_TObjText.setVisible(flag);
            m_TObjTotalClover.setVisible(flag);

            m_TObjStage[loop].setVisible(txtflag);
            m_TObjTouch[loop].setVisible(txtflag);
            m_TObjTextStage[loop].setVisible(txtflag);
            m_TObjTextTouch[loop].setVisible(txtflag);
    
            // The numbers for the hidden page are reset with resetNumber(false) rather than given
            // values.
            if (flag) {
                // Status.getHiScore is asked for each row index, from 0 (the top row) to 2.
                m_SObjClover[loop].setNumber(Status.getHiScore(loop), true, cNumberOfs);
                m_SObjClover[loop].setScale  (cNumberScale);
                m_SObjStage[loop].resetNumber(false);
                m_SObjTouch[loop].resetNumber(false);
            }
            else {
                m_SObjStage[loop].setNumber(Status.getHiStage(loop), true, cNumberOfs);
                m_SObjTouch[loop].setNumber(Status.getHiTouch(loop), true, cNumberOfs);
                m_SObjStage[loop].setScale(cNumberScale);
                m_SObjTouch[loop].setScale(cNumberScale);
                m_SObjClover[loop].resetNumber(false);
            }
        }
        // The total is filled only on page 0 and reset on page 1.
        if (flag) {
            m_SObjTotal.setNumber(Status.getTotalScore(), true, cNumberOfs);
            m_SObjTotal.setScale(cNumberScale);
        }
        else {
            m_SObjTotal.resetNumber(false);
        }
    }

    /// <summary>
    /// Must be set before setEnable(true), since Update and arrowFrame play sounds through it.
    /// </summary>
    public void setSoundManager(Sound mng) {
        m_SoundManager = mng;
    }
}
