/*
 * Draws a plate texture with a count laid over it, both copied from assigned prefabs in Awake. The
 * digits get a priority one lower than the plate. Their position is shifted left of the plate's by
 * 110.5, or by 140.5 when the plate's texture id is not 0. setNumber clamps the count to
 * 0..999999999, at most nine digits, and shows the plate. resetNumber hides the plate.
 */
using UnityEngine;

public class CoinPlate : MonoBehaviour 
{
	private const float cNumberOfsX = -110.5f;		// メダルの数をずらす位置

	public SkinNumber m_ObjSkinNumber;
	private SkinNumber m_SObjSkinNumber;
	public Tex m_TexPlate;
	private Tex m_TObjPlate;

	private bool m_BtnEnable;
	private bool m_Btn;

	void Awake()
	{
		m_SObjSkinNumber = Instantiate( m_ObjSkinNumber );
		m_TObjPlate = Instantiate( m_TexPlate );
		
		m_SObjSkinNumber.setDigit( 9, false );
		m_SObjSkinNumber.setDigitRight( true );
		m_BtnEnable = true;
		m_Btn = false;
	}



	// 削除用の関数
	public void term()
	{
		m_SObjSkinNumber.term();
		m_TObjPlate.term();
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
		m_SObjSkinNumber.setPriority( pri-1 );
		m_TObjPlate.setPriority( pri );
	}

	// 座標を設定する
	public void setPosition( Vector2 pos )
	{
		m_TObjPlate.setPosition( pos );
		// The shift reads the plate's current texture id, so setTexId must come before setPosition
		// for the number to line up with the chosen plate.
		if ( m_TObjPlate.getTexId() == 0 )
		{
			pos.x += cNumberOfsX;
		}
		else
		{
			pos.x += (cNumberOfsX-30);
		}
		m_SObjSkinNumber.setPosition( pos );
	}

	// コインの数をリセットする
	public void resetNumber()
	{
		m_SObjSkinNumber.resetNumber( false );
		m_TObjPlate.setVisible( false );
	}

	// コインの数を設定する
	public void setNumber( int num )
	{
		if ( num < 0 )
		{
			num = 0;
		}
		else if ( num > 999999999 )
		{
			num = 999999999;
		}

		m_SObjSkinNumber.resetNumber( false );
		m_SObjSkinNumber.setNumber( num, true, 0.0f );
		m_TObjPlate.setVisible( true );
	}

	// ボタン有効無効を設定する
	public void enableBtn( bool enable )
	{
		m_BtnEnable = enable;
	}

	// ボタン押したことを取得する
	public bool isBtn()
	{
		return m_Btn;
	}

	// ボタン情報をクリアする
	public void clearBtn()
	{
		m_Btn = false;
	}

	// テクスチャIDを設定する
	public void setTexId( int id )
	{
		m_TObjPlate.setTexId( id );
	}
}
