/*
 * Runs the title screen: it builds every sprite and the ID input canvas in Awake, shows the main
 * buttons in Start, and in Update handles one layer of input per frame. Presses work the same way
 * everywhere: a press records the button, a release over that button acts, and moving off it
 * cancels. The main buttons can open three overlays: a quit confirmation, an ID transfer window,
 * and a result dialog that sits on top of the transfer window. Boolean flags record which overlay
 * is open. The owning flow calls setSoundManager and setEnable, then polls doNext and IsTrans, and
 * finally calls term to tear everything down.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Both reference-resolution constants are 640 by 1136, and Awake scales the input fields against
/// them. Sprite positions are given in that same layout space.
/// </summary>
public class flowTitle : MonoBehaviour {

    /*
     * 定数
     */ 
    private const int cBtnNum = 4;

    /*
   * 列挙型
   */
    private enum eBtn
    {
        /// <summary>
        /// The order must match the texture ids of m_TexBtn and the button tables in Awake, since
        /// index i is used for both. eNum (4) equals cBtnNum. eToggleBgm is 5 rather than 4, so the
        /// sound toggle that Update stores in m_BtnDown stays outside the 0..3 range of the main
        /// buttons.
        /// </summary>
        eStart = 0,
        eQuit,
        eOsusume,
        etransfer,
        eNum,
        eToggleBgm
    };

    /// <summary>
    /// doNext returns this value. m_Next is never set in Awake, so it starts at its default of eNon
    /// and changes only when a start or quit choice is confirmed.
    /// </summary>
    public enum eNext
    {

        eNon = 0,
        eStart,       // スタート
        eQuit,        // やめる
        eNum          // ボタン数

    }

    /*
     * 引継ぎ時のダイアログウィンドウ
     */ 
    enum eDlgType
    {
        /// <summary>
        /// openDialogWindow uses this value to decide which buttons appear. The message texture id
        /// it sets is 1 for confirm and 0 for fail, while trans uses its own enum value, 2.
        /// </summary>
        confirm = 0,
        fail,
        trans,
    }
    
    /// <summary>
    /// Indexes m_TObjId and cIdPos. The sprite at index i is also given texture id i, and num (3)
    /// sizes both arrays.
    /// </summary>
    enum eIdText
    {
        explain=0,
        now,
        input,
        num,
    }
    
    /// <summary>
    /// now is the title shown while typing in the transfer window, and input is the title shown
    /// while a dialog is up. The two entries of cIdTitlePos hold their positions.
    /// </summary>
    enum eIdTitle
    {
        now = 0,
        input,
        num
    }

    /// <summary>
    /// The quit caption is placed 10 below this Y, and the dialog message sits at this Y.
    /// </summary>
    private const float cTitlePosY = 60.0f;
    /// <summary>
    /// Every sprite's priority is an offset from this value. Main screen items use 96, the fade
    /// uses 78, the quit window 77, the quit caption, yes/no buttons and both windows 76, and
    /// transfer items 73.
    /// </summary>
    private const float cTitlePriority = 98.0f;
    private const float cScreenWidth = 640.0f;
    private const float cScreenHeight = 1136.0f;

    /// <summary>
    /// Entry 0 is the "now" title at (0,350) and entry 1 is the "input" title at (0,150), chosen by
    /// eIdTitle.
    /// </summary>
    private static readonly Vector2[] cIdTitlePos = new Vector2[(int)eIdTitle.num]
    {
        new Vector2(0,350),
        new Vector2(0,150)

    };

    /// <summary>
    /// Unlike cBoxPos, these three positions are given to the sprites without scaling.
    /// </summary>
    private static readonly Vector2[] cIdPos = new Vector2[(int)eIdText.num]
    {
        new Vector2(0,265),
        new Vector2(-240,166),
        new Vector2(-240,-52)
    };

    /// <summary>
    /// Entry 0 places the ID display field and entry 1 the transfer input field. Awake multiplies
    /// both by the uniform screen factor before applying them as local positions.
    /// </summary>
    private static readonly Vector3[] cBoxPos = new Vector3[2]
    {
        new Vector3(0,70,0),
        new Vector3(0,-150,0)
    };

    /// <summary>
    /// Entries 0 and 1 put two dialog buttons side by side for the confirm dialog. Entry 2 centres
    /// a single button for the fail and trans dialogs.
    /// </summary>
    private static readonly Vector2[] cDialogBtnPos = new Vector2[3]
    {
        new Vector2(-100,  -50),
        new Vector2(100,  -50),
        new Vector2(0,  -50)
    };

    /*
     * 変数
     */ 
    private Sound m_SoundManager;
    /// <summary>
    /// While false, Update returns at once and no input is read. Awake sets it false, and only
    /// setEnable changes it.
    /// </summary>
    private bool m_Enable;

    // ボタン
    public Tex        m_TexBtn;
    /// <summary>
    /// One sprite per main button. Index i matches the eBtn value and the texture id.
    /// </summary>
    private Tex[]        m_TObjBtn = new Tex[cBtnNum];

    //音ON/OFFボタン
    public Tex        m_TexToggleBgmBtn;
    /// <summary>
    /// Texture id 0 shows sound on and 1 shows sound off. Start and the toggle case in Update keep
    /// it in step with Status.isSound.
    /// </summary>
    private Tex        m_TObjToggleBgmBtn;
    /// <summary>
    /// Written by Awake, setSoundManager and the toggle handler, mirroring the sound manager's
    /// m_Enable flag.
    /// </summary>
    private bool m_EnableBgm;

    // タイトルロゴ
    public Tex m_TexTitle;
    private Tex m_TObjTitle;

    // 著作権表示
    public Tex m_TexCopyright;
    private Tex m_TObjCopyright;

    /*
     * ボタンが押された際に問い合わせ用のウィンドウを出す
     */ 
    private int m_BtnDown; // ボタン押下チェック値
    // 次のフローへ
    private flowTitle.eNext m_Next;

    // 暗幕
    public Tex m_TexQuitWin;
    private Tex m_TObjQuitWin;

    // ゲーム終了のテロップ
    public Tex m_TexQuit;
    private Tex m_TObjQuit;

    // 暗幕
    public Tex m_TexFade;
    private Tex m_TObjFade;

    // はい・いいえのボタン
    public Tex m_TexYesNo;
    private Tex[] m_TObjYesNo = new Tex[2];

    /// <summary>
    /// When true, Update handles only the quit yes/no buttons. openQuitWindow and closeQuitWindow
    /// set and clear it.
    /// </summary>
    private bool m_QuitWin;           // ゲーム終了ウィンドウ
    /// <summary>
    /// -1 means no quit button is held. Otherwise it is 0 for yes or 1 for no, taken from the
    /// m_TObjYesNo index.
    /// </summary>
    private int m_QuitBtn;            // ボタン選択値

    /*
     * 引き継ぎ関連
     */
    public WindowConv m_TexWindow;
    /// <summary>
    /// Yes/no buttons of the transfer window. Index 0 validates the typed text and index 1 closes
    /// the window.
    /// </summary>
    private Tex[] m_TObjTrans = new Tex[2];
    /// <summary>
    /// Framed background of the transfer window, initialised as the trans window type.
    /// </summary>
    private WindowConv m_TObjTransWindow;

    // 引継ぎ番号指示テキスト等
    public Tex m_TexId;
    /// <summary>
    /// Text sprites of the transfer window. SetTransWindow and the open/close methods show and hide
    /// them all together.
    /// </summary>
    private Tex[] m_TObjId = new Tex[(int)eIdText.num];

    // チェックマーク
    public Tex m_TexCheck;
    // "引き継ぎIDの番号"の文字
    public Tex m_TexIdTitle;
    // この番号を入力の枠
    public Tex m_TexIdBox;

    /// <summary>
    /// One sprite is reused for both titles. The open, close and dialog methods swap its texture id
    /// and position between eIdTitle.now and eIdTitle.input.
    /// </summary>
    private Tex m_TObjIdTitle;                 // "引き継ぎIDの番号"の文字

    /// <summary>
    /// Message sprite of the result dialog, created from m_TexCheck. openDialogWindow sets its
    /// texture id according to the dialog type.
    /// </summary>
    private Tex m_TObjDlgText;

    // ダイアログ
    private Tex[] m_TObjDialog   = new Tex[2];
    /// <summary>
    /// Background of the result dialog, initialised as the normal window type.
    /// </summary>
    private WindowConv m_TObjDialogWindow;
    /// <summary>
    /// Set for the confirm and fail dialogs. It is checked before m_TransWin in Update, so while it
    /// is set the dialog owns input even though m_TransWin stays true underneath.
    /// </summary>
    private bool m_DialogWin;           // ダイアログ起動中か
    /// <summary>
    /// Set only by the trans dialog. It has the highest input priority in Update, and Escape is
    /// ignored while it is set.
    /// </summary>
    private bool m_TransEndWin;         // 引き継ぎ成功表示中か
    /// <summary>
    /// -1 means no dialog button is held, otherwise it is the index into m_TObjDialog.
    /// </summary>
    private int m_DialogBtn;            // ボタン選択値

    // 引継ぎ
    private bool m_TransWin;            // 暗幕・文字欄起動中か
    private int m_TransBtn;             // ボタン選択値
    /// <summary>
    /// Set once the trans dialog's yes button is released after a confirmed transfer. The owner
    /// reads it through IsTrans.
    /// </summary>
    private bool m_bTrans;              // 引継ぎをして出るときにtrue

    public GameObject m_PreInputField;
    private InputField m_InputField;
    private InputField m_IdField;
    private GameObject m_InputObject;
    /// <summary>
    /// After Awake both percentage fields hold the same value, the smaller of the width and height
    /// ratios, so the input fields scale uniformly.
    /// </summary>
    private float m_PerWidth;     //　横のパーセンテージ
    private float m_PerHeight;    //  縦のパーセンテージ

    /*
     * 初期化 
     */
    void Awake()
    {
        // Runs before SetId further down, which reads the value back with Status.GetID and puts it
        // into the ID field.
        Status.CreateID();

        //ボタンの大きさと配置
        Vector2[] cBtnPivotPos = new Vector2[flowTitle.cBtnNum]
    {
        new Vector2(   0,  -140),
        new Vector2(   0,   -255),
        new Vector2( 210,  -15),
        new Vector2( 195,   -380)
    };
        Vector2[] cBtnSize = new Vector2[flowTitle.cBtnNum]
    {
        new Vector2( 318,   100 ),
        new Vector2( 318,   100 ),
        new Vector2( 200,   160 ),
        new Vector2( 220,   110 )
    };

        // Worked example on a 1080x1920 screen: 1080/640 = 1.6875 and 1920/1136 ≈ 1.690. The width
        // ratio is smaller, so both percentages become 1.6875.
        float w = Screen.width;
        float h = Screen.height;
        //パーセンテージ算出
        m_PerWidth = w / cScreenWidth;
        m_PerHeight = h / cScreenHeight;
        if (m_PerWidth > m_PerHeight)
        {
            m_PerWidth = m_PerHeight;
        }
        else
            m_PerHeight = m_PerWidth;

        // ボタンの配置
        for (int i = 0; i < cBtnNum; i++)
        {
            // Each main button is cloned from one prefab and told which texture to use by its
            // index. That is why the eBtn order must match the texture order.
            m_TObjBtn[i] = Object.Instantiate(m_TexBtn);
            m_TObjBtn[i].setTexId(i);
            m_TObjBtn[i].setSize(cBtnSize[i]);
            m_TObjBtn[i].setPriority(cTitlePriority-2);
            m_TObjBtn[i].setPosition(cBtnPivotPos[i]);
            m_TObjBtn[i].setUpdateEnable(true);
            m_TObjBtn[i].setButtonAnime(true);
        }

        // 音ON/OFFボタンの配置
        m_TObjToggleBgmBtn=Object.Instantiate(m_TexToggleBgmBtn);
        m_TObjToggleBgmBtn.setPriority(cTitlePriority - 2);
        // -(320-80) = -240 puts the toggle 80 units in from the left edge of the 640-wide layout,
        // level with the recommendation button at Y -15.
        m_TObjToggleBgmBtn.setPosition(-(320f-80f),-15);
        m_TObjToggleBgmBtn.setUpdateEnable(true);
        m_TObjToggleBgmBtn.setButtonAnime(true);

        // タイトルロゴ配置
        m_TObjTitle = Object.Instantiate(m_TexTitle);
        m_TObjTitle.setPriority(cTitlePriority - 2);
        m_TObjTitle.setPosition(0, 300);
        m_TObjTitle.setUpdateEnable(true);

        // 著作権車カクを画面左下に
        m_TObjCopyright = Object.Instantiate(m_TexCopyright);
        m_TObjCopyright.setPriority(cTitlePriority - 2);
        m_TObjCopyright.setPosition(-160, -395);
        m_TObjCopyright.setUpdateEnable(true);

        // やめるボタン押下された際の配置
        float fileWidth = 100f;
        Vector2[] cQuitYnPivotPos = new Vector2[2]
    {
        new Vector2(-fileWidth,   -35 ),
        new Vector2( fileWidth,   -35 )
    };

        // The half-transparent fade is shared by the quit and transfer overlays. Each open/close
        // pair shows or hides it.
        m_TObjFade = Object.Instantiate(m_TexFade);
        m_TObjFade.setPriority(cTitlePriority - 20);
        m_TObjFade.setAlpha(0.5f);

        m_TObjQuitWin = Object.Instantiate(m_TexQuitWin);
        m_TObjQuitWin.setPriority(cTitlePriority - 21);

        m_TObjQuit = Object.Instantiate(m_TexQuit);
        m_TObjQuit.setPriority(cTitlePriority - 22);
        m_TObjQuit.setPositionY(cTitlePosY - 10);

        // Texture id 0 is the yes button and 1 is the no button. Update relies on this when it
        // treats index 0 as the confirming choice.
        for (int i = 0; i < 2; i++)
        {
            m_TObjYesNo[i] = Object.Instantiate(m_TexYesNo);
            m_TObjYesNo[i].setPriority(cTitlePriority - 22);
            m_TObjYesNo[i].setTexId(i);
            m_TObjYesNo[i].setPosition(cQuitYnPivotPos[i]);
            m_TObjYesNo[i].setUpdateEnable(true);
            m_TObjYesNo[i].setButtonAnime(true);
            m_TObjYesNo[i].setSize(new Vector2(170, 90));
        }

        /*
         * 引き継ぎ関連初期化
         */
        Vector2[] cDlgTransPivotPos = new Vector2[2]
        {
         new Vector2(-fileWidth, -310),
         new Vector2( fileWidth,  -310)
        };

        // ydiff is zero, so adding it leaves the transfer button and text positions exactly as in
        // their tables.
        Vector2 ydiff=new Vector2();
        ydiff.y = 0;
        for (int i = 0; i < 2; i++)
        {
            m_TObjTrans[i] = Object.Instantiate(m_TexYesNo);
            m_TObjTrans[i].setPriority(cTitlePriority - 25);
            m_TObjTrans[i].setTexId(i);
            m_TObjTrans[i].setPosition(cDlgTransPivotPos[i]+ ydiff);
            m_TObjTrans[i].setUpdateEnable(true);
            m_TObjTrans[i].setButtonAnime(true);
            m_TObjTrans[i].setSize(new Vector2(170, 90));


            // The dialog buttons get no position here. openDialogWindow places them for each dialog
            // type.
            m_TObjDialog[i] = Object.Instantiate(m_TexYesNo);
            m_TObjDialog[i].setPriority(cTitlePriority - 25);
            m_TObjDialog[i].setTexId(i);
            m_TObjDialog[i].setUpdateEnable(true);
            m_TObjDialog[i].setButtonAnime(true);
            m_TObjDialog[i].setSize(new Vector2(170, 90));
        }

        // Both windows are cloned from one WindowConv prefab and differ only in the eTex type
        // passed to init.
        m_TObjTransWindow = Object.Instantiate(m_TexWindow);
        m_TObjTransWindow.init((int)WindowConv.eTex.trans);
        m_TObjTransWindow.setPosition(new Vector2(0, 380));
        m_TObjTransWindow.setPriority(cTitlePriority - 22);

        m_TObjDialogWindow = Object.Instantiate(m_TexWindow);
        m_TObjDialogWindow.init((int)WindowConv.eTex.normal);
        m_TObjDialogWindow.setPosition(new Vector2(0, 190));
        m_TObjDialogWindow.setPriority(cTitlePriority - 22);

        m_TObjIdTitle = Object.Instantiate(m_TexIdTitle);
        m_TObjIdTitle.setPriority(cTitlePriority - 25);

        m_TObjDlgText = Object.Instantiate(m_TexCheck);
        m_TObjDlgText.setPriority(cTitlePriority - 25);
        m_TObjDlgText.setPositionY(cTitlePosY);

        m_bTrans = false;

        for (int i = 0; i < (int)eIdText.num; i++)
        {
            m_TObjId[i] = Object.Instantiate(m_TexId);
            m_TObjId[i].setPriority(cTitlePriority - 25);
            m_TObjId[i].setPosition(cIdPos[i] + ydiff);
            m_TObjId[i].setTexId(i);
        }
        // The clone is not kept. It is looked up next by the "(Clone)" name Unity gives
        // instantiated objects, so only one object named Canvas(Clone) may exist when this runs.
        Object.Instantiate(m_PreInputField);
       
        m_InputObject = GameObject.Find ("Canvas(Clone)");
        // The input canvas stays hidden until openTransWindow activates it. Its children are still
        // reachable through the inactive transform.
        m_InputObject.SetActive(false);

        GameObject ID = m_InputObject.transform.FindChild ("ID").gameObject;
        m_IdField = ID.GetComponent<InputField> ();
        Vector3 pScale = Vector3.one;
        // With the 1.6875 factor the ID field scales to (1.6875, 1.6875, 1) and sits at (0,
        // 70*1.6875 = 118.125). The input field goes to (0, -253.125).
        pScale.x *= m_PerWidth;
        pScale.y *= m_PerHeight;
        ID.transform.localScale = pScale;
        Vector3 lPos = Vector3.zero;
        lPos.x = cBoxPos [0].x*m_PerWidth;
        lPos.y = cBoxPos [0].y*m_PerHeight;
        ID.transform.localPosition = lPos;
        SetId ();
    

        GameObject inputField = m_InputObject.transform.FindChild ("InputField").gameObject;
        m_InputField = inputField.GetComponent<InputField> ();
        inputField.transform.localScale = pScale;
        lPos.x = cBoxPos [1].x*m_PerWidth;
        lPos.y = cBoxPos [1].y*m_PerHeight;
        inputField.transform.localPosition = lPos;

        // Each button index starts at -1, meaning nothing is held, and every overlay flag starts
        // closed.
        m_QuitWin = false;
        m_QuitBtn = -1;
        m_TransWin = false;
        m_TransBtn = -1;

        m_DialogWin = false;
        m_TransEndWin = false;
        m_DialogBtn = -1;
        

        m_BtnDown = -1;
        m_Enable = false;
        m_EnableBgm = true;
    

    }

    /*
     * 
     */
    public void term()
    {
        // Ends every sprite and window created in Awake, then destroys the input canvas and this
        // object. The flow must stop calling this instance afterwards.
        for (int i = 0; i < cBtnNum; i++)
        {
            m_TObjBtn[i].term();
        }
        m_TObjToggleBgmBtn.term ();

        m_TObjTitle.term();
        m_TObjCopyright.term();

        m_TObjFade.term();
        m_TObjQuitWin.term();
        m_TObjQuit.term();

        for (int i = 0; i < 2; i++)
        {
            m_TObjYesNo[i].term();
            m_TObjTrans[i].term();
            m_TObjDialog[i].term();
        }

        for(int i=0;i<(int)eIdText.num;i++)
        {
            m_TObjId[i].term();
        }
        m_TObjTransWindow.term();
        m_TObjDialogWindow.term();

        m_TObjIdTitle.term();
        m_TObjDlgText.term();

        Destroy(m_InputObject );
        Destroy(this.gameObject);
    }

    /*
     * 表示開始
     */
    private void Start()
    {
        // Only the main screen appears here. Overlay sprites created in Awake stay hidden until
        // their open method runs.
        for (int i = 0; i < cBtnNum; i++)
        {
            m_TObjBtn[i].setVisible(true);
        }
        m_TObjToggleBgmBtn.setVisible (true);
        // Matches the toggle texture to the sound setting stored in Status. Texture 1 means sound
        // is off.
        if(!Status.isSound())
            m_TObjToggleBgmBtn.setTexId (1);
        m_TObjTitle.setVisible(true);
        m_TObjCopyright.setVisible(true);

        // 広告
        IMobileSdkAdsUnityPlugin.registerFullScreen(Status.cPartnerID,Status.cMediaID,Status.cSpotID[(int)Status.eSpotID.wall]);
        IMobileSdkAdsUnityPlugin.start(Status.cSpotID[(int)Status.eSpotID.wall]);


        return;


    }

    /*
     * 入力制御
     */
    private void Update()
    {
        if (!m_Enable)
        {
            return;
        }

        int btnSel = -1;     // 押下ボタン値

        // Escape closes the topmost overlay, in the order dialog, quit window, transfer window.
        // With no overlay open it opens the quit window, without a sound. During the transfer
        // result it does nothing. The return keeps the rest of Update from also handling this
        // frame.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (m_TransEndWin)
            {
                return;
            }
            else if (m_DialogWin)
            {

     
                // closeDialogWindow brings the transfer window back, because m_TransWin is still
                // true under the dialog.
                closeDialogWindow();

                // 効果音
              m_SoundManager.play(Sound.eNo.eDecision);
            
        }
            else if (m_QuitWin)
            {

              
                closeQuitWindow();

                // 効果音
                m_SoundManager.play(Sound.eNo.eDecision);
            }
            else if (m_TransWin)
            {

                closeTransWindow();

                // 効果音
                m_SoundManager.play(Sound.eNo.eDecision);
            }
            else
            {
                openQuitWindow();

            }
            return;

        }

        // 引き継ぎIDの少し大きなダイアログウィンドウが出ている際の処理
        if (m_TransEndWin)
        {
            // Only visible dialog buttons can be picked. In the trans dialog only button 0 is
            // shown, so only yes can be pressed.
            if (m_DialogBtn == -1)
            {
                for (int i = 0; i < 2; i++)
                {
                    if (m_TObjDialog[i].getVisible())
                    {

                        if (m_TObjDialog[i].isDown())
                        {
                            m_DialogBtn = i;
                            break;
                        }
                    }
                }

                if (m_DialogBtn == -1)
                {
                    return;
                }
            }
            else if (!m_TObjDialog[m_DialogBtn].isHit())
            {
                m_DialogBtn = -1;
                return;
            }
            else if (m_TObjDialog[m_DialogBtn].isUp())
            {
                // YESのとき
                if (m_DialogBtn == 0)
                {


                            // The dialog is closed before the transfer window, so the transfer
                            // window's parts are shown by SetTransWindow(true) and then hidden
                            // again by closeTransWindow. The input text is also cleared at this
                            // point. m_bTrans tells the owner that the transfer happened.
                            closeDialogWindow();
                            closeTransWindow();


                            // 効果音
                            m_SoundManager.play(Sound.eNo.eDecision);
                    m_bTrans=true;
                }

      
            }
            return;
        }

        // Serves both the confirm dialog, where both buttons are visible, and the fail dialog,
        // where only button 1 is visible.
        if (m_DialogWin)
        {
            if (m_DialogBtn == -1)
            {
                for (int i = 0; i < 2; i++)
                {
                    if (m_TObjDialog[i].getVisible())
                    {

                        if (m_TObjDialog[i].isDown())
                        {
                            m_DialogBtn = i;
                            break;
                        }
                    }
                }

                if (m_DialogBtn == -1)
                {
                    return;
                }
            }
            else if (!m_TObjDialog[m_DialogBtn].isHit())
            {
                m_DialogBtn = -1;
                return;
            }
            else if (m_TObjDialog[m_DialogBtn].isUp())
            {
                // YESのとき
                if (m_DialogBtn == 0)
                {
                    // openDialogWindow switches to the trans dialog and hides the input canvas but
                    // keeps its text. DecodeID with true therefore still reads what was typed,
                    // before closeTransWindow clears it later.
                    openDialogWindow(eDlgType.trans);

                    Status.DecodeID(m_InputField.text,true );
                }

                // NOのときは消すだけ
                else
                {
                    closeDialogWindow();
                }

                // 効果音
                m_SoundManager.play(Sound.eNo.eDecision);
            }
            return;
        }

        // 終了ウィンドウが起動中の際の処理
        if (m_QuitWin)
        {
            // Same press, drag-off and release pattern as the dialog. A different button is only
            // picked once the held one is cancelled.
            if (m_QuitBtn == -1)
            {
                for (int i = 0; i < 2; i++)
                {
                    if (m_TObjYesNo[i].isDown())
                    {
                        m_QuitBtn = i;
                        break;
                    }
                }
                if (m_QuitBtn == -1)
                {
                    return;
                }
            }
            else if (!m_TObjYesNo[m_QuitBtn].isHit())
            {
                m_QuitBtn = -1;
                return;
            }
            else if (m_TObjYesNo[m_QuitBtn].isUp())
            {
                // 終了へ
                if (m_QuitBtn == 0)
                {
                    // Confirming quit only sets m_Next. The window stays open and the owning flow
                    // acts on doNext.
                    m_Next = eNext.eQuit;                   
                }

                // NOのときは消すだけ
                else
                {                    
                    closeQuitWindow();
                }

                // 効果音
                m_SoundManager.play(Sound.eNo.eDecision);
            }

            return;
        }

        // 引き継ぎ中の際の処理
        if (m_TransWin)
        {
            // Button 0 validates the typed ID and opens a dialog. Button 1 closes the transfer
            // window.
            if (m_TransBtn == -1)
            {
                for (int i = 0; i < 2; i++)
                {
                    if (m_TObjTrans[i].isDown())
                    {
                        m_TransBtn = i;
                        break;
                    }
                }
                if (m_TransBtn == -1)
                {
                    return;
                }
            }
            else if (!m_TObjTrans[m_TransBtn].isHit())
            {
                m_TransBtn = -1;
                return;
            }
            else if (m_TObjTrans[m_TransBtn].isUp())
            {
                if (m_TransBtn == 0)
                {
                    // Reset before opening a dialog, so the transfer buttons need a fresh press
                    // when the window comes back.
                    m_TransBtn = -1;
                    // Text shorter than 85 characters fails without calling DecodeID. Longer text
                    // is decoded with false, and only a true result opens the confirm dialog.
                    if (m_InputField.text.Length < 85)
                    {
                        openDialogWindow(eDlgType.fail);
                    }
                    else if (Status.DecodeID(m_InputField.text, false))
                    {

                        openDialogWindow(eDlgType.confirm);

                    }
                    else
                    {

                        openDialogWindow(eDlgType.fail);

                    }
                }
                else
                {
                    closeTransWindow();
                }

                // 効果音
                m_SoundManager.play(Sound.eNo.eDecision);
            }

            return;
        }


        // ボタンが押されたかをチェック
        if (m_BtnDown == -1)
        {
            for (int i = 0; i < cBtnNum; i++)
            {
                if (m_TObjBtn[i].isDown())
                {
                    // 押されたら値を保存
                    m_BtnDown = i;
                    break;
                }
            }
            // eToggleBgm is stored instead of an array index, so the next branch can tell it apart
            // before m_TObjBtn is indexed.
            if (m_TObjToggleBgmBtn.isDown ())
            {
                // 押されたら値を保存
                m_BtnDown = (int)eBtn.eToggleBgm; //トグルボタンの訳
            }
        }
        else if(m_BtnDown==(int)eBtn.eToggleBgm)
        {
            // ボタンが押されたかをチェック
            if (!m_TObjToggleBgmBtn.isHit())
            {
                m_BtnDown = -1; // 押下キャンセル
            }
            // ボタンが離されたかをチェック
            else if (m_TObjToggleBgmBtn.isUp())
            {
                // ここで押されているのを保存しないとPCだと動作しない。
                btnSel = m_BtnDown;
                m_BtnDown = -1;
            }
        }
            else// さっきおされたのと今のボタンが一緒かをチェック
        {
            // ボタンが押されたかをチェック
            if (!m_TObjBtn[m_BtnDown].isHit())
            {
                m_BtnDown = -1; // 押下キャンセル
            }
            // ボタンが離されたかをチェック
            else if (m_TObjBtn[m_BtnDown].isUp())
            {
                // ここで押されているのを保存しないとPCだと動作しない。
                btnSel = m_BtnDown;

                m_BtnDown = -1; // 押下終了
            }
        }







        // もしボタンが押されたら
        if (btnSel != -1)
        {
            // btnSel is set only in the frame a held button is released over itself. It is either
            // 0..3 or eToggleBgm.
            switch ((flowTitle.eBtn)btnSel)
            {
                case flowTitle.eBtn.eStart:

                    // 効果音
                    m_SoundManager.play(Sound.eNo.eDecision);
                    m_Next = eNext.eStart;
                    break;

                case flowTitle.eBtn.eQuit:

                    // 効果音
                    m_SoundManager.play(Sound.eNo.eDecision);
                    openQuitWindow();
                    break;

                case flowTitle.eBtn.eOsusume:

                    // Shows the full-screen ad spot registered and started in Start.
                    IMobileSdkAdsUnityPlugin.show(Status.cSpotID[(int)Status.eSpotID.wall]);

                    // 効果音
                    m_SoundManager.play(Sound.eNo.eDecision);
                    break;

                case flowTitle.eBtn.etransfer:

                    // 効果音
                    m_SoundManager.play(Sound.eNo.eDecision);
                    openTransWindow();
                    break;
                
                case flowTitle.eBtn.eToggleBgm:
                    // Flips the sound manager and the button texture to the opposite of the
                    // current Status setting, then calls switchSound so Status takes the same new
                    // state.
                    if(Status.isSound())
                    {
                        m_TObjToggleBgmBtn.setTexId (1);
                        m_SoundManager.m_Enable=false;
                        m_EnableBgm=false;
                    }
                    else
                    {
                        m_TObjToggleBgmBtn.setTexId (0);
                        m_SoundManager.m_Enable=true;
                        m_EnableBgm=true;
                    }              
                    Status.switchSound ();
                    break;         
            }
        }

        return;
    }
    
    /*
     * 有効
     */
    public void setEnable(bool flag)
    {
        // The owner calls this to start or stop input handling in Update.
        m_Enable = flag;
        return;
    }

    /// <summary>
    /// Polled by the owning flow. It stays eNon until the start button is pressed or quit is
    /// confirmed, and later frames do not reset it.
    /// </summary>
    public flowTitle.eNext doNext()
    {
        return m_Next;
    }

    /*
     * やめるウィンドウ開く
     */
    private void openQuitWindow()
    {
        // Resets m_QuitBtn so that a press on an earlier overlay is not carried into this window.
        m_QuitWin = true;
        m_TObjFade.setVisible(true);
        m_TObjQuitWin.setVisible(true);
        m_TObjQuit.setVisible(true);
        for (int i = 0; i < 2; i++)
        {
            m_TObjYesNo[i].setVisible(true);
        }
        // The main buttons get their press animation turned off while the overlay is up. Update
        // already ignores them because the quit branch returns first.
        for (int i = 0; i < cBtnNum; i++)
        {
            m_TObjBtn[i].setButtonAnime(false);
        }
        m_QuitBtn = -1;
    }

    /*
     * ウィンドウ閉じる
     */
    private void closeQuitWindow()
    {
        // Undoes openQuitWindow exactly, including turning the main buttons' animation back on.
        m_QuitWin = false;
        m_TObjFade.setVisible(false);
        m_TObjQuitWin.setVisible(false);
        m_TObjQuit.setVisible(false);
        for (int i = 0; i < 2; i++)
        {
            m_TObjYesNo[i].setVisible(false);
        }
        for (int i = 0; i < cBtnNum; i++)
        {
            m_TObjBtn[i].setButtonAnime(true);
        }
        m_QuitBtn = -1;
    }

    /*
     * 引き継ぎの番号ウィンドウ起動
     */
    private void openTransWindow()
    {
        // Shows the fade, the input canvas and the window, and refreshes the ID field with SetId
        // before showing the "now" title at (0,350).
        m_TransWin = true;
        m_TObjFade.setVisible(true);
        // 引継ぎフィールド表示
        m_InputObject.SetActive (true);
        m_TObjTransWindow.setVisible(true);
        SetId ();
        m_TObjIdTitle.setVisible(true);
        m_TObjIdTitle.setTexId((int)eIdTitle.now);
        m_TObjIdTitle.setPosition(cIdTitlePos[(int)eIdTitle.now]);

        // ボタン
        for (int i = 0; i < 2; i++)
        {
            m_TObjTrans[i].setVisible(true);
        }
        // メインボタン無効化
        for (int i = 0; i < cBtnNum; i++)
        {
            m_TObjBtn[i].setButtonAnime(false);
        }
        // All three ID text sprites are shown. Their positions were fixed once in Awake.
        for (int i = 0; i < (int)eIdText.num; i++)
        {
            m_TObjId[i].setVisible(true);
        }
        m_TransBtn = -1;
    }

    /*
     * 引き継ぎの番号ウィンドウ閉める
     */
    private void closeTransWindow()
    {
        m_TransWin = false;
        m_TObjFade.setVisible(false);
        // Clearing the text means a reopened window starts empty and that the typed ID is gone
        // once a transfer finishes.
        m_InputField.text=string.Empty;
         m_InputObject.SetActive (false);
        m_TObjTransWindow.setVisible(false);
        m_TObjIdTitle.setVisible(false);
        for (int i = 0; i < 2; i++)
        {
            m_TObjTrans[i].setVisible(false);
        }
        // メインボタン有効化
        for (int i = 0; i < cBtnNum; i++)
        {
            m_TObjBtn[i].setButtonAnime(true);
        }
        for (int i = 0; i < (int)eIdText.num; i++)
        {
            m_TObjId[i].setVisible(false);
        }
        m_TransBtn = -1;
    }

    /*
     * ダイアログウィンドウ起動
     */
    private void openDialogWindow(eDlgType dlgType)
    {
        // Hides the transfer window pieces but leaves m_TransWin true, so closeDialogWindow can
        // later bring them back.
        SetTransWindow(false);
        switch (dlgType)
        {
            // Confirm shows both buttons at positions 0 and 1 and message 1, and sets m_DialogWin.
            case eDlgType.confirm:
                {
                    for (int i = 0; i < 2; i++)
                    {
                        m_TObjDialog[i].setVisible(true);
                        m_TObjDialog[i].setPosition(cDialogBtnPos[i]);
                    }
                    m_TObjDlgText.setTexId(1);
                    m_DialogWin = true;
                    break;
                }
            // Fail shows only the no button, centred at position 2 with message 0. Pressing it
            // just closes the dialog.
            case eDlgType.fail:
                {
                    m_TObjDialog[1].setVisible(true);
                    m_TObjDialog[1].setPosition(cDialogBtnPos[2]);
                    m_TObjDlgText.setTexId(0);
                    m_DialogWin = true;
                    break;
                }
            // Trans shows only the yes button, centred, hides the no button, and hands input to
            // the m_TransEndWin branch instead of m_DialogWin.
            case eDlgType.trans:
                {
                    m_TObjDialog[0].setVisible(true);
                    m_TObjDialog[0].setPosition(cDialogBtnPos[2]);
                    m_TObjDialog[1].setVisible(false);
                    m_TObjDlgText.setTexId((int)eDlgType.trans);
                    m_DialogWin = false;
                    m_TransEndWin = true;
                    break;
                }
        }

        // SetTransWindow already hid the canvas. The title is then moved to the dialog position
        // (0,150) with the input texture.
        m_InputObject.SetActive(false);
        m_TObjIdTitle.setVisible(true);
        m_TObjIdTitle.setTexId((int)eIdTitle.input);
        m_TObjIdTitle.setPosition(cIdTitlePos[(int)eIdTitle.input]);
        m_TObjDlgText.setVisible(true);
        m_TObjDialogWindow.setVisible(true);
        // Every dialog starts with no button held, so a release carried over from the transfer
        // window cannot act on it.
        m_DialogBtn = -1;
    }

    /*
     * ダイアログウィンドウ
     */
    private void closeDialogWindow()
    {
        // Shows the transfer window again and resets its title. This is why a dialog can only be
        // closed back into the transfer window, never straight to the main screen.
        SetTransWindow(true);
     
        m_DialogWin = false;
        m_TransEndWin = false;
        m_InputObject.SetActive(true);
        for (int i = 0; i < 2; i++)
        {
            m_TObjDialog[i].setVisible(false);
        }
        m_TObjIdTitle.setTexId((int)eIdTitle.now);
        m_TObjDlgText.setVisible(false);
        m_TObjDialogWindow.setVisible(false);
        m_DialogBtn = -1;
    }

    /*
     * サウンドマネージャ登録
     */
    public void setSoundManager(Sound mng)
    {
        // Must be called before input is enabled, because every handled press in Update plays a
        // sound through m_SoundManager.
        m_SoundManager = mng;
        m_EnableBgm = m_SoundManager.m_Enable;
    }

    /// <summary>
    /// True only after the transfer result dialog is confirmed. The owner uses it together with
    /// doNext.
    /// </summary>
    public bool IsTrans()
    {
        return m_bTrans;
    }

    public void SetId()
    {
        // Shows the ID from Status in the read-only style field at cBoxPos[0]. Awake and
        // openTransWindow call this.
        m_IdField.text =Status.GetID ();
    }

    /// <summary>
    /// Shows or hides the whole transfer window, including its buttons, texts and input canvas, and
    /// turns the main buttons' animation on or off with it. The title is reset only when showing,
    /// because openDialogWindow places the title itself when hiding.
    /// </summary>
    public void SetTransWindow (bool visible)
    {
        m_InputObject.SetActive (visible);
        m_TObjTransWindow.setVisible (visible);
        if(visible)
        {
            m_TObjIdTitle.setTexId ((int)eIdTitle.now);
            m_TObjIdTitle.setPosition (cIdTitlePos [(int)eIdTitle.now]);
        }
                for (int i = 0; i < 2; i++)
                {
                    m_TObjTrans [i].setVisible (visible);
                }
        // メインボタン有効・無効化
        for (int i = 0; i < cBtnNum; i++)
        {
            m_TObjBtn [i].setButtonAnime (visible);
        }
        for (int i = 0; i < (int)eIdText.num; i++)
        {
            m_TObjId [i].setVisible (visible);
        }
    }

}
