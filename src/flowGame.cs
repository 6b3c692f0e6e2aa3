/*
 * Runs one round of a tapping game: pieces are scattered at random, and a tapped piece whose
 * Status.getUtageOG3 value equals Status.getNowOG3 counts as correct, earning time, coins and a
 * fly-out animation, while a mismatch costs time. Status holds the shared round state (timer,
 * answers, end state, coins), and this component reads and writes it while its own slot-indexed
 * arrays hold per-piece sprites and animation counters. Awake builds the sprites, Start places
 * them, and the owner must call setSoundManager and setEnable(true) before input is handled. The
 * round ends when the timer runs out or the answer count reaches Status.getUtageOG3Num, and term
 * removes everything.
 */
using UnityEngine;

public class flowGame : MonoBehaviour 
{
	/// <summary>
	/// Pieces are placed with x in [-235, 235] and y in [-400, 35]. The fly-out direction is also
	/// measured from y = -400.
	/// </summary>
	private const float cMaxPosX = 235.0f; //送り配置アタリ判定。
	private const float cMaxPosY = 35.0f; //送り配置アタリ判定。
	private const float cMinPosY = -400.0f; //送り配置アタリ判定。

	/// <summary>
	/// This is the minimum distance between piece centres. isHit compares it squared, so 123
	/// becomes 15129.
	/// </summary>
	private const float cHitArea = 123.0f; //ランダムで送りを配置するときのアタリ。
	/// <summary>
	/// This is the base draw priority. sortOG3 adds each slot's rank by height to it.
	/// </summary>
	private const float cOg3Pri = 700.0f; //送りの順序。
	private const float cUtagePri = 710.0f; //その他パーツの順序。
	private const float cNumPri = 85.0f; //得点等を表示したときの順序。

	private const float cPausePosX = 280.0f; //ポーズボタンの位置。
	private const float cPausePosY = 520.0f; //ポーズボタンの位置。
	private const float cResumePosX = 0.0f; //ポーズ中の再開ボタン位置。
	private const float cResumePosY = -190.0f; //ポーズ中の再開ボタン位置。

	/// <summary>
	/// This is the length, in 60 fps frame units, of the score, time and answer fades and of the
	/// fly-out, so about one second at 60 fps.
	/// </summary>
	private const float cPointCount = 60.0f;

	public Tex m_TexOG3;

	private bool m_Enable;
	private bool m_Pause;

	private Tex[] m_TObjOG3 = new Tex[Status.cOG3UtageMax];
	/// <summary>
	/// Per-slot tap state: -1 means idle, and +1 means selected and waiting to be judged in Update.
	/// </summary>
	private int[] m_OG3CheckFlag = new int[Status.cOG3UtageMax];

	//送りが動く。
	private int[] m_OG3MoveCount = new int[Status.cOG3UtageMax];
	/// <summary>
	/// This is the shake state set by moveOG3: m_OG3MoveCount holds the frames left and
	/// m_OG3MoveDelta holds the ±5 step that updateOG3 applies.
	/// </summary>
	private float[] m_OG3MoveDelta = new float[Status.cOG3UtageMax];
	private sOG3[] m_OG3Move = new sOG3[Status.cOG3UtageMax];
	/// <summary>
	/// Fly-out state per slot. Setting enable starts it, count tracks the elapsed frames, and vec
	/// is the normalized direction from (0, cMinPosY) to the piece's start position.
	/// </summary>
	private struct sOG3
	{
		public bool enable;
		public float count;
		public Vector3 vec;
	};

	//選ばれた送りの点数表示。
	public SkinNumber m_ObjSKinNumber;
	public SkinNumber m_ObjRedNumber;
	private SkinNumber[] m_SObjOG3Point = new SkinNumber[Status.cOG3UtageMax];
	public Tex m_TexMark;
	public Tex m_TexClover;
	private Tex[] m_TObjMark = new Tex[Status.cOG3UtageMax];
	private Tex[] m_TObjClover = new Tex[Status.cOG3UtageMax];
	/// <summary>
	/// Frames left in the score fade for each slot. Zero means no score is shown.
	/// </summary>
	private float[] m_OG3PointCounter = new float[Status.cOG3UtageMax];

