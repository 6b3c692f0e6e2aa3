/*
 * Shows a help screen of cHelpNum pages, turned by two arrow buttons or by a horizontal swipe on
 * the help image, with a page counter and a back button. Awake builds the sprites and Start shows
 * them. Update does nothing until setEnable(true); after that it polls Escape and the back button,
 * blinks the arrows and passes paging to arrowFrame. Both ways of paging wrap around, so m_Page
 * stays in 0..cHelpNum-1 and is shown one-based. The owner reads isEnd to learn the screen was
 * closed, then calls term.
 */
using UnityEngine;

public class flowHelp : MonoBehaviour 
{
	private const float cPri = 750.0f; //ヘルプパーツの順序。
	private const int cHelpNum = 4; //ヘルプ表示の数。
	private const int cArrowNum = 2; //矢印の表示数。
	/// <summary>
	/// Half a blink period in frames: alpha falls over 30 frames and rises over the next 30.
	/// </summary>
	private const int cArrowCount = 30; //矢印のチカチカカウンタ。

	public Tex m_TexBack;
	private Tex m_TObjBackBtn;
	/// <summary>
	/// True while a touch that began on the back button is still on it.
	/// </summary>
	private bool m_BackBtn;

	//ヘルプ表示。
	public Tex m_TexHelp;
	private Tex m_TObjHelp;

	//ページ番号表示。
	public SkinNumber m_ObjSkinNumber;
	public Tex m_TexMark;
	public Tex m_TexPageBar;
	private SkinNumber m_SObjTotalPage;
	private SkinNumber m_SObjNowPage;
	private Tex m_TObjMark;
	private Tex m_TObjPageBar;
	private int m_Page;

	//矢印ボタン。
	private Tex[] m_TObjArrow = new Tex[cArrowNum];
	/// <summary>
	/// Index of the arrow that was pressed and is still held, or -1 if none.
	/// </summary>
	private int m_Arrow;
	public Tex m_TexArrow;

	//終了フラグ。
	private bool m_End;

	//ロジック用フラグ。
	private bool m_Enable;

	private Sound m_SoundManager;

	//矢印の点滅チカチカカウンタ。
	private int m_ArrowCount;

	//スワイプを取る。
	private int m_MoveID = -1;
	/// <summary>
	/// Touch position from the previous frame, so swipe deltas are measured per frame rather than
	/// from the start of the touch.
	/// </summary>
	private Vector2 m_TouchPos;
	/// <summary>
	/// Pending page step from the swipe: 1 is next, -1 is previous and 0 is none. It is applied
	/// when the finger lifts.
	/// </summary>
	private int m_PageCount;


	void Awake()
	{
		//戻るボタン生成。
		m_TObjBackBtn = Instantiate(m_TexBack);
		m_TObjBackBtn.setPriority(cPri - 1.0f);
		{
			Vector2 pos;
			pos.x = 0.0f;
			pos.y = -417.5f;
			m_TObjBackBtn.setPosition(pos);
		}
		m_TObjBackBtn.setUpdateEnable(true);
		m_TObjBackBtn.setButtonAnime(true);

		//ヘルプ説明文生成。
		m_TObjHelp = Instantiate(m_TexHelp);
		m_TObjHelp.setPriority(cPri);

		Vector2 vec2;
		//ヘルプ画面現在位置生成。
		vec2.x = -165.0f;
		vec2.y = 430.0f;
		m_SObjNowPage = Instantiate(m_ObjSkinNumber);
		m_SObjNowPage.setDigit(1, false);
		m_SObjNowPage.setPriority(cPri - 2.0f);
		m_SObjNowPage.setPosition(vec2);
		m_TObjMark = Instantiate(m_TexMark);
		m_TObjMark.setPriority(cPri - 2.0f);
		// The current page number, the mark and the total are spaced 37.5 apart, at x = -165,
		// -127.5 and -90.
		vec2.x += 37.5f;
		m_TObjMark.setPosition(vec2);
		m_TObjMark.setTexId(3);

		//ヘルプ画面全ページ位置生成。
		m_SObjTotalPage = Instantiate(m_ObjSkinNumber);
		m_SObjTotalPage.setDigit(1, false);
		m_SObjTotalPage.setPriority(cPri - 2.0f);
		vec2.x += 37.5f;
		m_SObjTotalPage.setPosition(vec2);

		m_TObjPageBar = Instantiate(m_TexPageBar);
		vec2.x = -120.0f;
		m_TObjPageBar.setPosition(vec2);
		m_TObjPageBar.setPriority(cPri - 1.0f);
		m_TObjPageBar.setUpdateEnable(true);

		float y = -25.0f;
		float[] x = new float[]{-287.5f,287.5f};
		//矢印ボタン配置。
		m_ArrowCount = 0;
		for (int i = 0; i < cArrowNum; i++) 
		{
			m_TObjArrow[i] = Instantiate(m_TexArrow);
			m_TObjArrow[i].setPriority(cPri - 2.0f);
			m_TObjArrow[i].setTexId(i);
			vec2.y = y;
			vec2.x = x[i];
			m_TObjArrow[i].setPosition(vec2);
			m_TObjArrow[i].setUpdateEnable(true);
			m_TObjArrow[i].setSize(new Vector2(60.0f, 240.0f));
			m_TObjArrow[i].setButtonAnime(true);
		}

		m_End = false;
		m_Enable = false;
		m_BackBtn = false;
		m_Page = 0;
		m_Arrow = -1;
	}

