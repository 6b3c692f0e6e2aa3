using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エラーウィンドウ
/// </summary>
public class WindowConv : MonoBehaviour
{
	private const float cPriority = 760f;		//描画優先度
	
	public Tex m_TexWindow;					//エラーウィンドウに使用するスプライト
	private Tex[] m_TObjWindow;					//描画オブジェのポインタ配列
	
	private int m_Length;						//配列の長さ(int型)

	/// <summary>
	/// Lengths passed to init for the title's windows: the transfer window's last piece lands on
	/// its buttons 690 below its head, the dialog's 240 below.
	/// </summary>
	public enum eTex
	{
		trans = 13,
		normal = 5,
	}
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	public void init( int len = 2 )
	{
		int tLength = 0;
		int tLen = len;					//引数呼出しの際に使用する
		
		// Counts pieces: lengths above 3 use 2 per piece, and smaller lengths use 1. len 2 gives 2
		// pieces; len 6 gives 6→4→2→1→0, so 4 pieces.
		while( true )
		{
			if( tLen > 3 )
			{
				tLen -= 2;
			}
			else if( tLen > 0 )
			{
				tLen -= 1;
			}
			else
			{
				break;
			}
			
			//ループの回数を足していく
			tLength++;
		}
		
		m_TObjWindow = new Tex[tLength];			//描画数
		
		for( int tCnt=0 ; tCnt<tLength ; tCnt++ )
		{
			//複製
			m_TObjWindow[tCnt] = Instantiate( m_TexWindow );
			// Every piece gets the same Z so the pieces draw as one window.
			m_TObjWindow[tCnt].setPriority( cPriority );
		}
		
		//表示対象のテクスチャ指定
		int tCnt2 = 1;		//インデックス
		// Index 0 keeps sprite 0 as the head. The rest are filled from index 1 with the remaining
		// length: middles while above 2, then a bottom, then a top. len 6 gives middle, middle,
		// top, and m_Length is 4.
		tLen = len - tCnt2;	//回すたびに減らしていく
		
		while( true )
		{
			if( tLen > 2 )		//もし2を超えていたら
			{
				m_TObjWindow[tCnt2].setTexId( 2 );		//ミドルフレーム
				tLen -= 2;		//ループカウンタを2減らす
				tCnt2++;
			}
			else if( tLen > 1 )
			{
				m_TObjWindow[tCnt2].setTexId( 1 );		//ボトムフレーム
				tLen -= 1;
				tCnt2++;
			}
			else if( tLen > 0 )
			{
				m_TObjWindow[tCnt2].setTexId( 3 );		//トップフレーム
				tCnt2++;
				break;
			}
			else
			{
				break;		//0以下で終わる
			}
		}
		
		// Only the pieces given a sprite here are counted. term, setVisible and setPriority use
		// this count.
		m_Length = tCnt2;
	}
	
	void Awake()
	{
	}
	
	//オブジェクト破棄
	public void term()
	{
		for( int tCnt=0 ; tCnt<m_Length ; tCnt++ )
		{
			m_TObjWindow[tCnt].term();
		}
		Destroy( this.gameObject );
	}
	
	/// <summary>
	/// 最初のアップデート前に呼び出される初期化処理
	/// </summary>
	void Start()
	{
	
	}
	
	void Update()
	{
	}
	
	//先頭のフレームを起点に位置を変更
	public void setPosition( Vector2 pos )
	{
		//最初のオブジェを基準にする
		m_TObjWindow[0].setPosition( pos );
		
		// Each offset depends on the pair of this sprite and the one before it. Pairs not listed
		// leave pos unchanged and do not move the piece.
		for( int tCnt=1 ; tCnt<m_Length ; tCnt++ )
		{
			//前のフレームに合わせて位置をずらす
			switch( m_TObjWindow[tCnt].getTexId() )
			{
			case 1:		//ボトムフレーム
				switch( m_TObjWindow[tCnt-1].getTexId() )
				{
				case 0:
					pos.y -= 64.0f;
					m_TObjWindow[tCnt].setPosition( pos );
					break;
				
				case 2:
					pos.y -= 84.0f;
					m_TObjWindow[tCnt].setPosition( pos );
					break;
				}
				
				break;
			
			case 2:		//ミドルフレーム
				switch( m_TObjWindow[tCnt-1].getTexId() )
				{
				case 0:
					pos.y -= 91.5f;
					m_TObjWindow[tCnt].setPosition( pos );
					break;
				
				case 2:
					pos.y -= 112.0f;
					m_TObjWindow[tCnt].setPosition( pos );
					break;
				}
				
				break;
			
			case 3:		//トップフレーム
				switch( m_TObjWindow[tCnt-1].getTexId() )
				{
				case 0:
					pos.y -= 72.0f;
					m_TObjWindow[tCnt].setPosition( pos );
					break;
				
				case 1:
					pos.y -= 64.0f;
					m_TObjWindow[tCnt].setPosition( pos );
					break;
				
				case 2:
					pos.y -= 92.0f;
					m_TObjWindow[tCnt].setPosition( pos );
					break;
				}
				break;
			}
		}
	}
	
	//可視設定
	public void setVisible( bool visible )
	{
		for( int tCnt=0 ; tCnt<m_Length ; tCnt++ )
		{
			m_TObjWindow[tCnt].setVisible( visible );
		}
	}
	
	//優先度
	public void setPriority( float pri )
	{
		for( int tCnt=0 ; tCnt<m_Length ; tCnt++ )
		{
			m_TObjWindow[tCnt].setPriority( pri );
		}
	}
	
	//ポジション情報
	public Vector2 getPosition()
	{
		return m_TObjWindow[0].getPosition();
	}
}//end of WindowConv