	//正解不正解アニメーション。
	public Tex m_TexAnswer;
	private Tex[] m_TObjAnswer = new Tex[Status.cOG3UtageMax];
	private float[] m_AnswerCount = new float[Status.cOG3UtageMax];
	/// <summary>
	/// Records whether the answer mark shows a correct result, which grows, or a wrong one, which
	/// wobbles.
	/// </summary>
	private bool[] m_Answer = new bool[Status.cOG3UtageMax];
	/// <summary>
	/// Wobble direction for wrong answers: false turns toward +8 degrees, true toward -8.
	/// </summary>
	private bool[] m_AnswerRotEnd = new bool[Status.cOG3UtageMax];

	//時間演出用。
	public SmallNumber m_objSmallNumber;
	private SmallNumber m_SObjTime;
	private Tex m_TObjTimeMark;
	/// <summary>
	/// Frames left in the time-change fade. Zero means nothing is shown.
	/// </summary>
	private float m_TimeCount;
	private float m_AddTime;
	private float m_SubTime;

	//その他オブジェクト。
	public Tex m_TexUtage;
	private Tex m_TObjUtage;
	private SkinNumber m_SObjUtage;
	public Tex m_TexPauseBtn;
	private Tex m_TObjPauseBtn;
	private bool m_PauseBtn;
	private bool m_PauseScale;
	private float m_PauseCounter;
	public Tex m_TexStop;
	private Tex m_TObjStop;

	private Sound m_SoundManager;

	//コインプレート。
	public CoinPlate m_ObjCoinPlate;
	private CoinPlate m_PObjCoin;
	/// <summary>
	/// Coins earned this round. They are shown added to m_GetCoin and only passed to
	/// Status.addGameCoin when the round ends.
	/// </summary>
	private int m_GetCoin;
	private int m_AddCoin;

	//カーテン。
	private Curtain m_Curtain;