	/// <summary>
	/// Calls term on every sprite Awake created, then destroys this GameObject.
	/// </summary>
	public void term()
	{
		m_TObjBackBtn.term();
		m_TObjHelp.term();
		m_TObjArrow[0].term();
		m_TObjArrow[1].term();
		m_TObjMark.term();
		m_TObjPageBar.term();
		m_SObjNowPage.term();
		m_SObjTotalPage.term();

		Destroy(this.gameObject);
	}

	void Start()
	{
		m_TObjBackBtn.setVisible(true);
		m_TObjHelp.setVisible(true);
		for (int i = 0; i < cArrowNum; i++) 
		{
			m_TObjArrow[i].setVisible(true);
		}
		m_TObjMark.setVisible(true);
		m_TObjPageBar.setVisible(true);
		m_SObjNowPage.setNumber(1, true);
		m_SObjTotalPage.setNumber(cHelpNum, true);
	}
	
	void Update()
	{
		if(!m_Enable)
		{
			return;
		}

		// Escape, which Unity also reports for the Android back key, closes the help at once.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			m_BackBtn = false;
			m_End = true;
			m_SoundManager.play(Sound.eNo.eCancel);
			return;
		}
		
		// The back button fires on release only if the touch stayed on it. Sliding off the button
		// cancels.
		if(!m_BackBtn)
		{
			if(m_TObjBackBtn.isDown())
			{
				m_BackBtn = true;
			}
		}
		else
		{
			if(!m_TObjBackBtn.isHit())
			{
				m_BackBtn = false;
			}
			else if(m_TObjBackBtn.isUp())
			{
				m_BackBtn = false;
				m_End = true;
				m_SoundManager.play(Sound.eNo.eCancel);
				return;
			}
		}
		//矢印ボタンが点滅する。
		m_ArrowCount++;
		if(m_ArrowCount > cArrowCount * 2)
		{
			m_ArrowCount = 0;
		}
		float alpha;
		if(m_ArrowCount < cArrowCount)
		{
			alpha = 1.0f - ((float)m_ArrowCount / (float)cArrowCount);
		}
		else
		{
			alpha = ((float)m_ArrowCount - (float)cArrowCount) / (float)cArrowCount;
		}
		for (int i = 0; i < cArrowNum; i++) 
		{
			m_TObjArrow[i].setAlpha(alpha);
		}

