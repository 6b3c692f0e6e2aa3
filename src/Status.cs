/*
 * Holds the game's global state in static fields. Persisted progress (scores, coins, item and
 * character levels, unlock and achievement counters, one-shot flags) moves between memory and
 * PlayerPrefs through load and save. Per-session round state (option toggles, character pools,
 * timer, answer index) is never written to PlayerPrefs. A session runs resetOG3, then setOG3, then
 * setUtageOG3 for each round, with doAnswer and the timer methods as play goes on. CreateID and
 * DecodeID turn the persisted progress into a checksummed string of table symbols and back.
 * CreateAd builds hidden banner and icon ads that SetVisibleAd later shows or hides.
 */
using UnityEngine;
using System;

public class Status
{
	public enum eYesNo
	{
		eYes,
		eNo,
		eNum,
	}

	public const int cYesNoNum = (int)eYesNo.eNum;
	public const int cItemMax = (int)eItem.eMax;
	public enum eTexMark
	{
		ePlus,
		eMul,
		eEqual,
		eDiv,
	};

	public const string cTwitterOG3Page = "https://twitter.com/example_game_page/";

	public const string cRankingID = "LEADERBOARD_ID";

	public const float cPriCurtain = 101f;
	public const float cPriPause = 201f;
	public const float cPriBG = 800f;

	public const int cMaxLevel = 19;
	public const int cOG3Num = 52;
	public const int cOG3GameNum = 40;
	public const int cOG3UtageMax = 10;
	public const int cUtageMax = 999;
	public const int cLuckyPoint = 10;

	public const int cOpenOG3SelNum = 3;
	public const int cOpenOG3SelMax = 3;
	public const int cOpenOG3BonusCoin = 100;
	public const float cUtageDispTime = 0f;
	public const float cUtageOG3DispTime = 1.0f;
	public const float cUtageOG3DispTimeOption = 3.0f;
	public const float cUtageDispClearTime = 1.5f;
	public const float cUtageDispEndTime = 1.5f;
	public const float cUtageStartTime = 20.0f;

	public const float cUtageStartTimeOption = 5.0f;
	public const float cPushWaitTime = 2.0f;
	public const int cCoinCount = 27;
	public const int cHiScoreNum = 3;
	public const int cMarkRandRange = 9;
	public const int cCoinBuyNum = 3;
	public const int cAchivementNum = 18;
	public enum eOG3Status
	{
		eNormal,
		eMove,
		eMoving,
		eEnd,
	}
	public enum eOption
	{
		eTime,
		eTimeAdd,
		eTimeSub,
		eLongDisp,

		eNum
	}
	public enum eUtageEnd
	{
		eNon,
		eClear,
		eMiss,
	};
	public struct sOpenChr
	{
		private int all;
		private int ungain;
	}
	private const int cDefVer = 1;
	/// <summary>
	/// load reads this as the version default, so a missing version key can be told apart from
	/// cDefVer and forces a reset.
	/// </summary>
	private const int cCheckVer = -1;
	private const int cDefHiScore = 0;
	private const int cDefTotalScore = 0;
	private const int cDefHiTouch = 0;
	private const int cDefTotalTouch = 0;
	private const int cDefCoin = 0;
	private const int cDeffOptionSound = 1;
	private const int cDefItemLevel = 0;
	private const int cDefOG3Level = 0;
	private const int cDefOG3Open = 0;
	private const int cDefAchivementOpen = 0;
	private const int cDefAchivementEnable = 0;
	/// <summary>
	/// Packed as year*10000 + month*100 + day, the same form checkCodeDay compares against, so
	/// reset and a fresh load start with every later day counting as new.
	/// </summary>
	private const int cDefCodeDay = 20131001;
	private const int cDefCodeFlag = 0;

	public const float cBackBtnPosX = -120f;
	public const float cBackBtnPosY = -200f;

	/// <summary>
	/// PlayerPrefs keys. Array entries append their index, so high score slot 2 is stored under
	/// "OG3HiScore2".
	/// </summary>
	private const string cVersionStr = "OG3Version";
	private const string cHiScoreStr = "OG3HiScore";
	private const string cTotalScoreStr = "OG3TotalScore";
	private const string cHiTouchStr = "OG3HiTouch";
	private const string cHiStageStr = "HiStage";
	private const string cTotalTouchStr = "OG3TotalTouch";
	private const string cCoinStr = "OG3Coin";
	private const string cAddCoinStr = "OG3AddCoin";
	private const string cTJCoinStr = "OG3TJCoin";
	private const string cOptionSoundStr = "OG3OptionSound";
	private const string cLevelStr = "OG3Level";
	private const string cOpenStr = "OG3Open";
	private const string cItemStr = "ItemLevel";
	private const string cAchivementOpenStr = "OG3AchivOpen";
	private const string cAchivementEnableStr = "OG3AchivEnable";
	private const string cReviewStr = "OG3Review";
	private const string cCodeDayStr = "OG3CodeDay";
	private const string cCodeFlagStr = "OG3CodeFlag";
	/// <summary>
	/// Session counters: m_AnswerOG3Num indexes m_UtageOG3 for the current question and is cleared
	/// each round, while m_TotalOG3Num counts answers across the whole session.
	/// </summary>
	static private int m_AnswerOG3Num = 0;
	static private int m_TotalPoint;
	static private int m_TotalOG3Num = 0;
	/// <summary>
	/// Handles returned by the ad plugin's show call. A value of 0 means CreateAd has not yet made
	/// that ad.
	/// </summary>
	static private int m_iconAd = 0;
	static private int m_bannerAd = 0;
	/// <summary>
	/// Current round number, used as the index into cAddTime and, through getUtageOG3Num, into
	/// cUtageOG3Num.
	/// </summary>
	static private int m_Utage;
	static private float m_Timer;
	static private eUtageEnd m_End = eUtageEnd.eNon;

	static private int m_Version;
	static private int m_TotalScore;
	static private int m_TotalTouch;
	static private int m_Sound;
	public enum eAchivement
	{
		eTouch,
		eScore,
		eTotalScore,
		eOG3Open,
		eOG3Level5,
		eOG3Level10,
		eOG3Level15,
		eOG3Level20,
		eOG3Level25,
		eOG3Level30,
		eOG3Level35,
		eOG3Level40,
		eOG3Level50,
		eOG3Level60,
		eOG3Level70,
		eOG3Level80,
		eOG3Level90,
		eOG3Level99,

		eNum
	}
	public enum eItem
	{
		eClock, //ワープタイム
		ePudding, //ルーレットタイム
		eShield,  //目印
		eBook,  //さがし
		eMax,
	};
	/// <summary>
	/// One row per eItem. getItemVal returns column 0 when asked for the default, otherwise column
	/// level+1, so a row needs at least cItemLevelMax+2 entries.
	/// </summary>
	static private float[][] cItemVal = new float[][]
	{
		new float[]{0.0f,1.0f,2.0f,3.0f,4.0f,5.0f,6.0f,7.0f,8.0f,9.0f,10.0f},
		new float[]{0.1f,0.2f,0.3f,0.4f,0.5f},
		new float[]{2.0f,1.9f,1.8f,1.7f,1.6f,1.5f,1.4f,1.3f,1.2f,1.1f,1.0f},
		new float[]{2.0f,1.8f,1.6f,1.4f,1.2f,1.0f,0.8f,0.6f,0.4f,0.2f,0.0f},
	};
	/// <summary>
	/// Price of the next upgrade, indexed by the item's current level. The trailing 0 is the entry
	/// read once the item sits at its cItemLevelMax level.
	/// </summary>
	static private int[][] cItemPrice = new int[][]
	{
		new int[]{5000,15000,20000,26000,35000,40000,60000,90000,150000,0},
		new int[]{35000, 90000, 150000, 0},
		new int[]{5000,15000,20000,26000,35000,40000,60000,90000,150000,0},
		new int[]{5000, 15000, 20000, 26000, 35000, 40000, 60000, 90000, 150000, 0},
	};
	/// <summary>
	/// Highest level for each eItem. addItemLevel does not check it, so callers must stop upgrades
	/// here.
	/// </summary>
	static public int[] cItemLevelMax = new int[]{9,3,9,9};
	/// <summary>
	/// getOpenNum selects a row as level/5-1. Column 0 is how many characters setOpenCharacter
	/// picks from all characters, and column 1 is how many it picks from unopened ones. Every row
	/// sums to 3, the length of m_OpenOG3.
	/// </summary>
	static private int[][] cOpenCharacter = new int[][]
	{
		new int[]{3, 0},
		new int[]{3, 0},
		new int[]{2, 1},
		new int[]{1, 2},
		new int[]{3, 0},
	};
	static private int[] cOG3SelectValue = new int[]
	{
		0,
		500,
		1000,
	};
	/// <summary>
	/// One row per eOption, indexed by the level of the eItem with the same index, so eTime reads
	/// the eClock level. Each row has ten columns, covering levels 0 to 9.
	/// </summary>
	static private int[][] cOptionValue = new int[][]
	{
		new int[]{ 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000 },
		new int[]{ 1500, 1500, 1500, 1500, 1500, 1500, 1500, 1500, 1500, 1500 },
		new int[]{ 800, 800, 800, 800, 800, 800, 800, 800, 800, 800 },
		new int[]{ 800, 800, 800, 800, 800, 800, 800, 800, 800, 800 },
	};
	/// <summary>
	/// Seconds added after each round, indexed by round number. With 25 entries, addTimer(int) and
	/// getAddTimer need a round below 25.
	/// </summary>
	static private float[] cAddTime = new float[]
	{
		1.0f,
		1f,2f,
		1f,5f,
		1f,1f,5f,
		1f,1f,5f,
		1f,5f,
		1f,5f,
		2f,2f,2f,2f,2f,2f,2f,2f,2f,2f
	};