	/// <summary>
	/// Builds every sprite up front, one per slot up to cOG3UtageMax, so later code only toggles
	/// visibility and never instantiates.
	/// </summary>
	void Awake()
	{
		// The curtain is looked up by name, so an object called objCurtain with a Curtain
		// component must exist when this runs.
		m_Curtain = GameObject.Find("objCurtain").GetComponent<Curtain>();
		m_Enable = false;

		//ゲーム開始前から有るコインの枚数。
		m_GetCoin = Status.getGameCoin();
		//このゲーム中に取得したコイン枚数。
		m_AddCoin = 0;
		//時間プラスは時間に無限大があるとき入手しない。
		m_AddTime = Status.getItemVal(Status.eItem.ePudding, !Status.isOption(Status.eOption.eTimeAdd));
		//時間マイナスは時間に無限大の場合と、無しの場合入手しない。
		m_SubTime = Status.getItemVal(Status.eItem.eShield, !Status.isOption(Status.eOption.eTimeSub));

		//送り生成。
		for (int i = 0; i < Status.cOG3UtageMax; i++)
		{
			m_TObjOG3[i] = Instantiate(m_TexOG3);
			m_TObjOG3[i].setTexId(Status.getUtageOG3(i));
			m_TObjOG3[i].setSizeScale(0.6f);
			m_TObjOG3[i].setSize(new Vector2(165.0f, 175.0f));
			if((Application.platform == RuntimePlatform.Android)
				|| (Application.platform == RuntimePlatform.IPhonePlayer))
			{
				m_TObjOG3[i].setMulti(true);
			}
			m_TObjOG3[i].setUpdateEnable(true);
		}

		//送りの得点表示生成。
		for (int i = 0; i < Status.cOG3UtageMax; i++)
		{
			m_SObjOG3Point[i] = Instantiate(m_ObjRedNumber);
			m_SObjOG3Point[i].setDigit(4, false);
			m_TObjMark[i] = Instantiate(m_TexMark);
			m_TObjMark[i].setSizeScale(0.8f);
			m_TObjClover[i] = Instantiate(m_TexClover);
			m_TObjClover[i].setSizeScale(0.5f);
			m_OG3PointCounter[i] = 0.0f;
		}

		//正解不正解アニメーション。
		for (int i = 0; i < Status.cOG3UtageMax; i++)
		{
			m_TObjAnswer[i] = Instantiate(m_TexAnswer);
			m_TObjAnswer[i].setSizeScale(1.1f);
			m_Answer[i] = false;
			m_AnswerRotEnd[i] = false;
			m_AnswerCount[i] = 0.0f;
		}

		//おたごて表示生成。
		m_TObjUtage = Instantiate(m_TexUtage);
		m_TObjUtage.setPriority(185.0f);
		{
			Vector2 pos;
			pos.x = 130.0f;
			pos.y = 523.0f;
			m_TObjUtage.setPosition(pos);
		}
		m_SObjUtage = Instantiate(m_ObjSKinNumber);
		m_SObjUtage.setDigit(2, false);
		m_SObjUtage.setDigitRight(true);
		m_SObjUtage.setPriority(184.0f);
		{
			Vector2 pos;
			pos.x = 160.0f;
			pos.y = 523.0f;
			m_SObjUtage.setPosition(pos);
		}

		//コイン表示の生成。
		m_PObjCoin = Instantiate(m_ObjCoinPlate);
		m_PObjCoin.setPriority(185.0f);
		m_PObjCoin.setTexId(1);
		{
			Vector2 pos;
			pos.x = -140.0f;
			pos.y = 523.0f;
			m_PObjCoin.setPosition(pos);
		}

		//ポーズボタン生成。
		m_TObjPauseBtn = Instantiate(m_TexPauseBtn);
		m_TObjPauseBtn.setPriority(185.0f);
		{
			Vector2 pos;
			pos.x = cPausePosX;
			pos.y = cPausePosY;
			m_TObjPauseBtn.setPosition(pos);
		}
		m_TObjPauseBtn.setUpdateEnable(true);
		m_TObjPauseBtn.setButtonAnime(true);

		//ポーズ時の背景生成。
		{
			Vector2 pos;
			pos.x = 0.0f;
			pos.y = -15.0f;
			m_TObjStop = Instantiate(m_TexStop);
			m_TObjStop.setPriority(185.0f);
			m_TObjStop.setPosition(pos);
		}

		//時間演出生成。
		{
			Vector2 pos;
			pos.x = -260.0f;
			pos.y = 90.0f;
			m_SObjTime = Instantiate(m_objSmallNumber);
			m_SObjTime.setDigit(3);
			m_SObjTime.setPriority(cUtagePri);
			m_SObjTime.setPosition(pos);
			m_TObjTimeMark = Instantiate(m_TexMark);
			m_TObjTimeMark.setPriority(cUtagePri);
			// The time mark sits 5 right and 4 up from the number, at (-255, 94).
			pos.x += 5.0f;
			pos.y += 4.0f;
			m_TObjTimeMark.setPosition(pos);
		}
	}

	/// <summary>
	/// Calls term on each object Awake instantiated, then destroys this GameObject.
	/// </summary>
	public void term()
	{
		for (int i = 0; i < Status.cOG3UtageMax; i++)
		{
			m_TObjOG3[i].term();
			m_TObjAnswer[i].term();
		}
		for (int i = 0; i < Status.cOG3UtageMax; i++)
		{
			m_SObjOG3Point[i].term();
			m_TObjMark[i].term();
			m_TObjClover[i].term();
		}
		m_TObjUtage.term();
		m_SObjUtage.term();
		m_TObjPauseBtn.term();
		m_TObjStop.term();
		m_PObjCoin.term();
		m_SObjTime.term();
		m_TObjTimeMark.term();

		Destroy(this.gameObject);
	}

	/// <summary>
	/// Start runs after Awake, so every sprite exists when setOG3Position places it.
	/// Status.getUtage is shown plus one.
	/// </summary>
	void Start()
	{
		//送り再配置。
		setOG3Position();

		m_TObjUtage.setVisible(true);
		m_SObjUtage.setNumber(Status.getUtage() + 1, true);
		m_TObjPauseBtn.setVisible(true);

		//コイン表示更新。
		m_PObjCoin.setNumber(m_GetCoin + m_AddCoin);
	}
	