		arrowFrame();
	}

	public bool isEnd()
	{
		return m_End;
	}

	public void setEnable(bool flag)
	{
		m_Enable = flag;
	}

	/// <summary>
	/// Handles the swipe first and then the arrow buttons, so both can change the page in the same
	/// frame.
	/// </summary>
	private void arrowFrame()
	{
		Touch curTouch;
		if(m_MoveID == -1)
		{
			for (int i = 0; i < Input.touchCount; i++) 
			{
				curTouch = Input.GetTouch(i);
				if(curTouch.phase == TouchPhase.Began)
				{
					// A swipe only starts on a touch that begins on the help image. If several do,
					// the last one in the list wins.
					if(m_TObjHelp.isHit(curTouch.position))
					{
						m_MoveID = curTouch.fingerId;
						m_TouchPos = curTouch.position;
					}
				}
			}
		}
		else
		{
			bool miss = true;
			for (int i = 0; i < Input.touchCount; i++) 
			{
				curTouch = Input.GetTouch(i);
				if(curTouch.fingerId == m_MoveID)
				{
					miss = false;
					//指が離れたか
					if(curTouch.phase == TouchPhase.Ended)
					{
						//フリック枚数更新
						if(m_PageCount == 1)
						{
							// A left swipe goes to the next page, wrapping from 3 to 0 with 4
							// pages. A right swipe goes back, wrapping from 0 to 3.
							if(m_Page < (cHelpNum - 1))
							{
								m_Page++;
								m_SoundManager.play(Sound.eNo.eDecision, true);
							}
							else
							{
								m_Page = 0;
								m_SoundManager.play(Sound.eNo.eDecision, true);
							}
						}
						else if(m_PageCount == - 1)
						{
							if(m_Page > 0)
							{
								m_Page--;
								m_SoundManager.play(Sound.eNo.eDecision, true);
							}
							else
							{
								m_Page = cHelpNum - 1;
								m_SoundManager.play(Sound.eNo.eDecision, true);
							}
						}
						// The display and texture are refreshed on every release, even when no
						// flick happened.
						m_SObjNowPage.setNumber(m_Page + 1, true);
						m_TObjHelp.setTexId(m_Page);
						
						m_MoveID = -1;
						m_PageCount = 0;
					}
					else
					{
						//デルタを更新
						Vector2 delta = curTouch.position - m_TouchPos;
						m_TouchPos = curTouch.position;
						// The threshold is Screen.width / Status.cFlick per frame. The last frame
						// past it sets the direction, and slower movement leaves m_PageCount
						// unchanged.
						if(delta.x <= -(float)(Screen.width / Status.cFlick))
						{
							//左へフリックした
							m_PageCount = 1;
						}
						else if(delta.x >= Screen.width / Status.cFlick)
						{
							//右へフリックした
							m_PageCount = -1;
						}
					}
					break;
				}
			}
			if(miss)
			{
				// The tracked finger is no longer in Input.touches, so the swipe is dropped
				// without changing the page.
				m_MoveID = -1;
				m_PageCount = 0;
			}
		}

		if(m_Arrow == -1)
		{
			for (int i = 0; i < cArrowNum; i++)
			{
				if(m_TObjArrow[i].isDown())
				{
					m_Arrow = i;
					break;
				}
			}
		}
		else
		{
			// Like the back button, an arrow acts on release only while the touch stays on it.
			// Arrow 0 goes back and arrow 1 goes forward, and both wrap.
			if(!m_TObjArrow[m_Arrow].isHit())
			{
				m_Arrow = -1;
			}
			else if(m_TObjArrow[m_Arrow].isUp())
			{
				if(m_Arrow == 0)
				{
					if(m_Page > 0)
					{
						m_Page--;
						m_SoundManager.play(Sound.eNo.eDecision, true);
					}
					else
					{
						m_Page = cHelpNum - 1;
						m_SoundManager.play(Sound.eNo.eDecision, true);
					}
				}
				else
				{
					if(m_Page < (cHelpNum - 1))
					{
						m_Page++;
						m_SoundManager.play(Sound.eNo.eDecision, true);
					}
					else
					{
						m_Page = 0;
						m_SoundManager.play(Sound.eNo.eDecision, true);
					}
				}
				m_SObjNowPage.setNumber(m_Page + 1, true);
				m_TObjHelp.setTexId(m_Page);
				m_Arrow = -1;
			}
		}
	}

	/// <summary>
	/// Must be set before setEnable(true), because Update plays sounds through it.
	/// </summary>
	public void setSoundManager(Sound mng)
	{
		m_SoundManager = mng;
	}
}