	/// <summary>
	/// Characters shown per round, 20 entries. getUtageOG3Num maps rounds past cMaxLevel onto the
	/// last five, and no entry exceeds cOG3UtageMax.
	/// </summary>
	static private int[] cUtageOG3Num = new int[]
	{
		3,
		3,4,
		4,5,4,
		5,6,7,10,
		5,6,7,8,10,
		7,8,8,9,10,
	};
	static public string[] cProductID = new string[]
	{
		"com.elvilor.og3.ogc_50m",
		"com.elvilor.og3.ogc_130m",
	};
	/// <summary>
	/// Symbol alphabet for the ID string. A symbol's position is its digit value, so the 64 entries
	/// make the ID a base-64 number. Reordering or resizing the table invalidates every existing
	/// ID.
	/// </summary>
	static private char[] cTransChar = new char[]
	{
		'd',
		'0','K','1','E','2','3',
		'V','6',
		'k','7','f',
		'X',
		'b','c','e','g',
		'D','h','i','j',
		'n','o','p','q',
		'B','r','s','t','Q','u','v','w',
		'9','x','z',
		'A','y','C',
		'F',
		'4','G','H','I','J','L',
		'a','M',
		'5',
		'N','O','P',
		'm',
		'R','S','T',
		'l',
		'U','W','Y',
		'8',
		'Z',
		'!','?',
	};
	/// <summary>
	/// Offsets added to the nine character-level blocks before encoding, one per block. CreateID
	/// and DecodeID must use the same entry for each block.
	/// </summary>
	static private readonly ulong[] cPandaAdd = new ulong[]
	{
		18000000,
		18700000,
		18300000,
		18100000,
		18600000,
		18400000,
		18900000,
		18200000,
		18500000,
	};
	static private readonly ulong cTransNum = (ulong)cTransChar.Length;

	static public readonly string cPartnerID = "PARTNER_ID";
	static public readonly string cMediaID = "MEDIA_ID";
	static public readonly string[] cSpotID = new string[]
	{
		"SPOT_ID_BANNER",
		"SPOT_ID_ICON",
		"SPOT_ID_INTERSTITIAL",
		"SPOT_ID_WALL",
		"SPOT_ID_POPUP",
	};
	static public readonly string[] cSpotID_add = new string[]
	{
		"SPOT_ID_ADD_POPUP",
		"SPOT_ID_ADD_INTERSTITIAL",
	};
	/// <summary>
	/// Values index cSpotID; eSpotID_add values index cSpotID_add, and eAd and eAddAd alias those
	/// indices.
	/// </summary>
	public enum eSpotID
	{
		banner = 0,
		icon = 1,
		interstitial = 2,
		wall = 3,
		popup = 4,
	}
	public enum eSpotID_add
	{
		popup = 0,
		interstitial = 1,
	}
	public enum eAd
	{
		eCross = eSpotID.interstitial,
		eRectangle = eSpotID.popup,
	}
	public enum eAddAd
	{
		eStartMovie = eSpotID_add.popup,
		eEndMovie = eSpotID_add.interstitial,
	}

	public enum eAdType
	{
		banner = 0,
		icon = 1,
	}

	static public readonly int cFlick = 16;
	static private string m_ID = null;

	/// <summary>
	/// eNon (-1) is also the value reset and load use when no purchase is recorded.
	/// </summary>
	public enum eAddCoin
	{
		eNon = -1,
		e100,
		e200,
		eNum,
	}
	/// <summary>
	/// Parallel to cBuyYen: the same id gives the coin amount and its matching price.
	/// </summary>
	static private int[] cBuyCoin = new int[]
	{
		50000,
		130000,
		3000,
	};
	static private int[] cBuyYen = new int[]
	{
		100,
		200,
		1200,
	};
	/// <summary>
	/// Tier count per eAchivement. Each entry must equal the row count of the matching
	/// cAchivementVal block, because checkAchivementEnable loops up to it.
	/// </summary>
	static private int[] cAchivementSubNum = new int[]
	{
		15,
		15,
		21,
		10,
		4,
		4,
		4,
		4,
		4,
		4,
		4,
		4,
		4,
		4,
		4,
		4,
		4,
		4,
	};