	/// <summary>
	/// The shake, fly-out and fades advance on every frame, even before setEnable(true) and after
	/// the round ends. Only input, the timer and judging are gated below.
	/// </summary>
	void Update()
	{
		updateOG3();
		updatePoint();

		if(!m_Enable)
		{
			return;
		}
		//ゲーム終了処理の間は、入力を受け付けない。
		if(Status.getEnd() != Status.eUtageEnd.eNon)
		{
			return;
		}

		if(m_Pause)
		{
			// While paused, the timer is not reduced and no pieces are judged. Only the resume
			// button is polled.
			if(m_TObjPauseBtn.isDown())
			{
				m_Pause = false;
				m_Curtain.Pause(false);
				m_TObjPauseBtn.setTexId(0);
				m_TObjPauseBtn.setPriority(cUtagePri);
				{
					Vector2 pos;
					pos.x = cPausePosX;
					pos.y = cPausePosY;
					m_TObjPauseBtn.setPosition(pos);
				}
				m_TObjPauseBtn.setSize(new Vector2(80.0f, 80.0f));
				m_TObjStop.setVisible(false);
			}
		}
		else
		{
			// Pausing turns the pause button into a larger resume button at (0, -190) and returns
			// before the timer tick, so the frame that pauses costs no time.
			if(m_TObjPauseBtn.isDown())
			{
				m_Pause = true;
				m_Curtain.Pause(true);
				m_TObjPauseBtn.setTexId(1);
				m_TObjPauseBtn.setPriority(185.0f);
				{
					Vector2 pos;
					pos.x = cResumePosX;
					pos.y = cResumePosY;
					m_TObjPauseBtn.setPosition(pos);
				}
				m_TObjPauseBtn.setSize(new Vector2(390.0f, 100.0f));
				m_TObjStop.setVisible(true);
				return;
			}
			// The timer counts down in real seconds, but only while the game is enabled, unpaused
			// and the round is running.
			Status.subTimer(Time.deltaTime);
			//OG3の触っているフラグチェック。
			for (int i = 0; i < Status.cOG3UtageMax; i++) 
			{
				if(m_OG3CheckFlag[i] == -1)
				{
					//対象をこれから指す。
					if(m_TObjOG3[i].isDown())
					{
						m_OG3CheckFlag[i] = +1;
					}
				}
				else
				{
					//対象を指している途中中。
					if(!m_TObjOG3[i].isHit())
					{
						//外れた場合はリセット。
						m_OG3CheckFlag[i] = -1;
					}
					else if(m_TObjOG3[i].isUp())
					{
						//対象を選択する。
						m_OG3CheckFlag[i] = +1;
					}
				}
			}
			//入力がされONにしているものがないか。
			bool miss = false;
			int check = -1;
			// Once the timer has run out, no tap is judged. check then stays -1, which later sends
			// every slot flying.
			if(Status.getTime() <= 0.0f)
			{
				miss = true;
			}
			else
			{
				// Only the first selected piece that is visible and not already flying is judged.
				// The breaks below allow at most one judgment per frame.
				for (int i = 0; i < Status.getUtageOG3Num(); i ++) 
				{
					if(!m_TObjOG3[i].getVisible())
					{
						continue;
					}
					if(m_OG3Move[i].enable)
					{
						continue;
					}
					if(m_OG3CheckFlag[i] == +1){
						if(Status.getNowOG3() == Status.getUtageOG3(i))
						{
							//正解。
							Status.setOG3Status(i,Status.eOG3Status.eEnd);
							bool rotation = Status.doAnswer();
							//点数表示。
							drawOG3Point(i);
							// The correct sound always plays on the final answer. Otherwise it
							// plays only when Status.doAnswer returned false.
							if(Status.getAnswer() >= Status.getUtageOG3Num())
							{
								m_SoundManager.play(Sound.eNo.eCorrect, true);
							}
							else
							{
								if(!rotation)
								{
									m_SoundManager.play(Sound.eNo.eCorrect, true);
								}
							}
							miss = false;
							// Resetting every slot's flag discards other pieces touched in the
							// same frame, so they are not judged on the next frame.
							for (int j = 0; j < Status.cOG3UtageMax; j++) 
							{
								m_OG3CheckFlag[j] = -1;
							}
							check = i;
							// This starts the fly-out. The shake set up by moveOG3 further down
							// runs on the same slot at the same time.
							m_OG3Move[i].enable = true;
							//時間演出関連。
							Status.addTimer(m_AddTime);
							// With no time bonus, the number and mark are not switched on,
							// although m_TimeCount still runs its fade.
							if(m_AddTime > 0.0f)
							{
								m_SObjTime.setTexId(0);
								m_SObjTime.setNumber(m_AddTime, true);
								m_TObjTimeMark.setVisible(true);
							}
							else
							{
								m_SObjTime.setTexId(0);
							}
							m_SObjTime.setScale(0.7f);
							m_TimeCount = cPointCount;
							m_TObjTimeMark.setTexId(0);
							//正誤演出関連。
							m_Answer[i] = true;
							m_AnswerCount[i] = cPointCount;
							m_TObjAnswer[i].setTexId(0);
							m_TObjAnswer[i].setVisible(true);
							//コイン加算。
							if(Status.isOpenOG3(m_TObjOG3[i].getTexId()))
							{
								m_AddCoin += Status.getOG3Point(m_TObjOG3[i].getTexId());
							}
							else
							{
								m_AddCoin += 100;
							}
							break;
						}
						else
						{
							//不正解。
							m_OG3CheckFlag[i] = -1;
							m_SoundManager.play(Sound.eNo.eInCorrect, true);
							//時間演出関連。
							Status.subTimer(m_SubTime);
							m_SObjTime.setTexId(1);
							m_SObjTime.setNumber(m_SubTime, true);
							m_SObjTime.setScale(0.7f);
							m_TimeCount = cPointCount;
							m_TObjTimeMark.setTexId(1);
							m_TObjTimeMark.setVisible(true);
							//正誤演出関連。
							m_Answer[i] = false;
							m_AnswerCount[i] = cPointCount;
							m_TObjAnswer[i].setTexId(1);
							m_TObjAnswer[i].setVisible(true);
							break;
						}
					}
				}
			}
			//対象が見つかったので移動させる。
			if(check != -1)
			{
				// moveOG3 only sets up a 6-frame horizontal shake for the correct piece.
				moveOG3(check);
			}
			//残り時間が無くなったら終了。
			if(miss)
			{
				// On timeout, pieces still in eNormal are marked eMove, and because check is -1
				// here every slot starts flying. The coins are banked once, since later frames
				// return early when Status.getEnd no longer reports eNon.
				Status.setEnd(Status.eUtageEnd.eMiss);

				//再配置のための準備をする。
				for (int i = 0; i < Status.cOG3UtageMax; i++)
				{
					if(Status.getOG3Status(i) == Status.eOG3Status.eNormal)
					{
						Status.setOG3Status(i,Status.eOG3Status.eMove);
					}
					if(check != i)
					{
						m_OG3Move[i].enable = true;
					}
				}
				m_SoundManager.stop(Sound.eNo.eInCorrect);
				m_SoundManager.play(Sound.eNo.eStartEnd);

				//コインを追加する。
				Status.addGameCoin(m_AddCoin);
			}
			//全て答えたらクリア。
			if(Status.getAnswer() >= Status.getUtageOG3Num())
			{
				// Clear is checked in the same frame as the answer, so the last piece both flies
				// out and triggers the clear.
				Status.setEnd(Status.eUtageEnd.eClear);
				//再配置のための準備をする。
				for (int i = 0; i < Status.cOG3UtageMax; i++)
				{
					m_OG3Move[i].enable = true;
				}
				m_SoundManager.play(Sound.eNo.eClear);

				//コインを追加する。
				Status.addGameCoin(m_AddCoin);
			}
		}
		// This is only reached while the round is running and unpaused. m_GetCoin was read once in
		// Awake.
		m_PObjCoin.setNumber(m_GetCoin + m_AddCoin);
	}

