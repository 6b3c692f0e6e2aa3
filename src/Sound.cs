/*
 * Plays and stops sounds by eNo, which indexes m_AudioSrc directly. Each frame it mutes or unmutes
 * every source to follow Status.isSound.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
	public enum eNo {
		eNon = -1,

		eGameBGM,
		eSelectBGM,
		eDecide,		// 決定ボタン通常版
		eTouch,
		eMiss,
		eTimeOut,
		eOG3Disp,
		eCount,
		eUpdate,		// ポヨーン通常版
		ePon,
		eCurtain,
		eClose_Back,
		eOG3New,
		eOG3LevelUp,
		eBonus,
		ePage,
		eLucky,
		eJyouji,
		ePopup,
		eCorrect,
		eInCorrect,
		eStartEnd,
		eDecision,		// 決定ボタン + 四つ葉のクローバー
		eCancel,
		eBuy,			// 購入通常
		eLevelup,		// 宝箱レベルアップ
		eResultup,		// ゲームリザルトアップ
		eResulttotal,	// ゲームトータル集計
		eGame,
		eMain,
		eClear,

		eNoNum			// 数はこの変数で適用してくだされい。
	}

	/// <summary>
	/// Equals eNoNum (31); passing eNon or eNoNum to play or stop indexes outside the array and
	/// throws.
	/// </summary>
	public const int cSoundNum = 31;

	// 変数
	public bool m_Enable;

	// インスペクタ参照変数宣言
	public AudioSource[] m_AudioSrc = new AudioSource[cSoundNum];

	// 宣言時処理
	private void Awake() {
	}

	// スタート時処理
	private void Start() {
	}

	// 更新処理
	private void Update() {
		if (Status.isSound()) {
			for (int i = 0; i < cSoundNum; i++) {
				m_AudioSrc[i].mute = false;
			}
		} else {
			for (int i = 0; i < cSoundNum; i++) {
				m_AudioSrc[i].mute = true;
			}
		}
	}

	// 通常再生処理
	public void play(eNo no) {
		play(no, false);
	}

	// 再生処理
	public void play(eNo no, bool force) {
		// A clip that is already playing is left alone unless force is set, in which case it is
		// stopped and restarted from the beginning.
		if (!m_AudioSrc[(int) no].isPlaying) {
			m_AudioSrc[(int) no].Play();
		} else if (force) {
			stop(no);
			m_AudioSrc[(int) no].Play();
		}
	}

	// 停止処理
	public void stop(eNo no) {
		if (m_AudioSrc[(int) no].isPlaying) {
			m_AudioSrc[(int) no].Stop();
		}
	}
}