	/// <summary>
	/// Indexed [achievement][tier][column]. Column 0 is the threshold checkAchivementEnable
	/// compares, column 1 is the character level that level achievements require (-1 where unused),
	/// and column 2 is reachable only through getAchivementVal.
	/// </summary>
	static private int[][][] cAchivementVal = new int[][][]
	{
		new int[][]
		{
			new int[]{30,	-1,	500},
			new int[]{45,	-1,	1000},
			new int[]{60,	-1,	1500},
			new int[]{80,	-1,	2000},
			new int[]{85,	-1,	2500},
			new int[]{90,	-1,	3000},
			new int[]{95,	-1,	4000},
			new int[]{100,	-1,	5000},
			new int[]{105,	-1,	6000},
			new int[]{110,	-1,	7000},
			new int[]{115,	-1,	8000},
			new int[]{120,	-1,	9000},
			new int[]{125,	-1,	10000},
			new int[]{130,	-1,	15000},
			new int[]{135,	-1,	20000},
		},
		new int[][]
		{
			new int[]{100,	-1,	1000},
			new int[]{200,	-1,	2000},
			new int[]{300,	-1,	3000},
			new int[]{400,	-1,	4000},
			new int[]{500,	-1,	5000},
			new int[]{600,	-1,	6000},
			new int[]{700,	-1,	7000},
			new int[]{800,	-1,	8000},
			new int[]{900,	-1,	9000},
			new int[]{1000,	-1,	10000},
			new int[]{2000,	-1,	12000},
			new int[]{3000,	-1,	13000},
			new int[]{4000,	-1,	14000},
			new int[]{5000,	-1,	15000},
			new int[]{6000,	-1,	18000},
		},
		new int[][]
		{
			new int[]{200,	-1,	1000},
			new int[]{500,	-1,	1000},
			new int[]{800,	-1,	1000},
			new int[]{1000,	-1,	1500},
			new int[]{1500,	-1,	2000},
			new int[]{2000,	-1,	3000},
			new int[]{3000,	-1,	3500},
			new int[]{4000,	-1,	4000},
			new int[]{5000,	-1,	4500},
			new int[]{6000,	-1,	6000},
			new int[]{8000,	-1,	8000},
			new int[]{10000,	-1,	12000},
			new int[]{15000,	-1,	13000},
			new int[]{20000,	-1,	14000},
			new int[]{30000,	-1,	15000},
			new int[]{45000,	-1,	16000},
			new int[]{60000,	-1,	17000},
			new int[]{80000,	-1,	18000},
			new int[]{100000,	-1,	19000},
			new int[]{150000,	-1,	20000},
			new int[]{250000,	-1,	25000},
		},
		new int[][]
		{
			new int[]{5,	-1,	2500},
			new int[]{10,	-1,	3000},
			new int[]{15,	-1,	3500},
			new int[]{20,	-1,	4000},
			new int[]{25,	-1,	4500},
			new int[]{30,	-1,	5000},
			new int[]{35,	-1,	6000},
			new int[]{40,	-1,	8000},
			new int[]{45,	-1,	10000},
			new int[]{50,	-1,	12000},
		},
		new int[][]
		{
			new int[]{5,	5,	4000},
			new int[]{10,	5,	5000},
			new int[]{25,	5,	6000},
			new int[]{50,	5,	8000},
		},
		new int[][]
		{
			new int[]{5,	10,	5000},
			new int[]{10,	10,	6000},
			new int[]{25,	10,	7000},
			new int[]{50,	10,	10000},
		},
		new int[][]
		{
			new int[]{5,	15,	6000},
			new int[]{10,	15,	7000},
			new int[]{25,	15,	8000},
			new int[]{50,	15,	12000},
		},
		new int[][]
		{
			new int[]{5,	20,	7000},
			new int[]{10,	20,	8000},
			new int[]{25,	20,	9000},
			new int[]{50,	20,	14000},
		},
		new int[][]
		{
			new int[]{5,	25,	8000},
			new int[]{10,	25,	9000},
			new int[]{25,	25,	10000},
			new int[]{50,	25,	16000},
		},
		new int[][]
		{
			new int[]{5,	30,	9000},
			new int[]{10,	30,	10000},
			new int[]{25,	30,	11000},
			new int[]{50,	30,	18000},
		},
		new int[][]
		{
			new int[]{5,	35,	10000},
			new int[]{10,	35,	11000},
			new int[]{25,	35,	12000},
			new int[]{50,	35,	20000},
		},
		new int[][]
		{
			new int[]{5,	40,	11000},
			new int[]{10,	40,	12000},
			new int[]{25,	40,	13000},
			new int[]{50,	40,	22000},
		},
		new int[][]
		{
			new int[]{5,	50,	12000},
			new int[]{10,	50,	13000},
			new int[]{25,	50,	14000},
			new int[]{50,	50,	24000},
		},
		new int[][]
		{
			new int[]{5,	60,	13000},
			new int[]{10,	60,	14000},
			new int[]{25,	60,	15000},
			new int[]{50,	60,	26000},
		},
		new int[][]
		{
			new int[]{5,	70,	14000},
			new int[]{10,	70,	15000},
			new int[]{25,	70,	16000},
			new int[]{50,	70,	28000},
		},
		new int[][]
		{
			new int[]{5,	80,	15000},
			new int[]{10,	80,	16000},
			new int[]{25,	80,	17000},
			new int[]{50,	80,	30000},
		},
		new int[][]
		{
			new int[]{5,	90,	16000},
			new int[]{10,	90,	17000},
			new int[]{25,	90,	18000},
			new int[]{50,	90,	32000},
		},
		new int[][]
		{
			new int[]{5,	99,	17000},
			new int[]{10,	99,	18000},
			new int[]{25,	99,	19000},
			new int[]{50,	99,	34000},
		},
	};
	/// <summary>
	/// Session-only arrays that save never writes. resetOG3 and resetUtageOG3 fill the selection
	/// arrays with -1 to mark empty slots.
	/// </summary>
	static private bool[] m_Option = new bool[(int)eOption.eNum];
	static private int[] m_GameOG3 = new int[cOG3GameNum];
	static private int[] m_UtageOG3 = new int[cOG3UtageMax];
	static private int[] m_OpenOG3 = new int[cOpenOG3SelMax];

	static private eOG3Status[] m_OG3Status = new eOG3Status[cOG3UtageMax];
	static private bool m_OG3New = false;
	/// <summary>
	/// Raised by openOG3 and addAchivementEnable and lowered only by their clear methods, so the
	/// screens can show a "new" marker until it is acknowledged.
	/// </summary>
	static private bool m_AchivementNew = false;

	static private int[] m_ItemLevel = new int[cItemMax];
	static private int[] m_HiScore = new int[cHiScoreNum];
	static private int[] m_HiTouch = new int[cHiScoreNum];
	static private int[] m_HiStage = new int[cHiScoreNum];
	static private int[] m_OG3Level = new int[cOG3Num];
	static private int[] m_OG3Open = new int[cOG3Num];
	/// <summary>
	/// Enable counts achievement tiers earned and Open counts tiers the player has opened.
	/// isAchivementEnable reports when any Enable count is ahead of its Open count.
	/// </summary>
	static private int[] m_AchivementOpen = new int[(int)eAchivement.eNum];
	static private int[] m_AchivementEnable = new int[(int)eAchivement.eNum];

	static private bool m_ad = true;	//コイン広告用

	/// <summary>
	/// Points for a character, indexed by its level. The 20 entries cover levels 0 to 19.
	/// </summary>
	static private int[] cOG3Level2Point = new int[]
	{
		120,	//Lv0->1
		140,
		160,
		180,
		200,
		220,
		240,
		260,
		280,
		300,
		350,
		400,
		450,
		500,
		600,
		700,
		800,
		900,
		1000,
		2000,	//1->20
	};
	/// <summary>
	/// Coins to raise a character from the indexed level to the next. The trailing 0 is the entry
	/// at the top level.
	/// </summary>
	static private int[] cOG3LevelUpCoin = new int[]
	{
		1000,	//Lv0->1
		2000,
		4000,
		6000,
		8000,
		10000,
		15000,
		20000,
		25000,
		30000,
		35000,
		40000,
		45000,
		50000,
		60000,
		70000,
		80000,
		100000,
		200000,	//1->20
		0,
	};

	static private int m_Review;
	static private int m_CodeDay;
	/// <summary>
	/// Bitmask. Bit n is set once a checkCodeDay call with flag n has returned true, which stops
	/// that window from paying out twice.
	/// </summary>
	static private int m_CodeFlag = cDefCodeFlag;

	/// <summary>
	/// One-slot handoffs between scenes. -1 and 0 are the empty values the pop methods restore.
	/// </summary>
	static private int m_PushYakata = -1;
	static private int m_ResultScore = 0;

	/// <summary>
	/// Works only in memory; callers persist the result with save(). The seeded tables (scores
	/// 10,5,1; touches 3,2,1; stages 1) equal load's fallback values, so a new profile looks the
	/// same on either path.
	/// </summary>
	public static void reset()
	{
		m_Version = cDefVer;
		for(int i = 0; i < cHiScoreNum; ++i)
		{
			m_HiTouch[i] = cHiScoreNum - i;
			m_HiStage[i] = 1;
		}
		m_HiScore[0] = 10;
		m_HiScore[1] = 5;
		m_HiScore[2] = 1;
		m_TotalScore = cDefTotalScore;
		m_TotalTouch = cDefTotalTouch;
		m_Coin = cDefCoin;
		m_AddCoin = (int)eAddCoin.eNon;
		m_TJ_Coin = 0;

		m_Sound = cDeffOptionSound;

		for(int i = 0; i < cItemMax; ++i)
		{
			m_ItemLevel[i] = cDefItemLevel;
		}
		for(int i = 0; i < cOG3Num; ++i)
		{
			m_OG3Level[i] = cDefOG3Level;
			m_OG3Open[i] = cDefOG3Open;
		}
		for(int i = 0; i < (int)eAchivement.eNum; ++i)
		{
			m_AchivementOpen[i] = cDefAchivementOpen;
			m_AchivementEnable[i] = cDefAchivementEnable;
		}
		m_Review = 0;
		m_CodeDay = cDefCodeDay;
		m_CodeFlag = cDefCodeFlag;
	}
	/// <summary>
	/// Resets everything, grants one tier of the touch achievement and raises the new-achievement
	/// flag, then persists the result.
	/// </summary>
	public static void delete()
	{
		reset();
		addAchivementEnable(eAchivement.eTouch);
		save();
	}