	public void setEnable(bool flag)
	{
		m_Enable = flag;
	}

	/// <summary>
	/// Picks non-overlapping random spots by retrying until every slot has one. The loop has no
	/// retry limit, so the bounds must leave room for cOG3UtageMax pieces spaced cHitArea apart.
	/// </summary>
	private void setOG3Position()
	{
		int counter = 0;
		Vector2 src;
		Vector2 dst;
		bool miss;

		for (int i = 0; i < Status.cOG3UtageMax; i++) 
		{
			m_OG3CheckFlag[i] = -1;
		}

		while(true)
		{
			// Random.Range with float arguments includes both ends, so a piece may land exactly on
			// a bound.
			src.x = Random.Range(-cMaxPosX, cMaxPosX);
			src.y = Random.Range(cMinPosY, cMaxPosY);
			miss = false;
			//同じ配置の送りがないか
			for (int i = 0; i < counter; i++)
			{
				// Only slots already placed (below counter) are compared, so each new spot is at
				// least cHitArea from all earlier ones.
				dst = m_TObjOG3[i].getPosition();
				if(isHit(dst, src, cHitArea))
				{
					miss = true;
					break;
				}
			}
			if(miss)
			{
				continue;
			}
			// The start position is stored here and turned into a fly-out direction in the loop
			// below.
			m_OG3Move[counter].vec =new Vector3(src.x,src.y,0.0f);
			m_TObjOG3[counter].setPosition(src);
			m_TObjAnswer[counter].setPosition(src);
			//点数用の座標を教えておく。

			src.y += 80.0f;
			// The score parts sit 80 above the piece. For a piece at (0, 0), the clover goes to
			// (-45, 80), the mark to (-15, 80) and the number to (1, 80).
			src.x -= 45.0f;
			m_TObjClover[counter].setPosition(src);
			src.x += 30.0f;
			m_TObjMark[counter].setPosition(src);
			src.x += 16.0f;
			m_SObjOG3Point[counter].setPosition(src);

			counter++;

			if(counter >= Status.cOG3UtageMax)
			{
				break;
			}
		}
		//Yが少ない方を優先的に表示させる。
		sortOG3();

		//表示する送りの管理。
		for (int i = 0; i < Status.getUtageOG3Num(); i ++) 
		{
			// Only the first getUtageOG3Num slots are made visible. The remaining slots are placed
			// but never shown.
			m_TObjOG3[i].setVisible(true);
		}

		//移動情報の初期化。
		for (int i = 0; i < Status.cOG3UtageMax; i++)
		{
			m_OG3MoveCount[i] = 0;
			m_OG3MoveDelta[i] = 0.0f;
			m_OG3Move[i].enable = false;
			m_OG3Move[i].count = 0.0f;
			// This shifts the origin to (0, cMinPosY). A piece at (100, -200) gives (100, 200),
			// normalized to about (0.45, 0.89), so pieces fly up and away from the bottom centre;
			// y is never negative because placement starts at cMinPosY.
			m_OG3Move[i].vec.y = m_OG3Move[i].vec.y - cMinPosY;
			//Normalizeのバグを避けるので
			if((m_OG3Move[i].vec.x == 0.0f) && (m_OG3Move[i].vec.y == 0.0f))
			{
				// A piece exactly at (0, cMinPosY) is sent straight up.
				m_OG3Move[i].vec.y = 1.0f;
			}
			m_OG3Move[i].vec.Normalize();
		}
	}

