/*
 * Shows a coin count as two sprites copied from assigned prefabs in Awake: a SkinNumber copy for
 * the digits and a Tex copy for a clover icon. Priority and alpha go to both copies together.
 * setNumber decides which one is visible. A count of zero, including negatives clamped to zero,
 * shows the clover tinted or untinted. Any other count hides the clover and shows the digits at
 * 0.9 scale.
 */
using UnityEngine;

public class CoinNumber : MonoBehaviour 
{
	private const float cCoinOfsX = 20.0f;		// メダルの数をずらす位置

	public SkinNumber m_ObjSkinNumber;
	private SkinNumber m_SObjSkinNumber;
	public Tex m_TexClover;
	private Tex m_TObjClover;

	private bool m_FreeEnable;

	void Awake()
	{
		m_SObjSkinNumber = Instantiate( m_ObjSkinNumber );
		m_TObjClover = Instantiate( m_TexClover );
		
		m_SObjSkinNumber.setDigit( 6, false );
		m_FreeEnable = true;
	}



	// 削除用の関数
	public void term()
	{
		m_SObjSkinNumber.term();
		m_TObjClover.term();
		// ゲームオブジェクト削除
		Destroy( gameObject );
	}



	// Update is called once per frame
	void Update () 
	{
	}

	// プライオリティを設定する
	public void setPriority( float pri )
	{
		m_SObjSkinNumber.setPriority( pri );
		m_TObjClover.setPriority( pri );
	}

	// 座標を設定する
	public void setPosition( Vector2 pos )
	{
		// The offset is added twice, so with pos.x = 100 the digits go to x = 120 and the clover
		// to x = 140.
		pos.x += cCoinOfsX;
		m_SObjSkinNumber.setPosition( pos );
		pos.x += cCoinOfsX;
		m_TObjClover.setPosition( pos );
	}

	// アルファ値を設定する
	public void setAlpha( float alpha )
	{
		m_SObjSkinNumber.setAlpha( alpha );
		m_TObjClover.setAlpha( alpha );
	}

	// コインの数をリセットする
	public void resetNumber()
	{
		m_SObjSkinNumber.resetNumber( false );
	}

	// コインの数を設定する
	public void setNumber( int num, bool color )
	{
		if ( num < 0 )
		{
			num = 0;
		}

		if ( num == 0 && m_FreeEnable )
		{
			m_SObjSkinNumber.resetNumber( false );
			m_TObjClover.setVisible( true );
			if ( color )
			{
				m_TObjClover.enableColor();
			}
			else
			{
				m_TObjClover.disableColor();
			}
		}
		else
		{
			m_SObjSkinNumber.resetNumber( false );
			m_TObjClover.setVisible( false );
			m_SObjSkinNumber.setNumber( num, color, 0.0f );
			m_SObjSkinNumber.setScale( 0.9f );
		}
	}

	// 0*の表示を右側にするかを設定する
	public void setDigitRight( bool right )
	{
		m_SObjSkinNumber.setDigitRight( right );
	}
}