	/// <summary>
	/// Each key falls back to the same default reset uses, so a missing key reads as a fresh value.
	/// </summary>
	public static void load()
	{
		m_Version = PlayerPrefs.GetInt(cVersionStr, cCheckVer);
		for(int i = 0; i < cHiScoreNum; ++i)
		{
			m_HiTouch[i] = PlayerPrefs.GetInt(cHiTouchStr + i.ToString(), cHiScoreNum - i);
			m_HiStage[i] = PlayerPrefs.GetInt(cHiStageStr + i.ToString(), 1);
		}
		m_HiScore[0] = PlayerPrefs.GetInt(cHiScoreStr+"0", 10);
		m_HiScore[1] = PlayerPrefs.GetInt(cHiScoreStr+"1", 5);
		m_HiScore[2] = PlayerPrefs.GetInt(cHiScoreStr+"2", 1);
		m_TotalScore = PlayerPrefs.GetInt(cTotalScoreStr, cDefTotalScore);
		m_TotalTouch = PlayerPrefs.GetInt(cTotalTouchStr, cDefTotalTouch);
		m_Coin = PlayerPrefs.GetInt(cCoinStr, cDefCoin);
		m_AddCoin = PlayerPrefs.GetInt(cAddCoinStr, (int)eAddCoin.eNon);
		m_TJ_Coin = PlayerPrefs.GetInt(cTJCoinStr, 0);
		m_Sound = PlayerPrefs.GetInt(cOptionSoundStr, cDeffOptionSound);

		for(int i = 0; i < cItemMax; ++i)
		{
			m_ItemLevel[i] = PlayerPrefs.GetInt(cItemStr + i.ToString(), cDefItemLevel);
		}
		for(int i = 0; i < cOG3Num; ++i)
		{
			m_OG3Level[i] = PlayerPrefs.GetInt(cLevelStr + i.ToString(), cDefOG3Level);
			m_OG3Open[i] = PlayerPrefs.GetInt(cOpenStr + i.ToString(), cDefOG3Open);
		}
		for(int i = 0; i < (int)eAchivement.eNum; ++i)
		{
			m_AchivementOpen[i] = PlayerPrefs.GetInt(cAchivementOpenStr + i.ToString(), cDefAchivementOpen);
			m_AchivementEnable[i] = PlayerPrefs.GetInt(cAchivementEnableStr + i.ToString(), cDefAchivementEnable);
		}
		m_Review = PlayerPrefs.GetInt(cReviewStr, 0);
		m_CodeDay = PlayerPrefs.GetInt(cCodeDayStr, cDefCodeDay);
		m_CodeFlag = PlayerPrefs.GetInt(cCodeFlagStr, cDefCodeFlag);
		// A missing version key reads as cCheckVer. Any version other than cDefVer is also
		// discarded, so a layout change wipes old data rather than misreading it.
		if((m_Version == cCheckVer)||(m_Version != cDefVer))
		{
			reset();
			save();
		}
	}
	/// <summary>
	/// Writes every persisted field. In-memory changes from methods that don't call this (item
	/// levels, character levels, code flags, review) last only until the next save.
	/// </summary>
	public static void save()
	{
		PlayerPrefs.SetInt(cVersionStr, m_Version);
		for(int i = 0; i < cHiScoreNum; ++i)
		{
			PlayerPrefs.SetInt(cHiScoreStr+i.ToString(), m_HiScore[i]);
			PlayerPrefs.SetInt(cHiTouchStr + i.ToString(), m_HiTouch[i]);
			PlayerPrefs.SetInt(cHiStageStr + i.ToString(), m_HiStage[i]);
		}
		PlayerPrefs.SetInt(cTotalScoreStr, m_TotalScore);
		PlayerPrefs.SetInt(cTotalTouchStr, m_TotalTouch);
		PlayerPrefs.SetInt(cCoinStr, m_Coin);
		PlayerPrefs.SetInt(cAddCoinStr, m_AddCoin);
		PlayerPrefs.SetInt(cTJCoinStr, m_TJ_Coin);
		PlayerPrefs.SetInt(cOptionSoundStr, m_Sound);

		for(int i = 0; i < cItemMax; ++i)
		{
			PlayerPrefs.SetInt(cItemStr + i.ToString(), m_ItemLevel[i]);
		}
		for(int i = 0; i < cOG3Num; ++i)
		{
			PlayerPrefs.SetInt(cLevelStr + i.ToString(), m_OG3Level[i]);
			PlayerPrefs.SetInt(cOpenStr + i.ToString(), m_OG3Open[i]);
		}
		for(int i = 0; i < (int)eAchivement.eNum; ++i)
		{
			PlayerPrefs.SetInt(cAchivementOpenStr + i.ToString(), m_AchivementOpen[i]);
			PlayerPrefs.SetInt(cAchivementEnableStr + i.ToString(), m_AchivementEnable[i]);
		}
		PlayerPrefs.SetInt(cReviewStr, m_Review);
		PlayerPrefs.SetInt(cCodeDayStr, m_CodeDay);
		PlayerPrefs.SetInt(cCodeFlagStr, m_CodeFlag);
	}
	/// <summary>
	/// Dates are packed as Y*10000 + M*100 + D. Because month*100+day stays below 10000, packed
	/// values order like dates: a start of month 12 day 30 with len 3 gives Y*10000+1230 to
	/// (Y+1)*10000+102, both ends inclusive.
	/// </summary>
	public static bool checkCodeDay(int year, int month, int day, int len, int flag)
	{
		int now;
		int start;
		int end;
		DateTime begin_dt = new DateTime(year,month,day);
		DateTime end_dt = new DateTime(year,month,day);
		end_dt = end_dt.AddDays(len);
		start = begin_dt.Year * cOpenOG3BonusCoin * cOpenOG3BonusCoin + begin_dt.Month * cOpenOG3BonusCoin + begin_dt.Day;
		end = end_dt.Year * cOpenOG3BonusCoin * cOpenOG3BonusCoin + end_dt.Month * cOpenOG3BonusCoin + end_dt.Day;
		now = System.DateTime.Now.Year * cOpenOG3BonusCoin * cOpenOG3BonusCoin + System.DateTime.Now.Month * cOpenOG3BonusCoin + System.DateTime.Now.Day;
		// Each flag bit can succeed once. The bit is set only in memory, so save() must follow for
		// it to survive a restart.
		if((m_CodeFlag & (1 << flag)) == 0)
		{
			if((now >= start)&&(now <= end))
			{
				m_CodeFlag |= (1 << flag);
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Returns true only on the exact packed day, and only if m_CodeDay is older. It then records
	/// that day so repeat calls the same day return false.
	/// </summary>
	public static bool checkCodeDay(int year, int month, int day)
	{
		int now;
		int setDay;
		now = System.DateTime.Now.Year * cOpenOG3BonusCoin * cOpenOG3BonusCoin + System.DateTime.Now.Month * cOpenOG3BonusCoin + System.DateTime.Now.Day;
		setDay = year * cOpenOG3BonusCoin * cOpenOG3BonusCoin + month * cOpenOG3BonusCoin + day;
		if((m_CodeDay < setDay)&&(now == setDay))
		{
			m_CodeDay = setDay;
			return true;
		}
		return false;
	}

	public static bool isReview()
	{
		if(m_Review == 0)
		{
			return false;
		}
		return true;
	}
	public static void setReview()
	{
		m_Review = 1;
	}
	static public int getCoin()
	{
		return m_Coin;
	}
	static private int m_Coin;
	static private int m_GameCoin;
	static private int m_AddCoin;
	static private int m_TJ_Coin;
	static public eAddCoin getAddCoin()
	{
		return (eAddCoin)m_AddCoin;
	}
	public static void setAddCoin(eAddCoin id)
	{
		m_AddCoin = (int)id;
		save();
	}
	static public int getTJCoin()
	{
		return m_TJ_Coin;
	}
	public static void clearTJCoin()
	{
		m_TJ_Coin = 0;
		save();
	}
	/// <summary>
	/// The same amount is also added to the total score. Both values are capped at 999999999, and
	/// every call writes to PlayerPrefs.
	/// </summary>
	public static void addCoin(int val)
	{
		m_Coin += val;
		if(m_Coin >= 999999999)
		{
			m_Coin = 999999999;
		}
		m_TotalScore += val;
		if(m_TotalScore >= 999999999)
		{
			m_TotalScore = 999999999;
		}
		save();
	}
	/// <summary>
	/// m_TJ_Coin is replaced, not added to, so it holds only the latest amount until clearTJCoin.
	/// </summary>
	public static void addTJCoin(int val)
	{
		m_TJ_Coin = val;
		addCoin(val);
	}
	/// <summary>
	/// Floors at 0, so a charge larger than the balance removes only what is there.
	/// </summary>
	public static void subCoin(int val)
	{
		m_Coin -= val;
		if(m_Coin < 0)
		{
			m_Coin = 0;
		}
		save();
	}
	/// <summary>
	/// Sums the cost of each enabled option at its current level. Example: eTime and eLongDisp on,
	/// other options off, gives 1000+800 = 1800, and the coins are deducted only when sub is true.
	/// </summary>
	public static int getPayCoin(bool sub)
	{
		int val = 0;
		for(int i = 0; i < (int)eOption.eNum; ++i)
		{
			if(isOption((eOption)i))
			{
				val += getOptionValue(i);
			}
		}
		if(sub == true)
		{
			subCoin(val);
		}
		return val;
	}

	static public int getHiScore(int id)
	{
		return m_HiScore[id];
	}
	static public int getHiTouch(int id)
	{
		return m_HiTouch[id];
	}
	static public int getHiStage(int id)
	{
		return m_HiStage[id];
	}
	/// <summary>
	/// Updates three independent descending top-3 tables. Returns true if any new value took first
	/// place in any table.
	/// </summary>
	static public bool setHiScore(int score, int touch, int stage)
	{
		bool first = false;
		for(int i = 0; i < cHiScoreNum; ++i)
		{
			// The comparison is strict, so a value tied with a slot goes below it. Example: scores
			// 10,5,1 with a new 7 become 10,7,5, and the 1 drops off.
			if(m_HiScore[i] < score)
			{
				if(i == 0)
				{
					first = true;
				}
				for(int j = cHiScoreNum - 1; j > i; j--)
				{
					m_HiScore[j] = m_HiScore[j-1];
				}
				m_HiScore[i] = score;
				break;
			}
		}
		for(int i = 0; i < cHiScoreNum; ++i)
		{
			if(m_HiTouch[i] < touch)
			{
				if(i == 0)
				{
					first = true;
				}
				for(int j = cHiScoreNum - 1; j > i; j--)
				{
					m_HiTouch[j] = m_HiTouch[j-1];
				}
				m_HiTouch[i] = touch;
				break;
			}
		}
		for(int i = 0; i < cHiScoreNum; ++i)
		{
			if(m_HiStage[i] < stage)
			{
				if(i == 0)
				{
					first = true;
				}
				for(int j = cHiScoreNum - 1; j > i; j--)
				{
					m_HiStage[j] = m_HiStage[j-1];
				}
				m_HiStage[i] = stage;
				break;
			}
		}
		return first;
	}
	static public void addTotalScore(int score)
	{
	}
	static public void addTotalTouch(int touch)
	{
		m_TotalTouch += touch;
	}
	static public void switchSound()
	{
		if(m_Sound == 1)
		{
			m_Sound = 0;
		}else
		{
			m_Sound = 1;
		}
		save();
	}
	static public bool isSound()
	{
		if(m_Sound == 1)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Session-only toggle: resetOG3 turns every option off, and save doesn't store options.
	/// </summary>
	static public void switchOption(eOption option)
	{
		if(m_Option[(int)option] == true)
		{
			m_Option[(int)option] = false;
		}else
		{
			m_Option[(int)option] = true;
		}
	}
	static public bool isOption(eOption option)
	{
		return m_Option[(int)option];
	}
	static public int getOptionValue(eOption option)
	{
		return(cOptionValue[(int)option][m_ItemLevel[(int)option]]);
	}
	/// <summary>
	/// Same lookup by raw index; getPayCoin uses it to loop over every option.
	/// </summary>
	static public int getOptionValue(int option)
	{
		return(cOptionValue[option][m_ItemLevel[option]]);
	}

	static public bool isOpenOG3(int id)
	{
		if(m_OG3Open[id] == 1)
		{
			return true;
		}
		return false;
	}
	static public int getOpenedOG3Num()
	{
		int num = 0;
		for(int i = 0; i < cOG3Num; ++i)
		{
			if(isOpenOG3(i))
			{
				++num;
			}
		}
		return num;
	}
	/// <summary>
	/// The new flag goes up only on a character's first opening, so calling this again for an
	/// opened character changes nothing visible.
	/// </summary>
	public static void openOG3(int id)
	{
		if(m_OG3Open[id] == 0)
		{
			m_OG3New = true;
		}
		m_OG3Open[id] = 1;
		save();
	}
	public static int getOG3Level(int id)
	{
		return m_OG3Level[id];
	}
	/// <summary>
	/// No cap and no save here. Recomputing level achievements after each increment keeps tier
	/// counts in step with levels.
	/// </summary>
	public static void addOG3Level(int id)
	{
		m_OG3Level[id]++;
		checkAchivementEnableOG3();
	}
	public static int getOG3LevelUpCoin(int level)
	{
		return cOG3LevelUpCoin[level];
	}
	/// <summary>
	/// True if any opened character is below level 5; unopened characters are ignored.
	/// </summary>
	public static bool isOG3LessEqualLevel5()
	{
		bool enable = false;
		for(int i = 0; i < cOG3Num; ++i)
		{
			if(isOpenOG3(i))
			{
				if(getOG3Level(i) < 5)
				{
					enable = true;
					break;
				}
			}
		}
		return enable;
	}
	/// <summary>
	/// Clears the session before setOG3. -1 marks the game pool and unlock slots as empty.
	/// </summary>
	public static void resetOG3()
	{
		for(int i = 0; i < (int)eOption.eNum; ++i)
		{
			m_Option[i] = false;
		}

		for(int i = 0; i < cOG3GameNum; ++i)
		{
			m_GameOG3[i] = -1;
		}
		for(int i = 0; i < cOpenOG3SelNum; ++i)
		{
			m_OpenOG3[i] = -1;
		}
		resetUtageOG3();
	}
	private static void resetUtageOG3()
	{
		for(int i = 0; i < cOG3UtageMax; ++i)
		{
			m_UtageOG3[i] = -1;
			m_OG3Status[i] = eOG3Status.eNormal;
		}
		m_AnswerOG3Num = 0;
		m_End = eUtageEnd.eNon;
	}
	/// <summary>
	/// Picks cOG3GameNum distinct characters by drawing and rejecting repeats, so cOG3GameNum must
	/// not exceed cOG3Num or the loop never ends. It also starts round 0 with cUtageStartTime
	/// seconds.
	/// </summary>
	static public void setOG3()
	{
		bool dub;
		for(int i = 0; i < cOG3GameNum;)
		{
			m_GameOG3[i] = UnityEngine.Random.Range(0, cOG3Num);
			dub = false;
			for(int j = 0; j < i; ++j)
			{
				if(m_GameOG3[j] == m_GameOG3[i])
				{
					dub = true;
					break;
				}
			}
			if(!dub)	i++;
		}
		m_Utage = 0;
		m_Timer = cUtageStartTime;
		m_TotalOG3Num = 0;
	}
	/// <summary>
	/// Draws only from m_GameOG3, so a round's characters are a subset of the session pool. Pool
	/// entries are distinct and repeats are rejected, so all cOG3UtageMax slots are filled with
	/// different characters; setOG3 must run first.
	/// </summary>
	static public void setUtageOG3	()
	{
		resetUtageOG3();
		bool dub;
		for(int i = 0; i < cOG3UtageMax;)
		{
			m_UtageOG3[i] = m_GameOG3[UnityEngine.Random.Range(0, cOG3GameNum)];
			dub = false;
			for(int j = 0; j < i; ++j)
			{
				if(m_UtageOG3[j] == m_UtageOG3[i])
				{
					dub = true;
					break;
				}
			}
			if(!dub)	i++;
		}
	}
	public static int getSelectOG3Value(int num)
	{
		return cOG3SelectValue[num];
	}
	public static int getOpenOG3(int id)
	{
		return m_OpenOG3[id];
	}

	public static int getUtage()
	{
		return m_Utage;
	}
	public static void addUtage()
	{
		m_Utage++;
	}
	public static int getUtageOG3(int id)
	{
		return m_UtageOG3[id];
	}
	static public float getTime()
	{
		return m_Timer;
	}
	/// <summary>
	/// Clamps at 0 so an overshooting penalty leaves the timer empty, not negative.
	/// </summary>
	static public void subTimer(float val)
	{
		m_Timer -= val;
		if(m_Timer < 0.0f)
		{
			m_Timer = 0.0f;
		}
	}
	/// <summary>
	/// Caps the timer at 99 seconds.
	/// </summary>
	static public void addTimer(float val)
	{
		m_Timer += val;
		if(m_Timer > 99.0f)
		{
			m_Timer = 99.0f;
		}
	}
	static public void addTimer(int utage)
	{
		addTimer(cAddTime[utage]);
	}
	static public float getAddTimer(int utage)
	{
		return cAddTime[utage];
	}

	/// <summary>
	/// Moves the current question on by one and counts it for the session.
	/// </summary>
	static public bool doAnswer()
	{
		bool utage = false;

		++m_AnswerOG3Num;
		m_TotalOG3Num++;
		return utage;
	}
	/// <summary>
	/// Rounds above cMaxLevel cycle through indices 15 to 19. Example: round 23 gives 23%5+15 = 18,
	/// so 9 characters; round 20 gives index 15, so 7.
	/// </summary>
	public static int getUtageOG3Num()
	{
		if(m_Utage > cMaxLevel)
		{
			return cUtageOG3Num[(m_Utage%5) + (cMaxLevel-4)];
		}
		return cUtageOG3Num[m_Utage];
	}
	/// <summary>
	/// Valid only while fewer than cOG3UtageMax answers have been given this round.
	/// </summary>
	static public int getNowOG3()
	{
		return m_UtageOG3[m_AnswerOG3Num];
	}
	static public int getAnswer()
	{
		return m_AnswerOG3Num;
	}
	static public int getTotalScore()
	{
		return m_TotalScore;
	}
	static public int getTotalOG3Num()
	{
		return m_TotalOG3Num;
	}
	static public int getAnswerSelectedOG3(int id)
	{
		return 0;
	}

	public static int getOG3Point(int id)
	{
		return cOG3Level2Point[m_OG3Level[id]];
	}
	public static eOG3Status getOG3Status(int id)
	{
		return m_OG3Status[id];
	}
	public static void setOG3Status(int id, eOG3Status status)
	{
		m_OG3Status[id] = status;
	}
	/// <summary>
	/// Every one of the cOG3UtageMax status slots must be eEnd, not just the ones the round uses.
	/// </summary>
	public static bool isAllOG3End()
	{
		bool all = true;
		for(int i = 0; i < cOG3UtageMax; ++i)
		{
			if(m_OG3Status[i] != eOG3Status.eEnd)
			{
				all = false;
				break;
			}
		}
		return all;
	}
	public static void setEnd(eUtageEnd end)
	{
		m_End = end;
	}
	public static eUtageEnd getEnd()
	{
		return m_End;
	}

	public static bool isOG3New()
	{
		return m_OG3New;
	}
	public static void clearOG3New()
	{
		m_OG3New = false;
	}
	public static void CallbackSignIn(bool result)
	{
	}

	public static int getBuyCoin(int id)
	{
		return cBuyCoin[id];
	}
	public static int getBuyYen(int id)
	{
		return cBuyYen[id];
	}

	public static int getAchivementNum(eAchivement id)
	{
		return cAchivementSubNum[(int)id];
	}
	public static int getAchivementVal(eAchivement id, int no, int sub)
	{
		int val = cAchivementVal[(int)id][no][sub];
		return val;
	}
	public static int getAchivementOpen(eAchivement id)
	{
		return m_AchivementOpen[(int)id];
	}
	public static void addAchivementOpen(eAchivement id)
	{
		m_AchivementOpen[(int)id]++;
	}
	public static int getAchivementEnable(eAchivement id)
	{
		return m_AchivementEnable[(int)id];
	}
	static private void addAchivementEnable(eAchivement id)
	{
		m_AchivementEnable[(int)id]++;
		m_AchivementNew = true;
	}
	public static bool isAchivementNew()
	{
		return m_AchivementNew;
	}
	public static void clearAchivementNew()
	{
		m_AchivementNew = false;
	}

	/// <summary>
	/// True when some achievement has earned more tiers than have been opened.
	/// </summary>
	public static bool isAchivementEnable()
	{
		bool enable = false;
		int open;
		int rel;
		for(int id = 0; id < (int)eAchivement.eNum; ++id)
		{
			open = getAchivementOpen((eAchivement)id);
			rel = getAchivementEnable((eAchivement)id);
			if(rel > open)
			{
				enable = true;
				break;
			}
		}
		return enable;
	}
	/// <summary>
	/// Starts at the tiers already earned and adds one for each later tier whose column-0 threshold
	/// is at most val. Example: eOG3Level5 with 1 tier earned and val 12 passes tier 1 (10) but not
	/// tier 2 (25), leaving 2.
	/// </summary>
	static private void checkAchivementEnable(eAchivement id, int val)
	{
		int num = getAchivementEnable(id);
		for(int i = num; i < getAchivementNum(id); ++i)
		{
			if(getAchivementVal(id, i, 0) <= val)
			{
				addAchivementEnable(id);
			}
		}
	}
	/// <summary>
	/// Column 1 of tier 0 holds the required level for each level achievement. A character counts
	/// when its level is at least that minus one, so eOG3Level5 counts characters at level 4 or
	/// higher.
	/// </summary>
	static private void checkAchivementEnableOG3()
	{
		int val;
		for(int id = (int)(eAchivement.eOG3Level5); id <= (int)(eAchivement.eOG3Level99); ++id)
		{
			eAchivement achivId = (eAchivement)(id);
			val = getAchivementVal(achivId, 0, 1);
			int num = 0;
			for(int j = 0; j < cOG3Num; ++j)
			{
				if(getOG3Level(j) >= (val - 1))
				{
					num++;
				}
			}
			checkAchivementEnable(achivId, num);
		}
	}

	/// <summary>
	/// Stores one id for the next scene to take. popYakata returns it and sets -1, so a second pop
	/// reports nothing waiting.
	/// </summary>
	public static void pushYakata(int id)
	{
		m_PushYakata = id;
	}
	public static int popYakata()
	{
		int id = m_PushYakata;
		m_PushYakata = -1;
		return id;
	}

	public static void pushResult(int score)
	{
		m_ResultScore = score;
	}
	public static int popResult()
	{
		int score = m_ResultScore;
		m_ResultScore = 0;
		return score;
	}

	/// <summary>
	/// The round number plus one, capped at 20, picks the cOpenCharacter row. The round must be at
	/// least 4, because a level below 5 makes level/5-1 negative.
	/// </summary>
	static public int getOpenNum(int index)
	{
		int level;
		int rest;

		level = m_Utage + 1;
		rest = 0;
		if(level >= 20)
		{
			level = 20;
		}
		for(int i = 0; i < Status.cOG3Num; ++i)
		{
			rest += m_OG3Open[i];
		}

		// Each special case keeps setOpenCharacter's unopened-pick loop finite. With one character
		// left, row 2 asks for only one unopened pick. With all open, row 4 asks for none.
		if(rest == 51 && level == 20)//全部開放していないと、0解放は発生しない
		{
			level = 15;
		}else if(rest == Status.cOG3Num)
		{
			level = 25;
		}
		// Example: round 9 gives level 10, so row 1 and {3,0}. With 51 open at level 20, row 2
		// gives {2,1}.
		return cOpenCharacter[level/5-1][index];
	}
	/// <summary>
	/// Fills m_OpenOG3 with the unopened picks first, then the unrestricted ones, all distinct. The
	/// loops retry until each count is met, so the counts from getOpenNum must be reachable.
	/// </summary>
	public static void setOpenCharacter()
	{
		int num = 0;
		bool dub;
		int cnt = getOpenNum(1);
		while(cnt != 0)
		{
			m_OpenOG3[num] = UnityEngine.Random.Range(0, Status.cOG3Num);
			dub = false;
			// An opened character is rejected and redrawn, because this pass is for unopened ones
			// only.
			if(isOpenOG3(m_OpenOG3[num]))
			{
			}else
			{
				for(int j = 0; j < num; ++j)
				{
					if(m_OpenOG3[j] == m_OpenOG3[num])
					{
						dub = true;
						break;
					}
				}
				if(!dub)
				{
					num++;
					cnt--;
				}
			}
		}
		// These picks may be opened or not; they only have to differ from every slot already
		// filled.
		cnt = getOpenNum(0);
		while(cnt != 0)
		{
			m_OpenOG3[num] = UnityEngine.Random.Range(0, Status.cOG3Num);
			dub = false;
			for(int j = 0; j < num; ++j)
			{
				if(m_OpenOG3[j] == m_OpenOG3[num])
				{
					dub = true;
					break;
				}
			}
			if(!dub)
			{
				num++;
				cnt--;
			}
		}

		// Swaps each slot with a random one so the unopened picks don't always sit in the first
		// positions.
		for(int i = 0; i < num; ++i)
		{
			int swap = UnityEngine.Random.Range(0, num);
			int tmp = m_OpenOG3[i];
			m_OpenOG3[i] = m_OpenOG3[swap];
			m_OpenOG3[swap] = tmp;
		}
	}
	public static int getOpenCharacter(int num)
	{
		return m_OpenOG3[num];
	}

	public static int getGameCoin()
	{
		return m_GameCoin;
	}
	/// <summary>
	/// Session coin count, capped at 9999999 and never saved. resetGameCoin clears it.
	/// </summary>
	public static void addGameCoin(int coin)
	{
		m_GameCoin += coin;
		if(m_GameCoin >= 9999999)
		{
			m_GameCoin = 9999999;
		}
	}
	public static void resetGameCoin()
	{
		m_GameCoin = 0;
	}
	/// <summary>
	/// Example: eShield at level 0 returns column 1, so 1.9; def returns column 0, 2.0. ePudding at
	/// its top level 3 reads column 4, its last entry.
	/// </summary>
	static public float getItemVal(eItem item, bool def=false)
	{
		if(def)
		{
			return (cItemVal[(int)item][0]);
		}
		return (cItemVal[(int)item][m_ItemLevel[(int)item] + 1]);
	}
	/// <summary>
	/// Example: eClock at level 2 costs 20000.
	/// </summary>
	static public int getItemPrice(eItem item)
	{
		return (cItemPrice[(int)item][m_ItemLevel[(int)item]]);
	}
	static public int getItemLevel(eItem item)
	{
		return (m_ItemLevel[(int)item]);
	}
	static public void addItemLevel(eItem item)
	{
		m_ItemLevel[(int)item]++;
	}

	/// <summary>
	/// Fixed layout: items at 0 (3 symbols), high scores at 3, 7 and 11 (4 each), total score at 15
	/// (5), touches at 20 (7), stages at 27 (5), coins at 32 (5), nine character blocks from 37 (5
	/// each), and a checksum from 82 to the end. Returns true when the checksum matches.
	/// </summary>
	public static bool DecodeID(string str, bool isSave = false)
	{
		int idx = 0;
		ulong val = 0;
		ulong tmpSum = 0;
		// 82 fixed symbols plus at least one checksum symbol.
		if((str == null)||(str.Length < 77 + 5 + 1))
		{
			return false;
		}
		// Every symbol is checked against the alphabet up front, so GetCodeToInt can't return -1
		// during decoding.
		for(int i = 0; i < str.Length; ++i)
		{
			if(Array.IndexOf(cTransChar, str[i]) < 0)
			{
				return false;
			}
		}
		char[] tmpChar = str.ToCharArray();

		{//アイテム
			idx = 0;
			// Four 4-bit item levels packed over an offset of 10000.
			val = Decode(10000, 3, tmpChar, idx);
			DecodeMulti(ref m_ItemLevel, 4, val, isSave);
			tmpSum += val;
		}
		{//ハイスコア
			for(int i = 0; i < 3; ++i)
			{
				idx = 3 + (i * 4);
				// Each high score slot has its own offset: 4550000, 4900000, 5250000.
				ulong add = 4550000 + (ulong)(350000 * i);
				val = Decode(add, 4, tmpChar, idx);
				tmpSum += val;
				if(isSave)
				{
					m_HiScore[i] = (int)val;
				}
			}
		}
		{//トータルスコア
			idx = 15;
			val = Decode(70000000, 5, tmpChar, idx);
			tmpSum += val;
			if(isSave)
			{
				m_TotalScore = (int)val;
			}
		}
		{//ハイタッチ数
			idx = 20;
			// Three 14-bit touch counts in one 7-symbol field.
			val = Decode(270000000000, 7, tmpChar, idx);
			tmpSum += val;
			DecodeMulti(ref m_HiTouch, 14, val, isSave);
		}
		{//ステージ
			idx = 27;
			val = Decode(18000000, 5, tmpChar, idx);
			tmpSum += val;
			DecodeMulti(ref m_HiStage, 10, val, isSave);
		}
		{//コイン
			idx = 32;
			val = Decode(50000000, 5, tmpChar, idx);
			tmpSum += val;
			if(isSave)
			{
				m_Coin = (int)val;
			}
		}
		// Eight blocks of six characters each cover characters 0 to 47, one 5-bit slot per
		// character.
		for(int i = 0; i < 8; ++i)
		{//オリジナル３レベル
			idx = 37 + (i * 5);
			int offs = (i * 6);
			val = Decode(cPandaAdd[i], 5, tmpChar, idx);
			DecodeMulti(5, val, 6, offs, isSave);
			tmpSum += val;
		}
		{//オリジナル３レベル
			// The last block holds the remaining 4 characters. It is left out of tmpSum, just as
			// CreateID leaves it out of the checksum.
			idx = 77;
			val = Decode(cPandaAdd[8], 5, tmpChar, idx);
			DecodeMulti(5, val, (cOG3Num - (8 * 6)), (8 * 6), isSave);
		}

		if(isSave)
		{
			save();
		}

		// The checksum is the sum of the offset-free field values.
		idx = 77 + 5;
		val = Decode(tmpChar, idx);
		return (tmpSum == val);
	}
	static public string GetID()
	{
		return(m_ID);
	}
	/// <summary>
	/// Writes the fields in DecodeID's order with the same offsets. GetCodeChar doesn't pad, so the
	/// offsets are what keep each field at its fixed width. Example: item values span 10000 to
	/// 75535, always between 64^2 and 64^3, so always 3 symbols.
	/// </summary>
	public static void CreateID()
	{
		m_ID = string.Empty;
		ulong returnVal = 0;
		ulong max = 0;
		{
			returnVal = Code(10000, 4, 4, m_ItemLevel);
			m_ID += GetCodeChar(returnVal);
			max += returnVal - 10000;
		}
		for(int i = 0; i < 3; ++i)
		{
			ulong add = (ulong)(4550000 + (350000 * i));
			returnVal = Code(add, m_HiScore[i]);
			m_ID += GetCodeChar(returnVal);
			max += returnVal - add;
		}
		{
			returnVal = Code(70000000, m_TotalScore);
			m_ID += GetCodeChar(returnVal);
			max += returnVal - 70000000;
		}
		{
			returnVal = Code(270000000000, 14, 3, m_HiTouch);
			m_ID += GetCodeChar(returnVal);
			max += returnVal - 270000000000;
		}
		{
			returnVal = Code(18000000, 10, 3, m_HiStage);
			m_ID += GetCodeChar(returnVal);
			max += returnVal - 18000000;
		}
		{
			returnVal = Code(50000000, m_Coin);
			m_ID += GetCodeChar(returnVal);
			max += returnVal - 50000000;
		}
		for(int i = 0; i < 8; ++i)
		{
			int offs = (i * 6);
			returnVal = CodeCharacter(cPandaAdd[i], 6, offs);
			m_ID += GetCodeChar(returnVal);
			max += returnVal - cPandaAdd[i];
		}
		returnVal = CodeCharacter(cPandaAdd[8], (cOG3Num - (8 * 6)), (8 * 6));
		m_ID += GetCodeChar(returnVal);
		// The checksum is appended last and has no fixed width; DecodeID reads it through to the
		// end of the string.
		m_ID += GetCodeChar(max);
	}

	/// <summary>
	/// Linear search of the alphabet. -1 plus a warning means the symbol isn't in it.
	/// </summary>
	private static int GetCodeToInt(char code)
	{
		int no = -1;
		for(int i = 0; i < cTransChar.Length; ++i)
		{
			if (cTransChar[i] == code)
			{
				no = i;
				break;
			}
		}
		if(no == -1)
		{
			Debug.LogWarning("GetCodeToInt() 対応していない文字です");
		}
		return no;
	}

	/// <summary>
	/// Produces base-64 digits, least significant first, then reverses them. Example: 10000 =
	/// 2*4096 + 28*64 + 16, giving the symbols at indices 2, 28 and 16 in that order.
	/// </summary>
	private static string GetCodeChar(ulong val)
	{
		ulong surplus = 0;
		string str = null;
		while(true)
		{
			if(val >= cTransNum) {
				surplus = val % cTransNum;
				str += cTransChar[surplus];
				val /= cTransNum;
			}
			else
			{
				str += cTransChar[val];
				break;
			}
		}

		char[] tmp = str.ToCharArray();
		Array.Reverse(tmp);
		return (new string(tmp));
	}

	/// <summary>
	/// Puts data[i] into a bit-wide slot at i*bit. Example: levels {2,1,0,3} with bit 4 give 2 + 16
	/// + 0 + 12288 = 12306, plus 10000 = 22306.
	/// </summary>
	private static ulong Code(ulong add, int bit, int times, int[] data)
	{
		ulong val = add;
		for( int i=0; i<times; ++i ){
			// The & 0x3F keeps the shift count within 0 to 63.
			val += ( ulong )data[ i ] << ( (i * bit) & 0x3F );
		}
		return val;
	}
	private static ulong Code(ulong add, int data)
	{
		ulong val = add;
		val += (ulong)data;
		return val;
	}
	/// <summary>
	/// An opened character stores level+1 in its 5-bit slot and an unopened one stores 0, so one
	/// slot encodes both open state and level.
	/// </summary>
	private static ulong CodeCharacter(ulong add, int times, int start)
	{
		ulong val = add;
		for(int i = start; i < start + times; ++i)
		{
			if(m_OG3Open[i] == 1)
			{
				val += ( ulong )(m_OG3Level[i] + 1) << ( ((i - start) * 5) & 0x3F);
			}
		}
		return val;
	}
	/// <summary>
	/// Reads len symbols as a base-64 number, most significant first, then removes the offset. This
	/// undoes GetCodeChar followed by Code.
	/// </summary>
	private static ulong Decode(ulong add, int len, char[] tmpChar, int idx)
	{
		int data = 0;
		ulong val = 0;

		len += idx;

		for(int i = idx; i < len; ++i)
		{
			data = GetCodeToInt(tmpChar[i]);
			// Math.Pow works in double, but the largest power used here, 64^6, is still an exact
			// integer.
			val += (ulong)data * (ulong)Math.Pow(cTransNum, (len - 1 - i));
		}

		val -= add;

		return(val);
	}
	/// <summary>
	/// Checksum reader: it has no offset and no fixed length, and it runs to the end of the array.
	/// </summary>
	private static ulong Decode(char[] tmpChar, int idx)
	{
		int data = 0;
		ulong val = 0;

		int max = tmpChar.Length;
		for(int i = idx; i < max; ++i)
		{
			data = GetCodeToInt(tmpChar[i]);
			val += (ulong)data * (ulong)Math.Pow(cTransNum, (max - 1 - i));
		}

		return(val);
	}
	/// <summary>
	/// Splits val into bit-wide slots. Example: 12306 with bit 4 yields 2, 1, 0, 3. Without isSave
	/// the value is only read and checked, and data stays untouched.
	/// </summary>
	private static void DecodeMulti(ref int[] data, int bit, ulong val, bool isSave = false)
	{
		for(int i = 0; i < data.Length; ++i)
		{
			ulong mask = ((ulong)Math.Pow(2, bit) - 1) << (i * bit);
			ulong work = val & mask;
			if(isSave)
			{
				data[i] = (int)(work >> (i * bit));
			}
			val -= work;
		}
	}
	/// <summary>
	/// A slot value of 0 means unopened at level 0; otherwise the character is opened at the slot
	/// value minus one. Example: a slot holding 4 becomes an opened character at level 3.
	/// </summary>
	private static void DecodeMulti(int bit, ulong val, int times, int start, bool isSave)
	{
		int end = times + start;
		for(int i = start; i < end; ++i)
		{
			ulong mask = ((ulong)Math.Pow(2, bit) - 1) << ((i-start) * bit);
			ulong work = val & mask;
			ulong level = work >> ((i-start) * bit);
			ulong open = 0;
			if(level != 0)
			{
				open = 1;
				level -= 1;
			}
			if(isSave)
			{
				m_OG3Level[i] = (int)level;
				m_OG3Open[i] = (int)open;
			}
			val -= work;
		}
	}

	/// <summary>
	/// Uses the handles CreateAd stored, so CreateAd must run first for the ads to exist.
	/// </summary>
	public static void SetVisibleAd(eAdType adType, bool visible)
	{
		switch(adType)
		{
		case eAdType.banner:
			IMobileSdkAdsUnityPlugin.setVisibility(m_bannerAd, visible);
			break;
		case eAdType.icon:
			IMobileSdkAdsUnityPlugin.setVisibility(m_iconAd, visible);
			break;
		}
	}
	/// <summary>
	/// Each ad is registered, started, shown and then hidden at once, leaving visibility to
	/// SetVisibleAd. The icon ad is made only when icon is true.
	/// </summary>
	public static void CreateAd(bool icon = true)
	{
		// A nonzero handle means this spot was started before, so it is stopped before it is
		// registered again.
		if(m_bannerAd != 0)
		{
			IMobileSdkAdsUnityPlugin.stop(cSpotID[(int)eSpotID.banner]);
		}
		//PartnerId, MediaID, SpotID
		IMobileSdkAdsUnityPlugin.registerInline(cPartnerID, cMediaID, cSpotID[(int)eSpotID.banner]);
		IMobileSdkAdsUnityPlugin.start(cSpotID[(int)eSpotID.banner]);
		m_bannerAd = IMobileSdkAdsUnityPlugin.show(cSpotID[(int)eSpotID.banner], IMobileSdkAdsUnityPlugin.AdType.banner, IMobileSdkAdsUnityPlugin.AdAlignPosition.center, IMobileSdkAdsUnityPlugin.AdValignPosition.bottom, true);	//center, bottom
		//消す
		IMobileSdkAdsUnityPlugin.setVisibility(m_bannerAd, false);

		float ratioX = (Screen.width/640);
		float ratioY = (Screen.height/1136);

		if(ratioX > ratioY)
		{
			ratioX = ratioY;
		}else
		{
			ratioY = ratioX;
		}

		if(icon)
		{
			if(m_iconAd != 0)
			{
				IMobileSdkAdsUnityPlugin.stop(cSpotID[(int)eSpotID.icon]);
			}

			//アップデート等でお知らせ用のアイコン広告を表示する spotId = アイコン広告用のspotId
			IMobileSdkAdsUnityPlugin.registerInline(cPartnerID, cMediaID, cSpotID[(int)eSpotID.icon]);
			IMobileSdkAdsUnityPlugin.start(cSpotID[(int)eSpotID.icon]);

			IMobileIconParams iconAdsParams = new IMobileIconParams();
			iconAdsParams.iconNumber = 2;
			iconAdsParams.iconTitleEnable = false;
			int x = (int)((Screen.width / 2 - 50) * ratioX);
			int y = (int)((Screen.height - 75) * ratioY);
			m_iconAd = IMobileSdkAdsUnityPlugin.show(cSpotID[(int)eSpotID.icon], IMobileSdkAdsUnityPlugin.AdType.icon, 85, 500, iconAdsParams);
			//消す
			IMobileSdkAdsUnityPlugin.setVisibility(m_iconAd, false);
		}
	}

	public static bool getAdFlg()
	{
		return m_ad;
	}
	public static void setAdFlg(bool flg)
	{
		m_ad = flg;
	}
}