	/// <summary>
	/// Compares the squared distance against range squared, which needs no square root. The test is
	/// strict, so centres exactly range apart do not collide; for example, (0,0) and (100,70) give
	/// 14900 &lt; 15129, a hit at range 123.
	/// </summary>
	private bool isHit(Vector2 src, Vector2 dst, float range)
	{
		Vector2 diff;
		bool ret = false;

		diff = src - dst;
		if((diff.x * diff.x + diff.y * diff.y) < (range * range))
		{
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Orders slot indices by ascending y with an exchange sort, then gives each piece cOg3Pri plus
	/// its rank. With slots at y 20, -300 and -50, the priorities are 702, 700 and 701. Score parts
	/// get 12 less than their piece, and the answer mark gets 11 less.
	/// </summary>
	private void sortOG3()
	{
		int[] order = new int[Status.cOG3UtageMax];
		int tmp;
		for (int i = 0; i < Status.cOG3UtageMax; i++)
		{
			order[i] = i;
		}
		for (int i = 0; i < (Status.cOG3UtageMax - 1); i++)
		{
			for (int j = i + 1; j < Status.cOG3UtageMax; j++)
			{
				if(m_TObjOG3[order[i]].getPosition().y > m_TObjOG3[order[j]].getPosition().y)
				{
					//index swap
					tmp = order[i];
					order[i] = order[j];
					order[j] = tmp;
				}
			}
		}
		for (int i = 0; i < Status.cOG3UtageMax; i++)
		{
			//点数分はしたの送りよりも手前にする。
			m_TObjOG3[order[i]].setPriority(cOg3Pri + i);
			m_SObjOG3Point[order[i]].setPriority(cOg3Pri + i - 12.0f);
			m_TObjMark[order[i]].setPriority(cOg3Pri + i - 12.0f);
			m_TObjClover[order[i]].setPriority(cOg3Pri + i - 12.0f);
			m_TObjAnswer[order[i]].setPriority(cOg3Pri + i - 11.0f);
		}
	}

	/// <summary>
	/// Random.Range with int arguments excludes 1024, so 512 even and 512 odd values give an equal
	/// chance of starting left or right. updateOG3 then alternates +delta and -delta over 6 frames,
	/// leaving x where it started.
	/// </summary>
	public void moveOG3(int id)
	{
		if((Random.Range(0, 1024) % 2) == 0)
		{
			m_OG3MoveDelta[id] = 5.0f;
		}
		else
		{
			m_OG3MoveDelta[id] = -5.0f;
		}
		m_OG3MoveCount[id] = 6;
	}

	/// <summary>
	/// The shake is counted in frames, while the fly-out is scaled by time. fps is 1 at 60 fps and
	/// 2 at 30 fps, so the piece moves 30 units and turns 30 degrees per 60th of a second. Its
	/// scale reaches 1 + 60 × 0.035 = 3.1 around the time it hides, once count passes cPointCount.
	/// </summary>
	private void updateOG3()
	{
		Vector2 pos;
		for (int i = 0; i < Status.getUtageOG3Num(); i++)
		{
			pos = m_TObjOG3[i].getPosition();
			if(m_OG3MoveCount[i] != 0)
			{
				if((m_OG3MoveCount[i] % 2) == 0)
				{
					pos.x += m_OG3MoveDelta[i];
				}
				else
				{
					pos.x -= m_OG3MoveDelta[i];
				}
				m_OG3MoveCount[i] --;
				// Only x is written here, and the fly-out branch below continues from the same
				// shaken pos.
				m_TObjOG3[i].setPositionX(pos.x);
			}
			//中央に移動
			if(m_OG3Move[i].enable)
			{
				float fps = Time.deltaTime / 0.016666668f;
				//回転はするが一定時間で停止させる。
				float rot= m_TObjOG3[i].getRotation();
				rot += (30.0f * fps);
				m_TObjOG3[i].setRotation(rot);

				//サイズは移動量くらいでいいのかしら。
				m_TObjOG3[i].setSizeScale(1.0f + (m_OG3Move[i].count * 0.035f));
				pos.x += (m_OG3Move[i].vec.x * 30.0f * fps);
				pos.y += (m_OG3Move[i].vec.y * 30.0f * fps);
				m_OG3Move[i].count += (1.0f * fps);
				m_TObjOG3[i].setPosition(pos);
				// Every flying piece gets priority 1.0, replacing the sortOG3 order.
				m_TObjOG3[i].setPriority(1.0f);
				if(m_OG3Move[i].count > cPointCount)
				{
					m_OG3Move[i].enable = false;
					m_TObjOG3[i].setVisible(false);
				}
			}
		}
	}

	/// <summary>
	/// Shows the score and starts its fade. The number matches the coins that Update adds for the
	/// same piece.
	/// </summary>
	private void drawOG3Point(int id)
	{
		m_TObjMark[id].setVisible(true);
		m_TObjClover[id].setVisible(true);
		if(Status.isOpenOG3(m_TObjOG3[id].getTexId()))
		{
			m_SObjOG3Point[id].setNumber(Status.getOG3Point(m_TObjOG3[id].getTexId()), true);
		}
		else
		{
			m_SObjOG3Point[id].setNumber(100, true);
		}
		m_SObjOG3Point[id].setScale(0.8f);
		m_OG3PointCounter[id] = cPointCount;
	}

	/// <summary>
	/// Fades the score, answer and time effects linearly with alpha = counter / cPointCount, so 30
	/// frames left gives 0.5. The counters step by fps, so each fade lasts about a second at any
	/// frame rate.
	/// </summary>
	private void updatePoint()
	{
		float alpha;
		float fps = Time.deltaTime / 0.016666668f;
		//OG3の獲得点数を表示する。
		for (int i = 0; i < Status.getUtageOG3Num(); i++)
		{
			// Counters are set back to exactly 0 when they finish, so a nonzero value means an
			// effect is running.
			if(m_OG3PointCounter[i] != 0)
			{
				alpha = m_OG3PointCounter[i] / cPointCount;
				m_TObjMark[i].setAlpha(alpha);
				m_TObjClover[i].setAlpha(alpha);
				m_SObjOG3Point[i].setAlpha(alpha);
				m_OG3PointCounter[i] -= (1.0f * fps);
				if(m_OG3PointCounter[i] <= 0.0f)
				{
					m_TObjMark[i].setVisible(false);
					m_TObjClover[i].setVisible(false);
					m_SObjOG3Point[i].resetNumber();
					m_OG3PointCounter[i] = 0.0f;
				}
			}
			if(m_AnswerCount[i] != 0)
			{
				//フェードアウトしつつ拡大。
				alpha = m_AnswerCount[i] / cPointCount;
				m_TObjAnswer[i].setAlpha(alpha);
				m_AnswerCount[i] -= (1.0f * fps);
				float tmp;
				//正解は拡大しつつ、不正解は左右に少し回る。
				if(m_Answer[i])
				{
					tmp = m_TObjAnswer[i].getSizeScale().x;
					tmp += (0.005f * fps);
					m_TObjAnswer[i].setSizeScale(tmp);
				}
				else
				{
					// Wrong answers swing between +8 and -8 degrees at 4 degrees per 60 fps frame,
					// clamping at each end before reversing.
					if(!m_AnswerRotEnd[i])
					{
						tmp = m_TObjAnswer[i].getRotation();
						tmp += (4.0f * fps);
						if(tmp >= 8.0f)
						{
							m_AnswerRotEnd[i] = true;
							m_TObjAnswer[i].setRotation(8.0f);
						}
						else
						{
							m_TObjAnswer[i].setRotation(tmp);
						}
					}
					else
					{
						tmp = m_TObjAnswer[i].getRotation();
						tmp -= (4.0f * fps);
						if(tmp <= (-8.0f))
						{
							m_AnswerRotEnd[i] = false;
							m_TObjAnswer[i].setRotation(-8.0f);
						}
						else
						{
							m_TObjAnswer[i].setRotation(tmp);
						}
					}
				}
				if(m_AnswerCount[i] <= 0.0f)
				{
					// The mark is moved back onto the piece's current position with zero rotation,
					// so its next use starts unrotated.
					m_TObjAnswer[i].setPosition(m_TObjOG3[i].getPosition());
					m_TObjAnswer[i].setRotation(0.0f);
					m_TObjAnswer[i].setVisible(false);
					m_AnswerCount[i] = 0;
				}
			}
		}

		if(m_TimeCount != 0)
		{
			alpha = m_TimeCount / cPointCount;
			m_SObjTime.setAlpha(alpha);
			m_TObjTimeMark.setAlpha(alpha);
			m_TimeCount -= (1.0f * fps);
			if(m_TimeCount <= 0.0f)
			{
				m_SObjTime.resetNumber();
				m_TObjTimeMark.setVisible(false);
				m_TimeCount = 0;
			}
		}
	}

	/// <summary>
	/// Must be set before setEnable(true), because every judgment and end path plays sounds through
	/// it.
	/// </summary>
	public void setSoundManager(Sound mng)
	{
		m_SoundManager = mng;
	}
}
