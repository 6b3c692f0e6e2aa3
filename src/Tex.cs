/*
 * Shows a sprite whose position, rotation and scale requests are held in fields and applied to the
 * transform in LateUpdate, scaled by one factor taken from the screen size against a 640x1136
 * layout. Setters only store values and raise dirty flags, so a change shows up in the next
 * LateUpdate. When setUpdateEnable(true) has been called, LateUpdate also clears the button state
 * and rebuilds it each frame from the mouse, or in multi-touch mode from one tracked finger. It
 * can also run a small press-shrink animation. isDown, isUp, isHit and getHitLength then read the
 * state built that frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// テクスチャ処理
/// </summary>
public class Tex : MonoBehaviour
{
	/// <summary>
	/// Layout resolution that positions and sizes are written in; the real screen is mapped onto it
	/// in Awake.
	/// </summary>
	private const float cScreenWidth = 640.0f;			//画面の横サイズ
	private const float cScreenHeight = 1136.0f;			//画面の縦サイズ
	
	private const float cAnimeCount = 8.0f;		//アニメーションフレーム数
	private const float cAnimeScale = 0.99f;	//アニメーションのスケール
	
	private float m_ScreenWidth;		//画面サイズ[画素]
	private float m_ScreenHeight;		//画面サイズ[画素]
	
	private float m_PerWidth;		//横幅係数
	private float m_PerHeight;		//高さ係数
	
	private Vector2 m_Size;			//テクスチャサイズ（初期状態はスプライトアセットのサイズ）
	private Vector2 m_Position;		//テクスチャポジション
	private float m_Priority;		//描画優先度[Zとして渡す形になる]
	private float m_Rotation;		//回転角度
	
	private Rect m_OriginUV;		//元のUV値
	private Rect m_UpdateUV;		//更新UV値
	
	private bool m_UVSave;			//UV初期値の保存フラグ
	
	public bool m_UseUV;				//UVアニメ用にMeshFilterを使用するか
	
	private bool m_Visible;			//表示・非表示フラグ
	
	private bool m_SizeEnable;		//サイズ変更時にそこだけでフラグを立てないと初期
									//値が代入できるタイミングが無い
	private bool m_PositionEnable;	//ポジション変更
	private bool m_RotationEnable;	//回転
	private bool m_UVEnable;		//UV座標変更
	
	private bool m_BtnDown;			//ボタンクリックしている間ON
	private bool m_BtnUp;			//ボタンを離したときON
	private bool m_BtnDCEnable;		//複数押しお断り
	
	private Vector2 m_SizeScale;	//テクスチャサイズスケール
	private int m_TexId;			//テクスチャID
	/// <summary>
	/// Squared distance from the texture centre to the press point, in center-origin screen units.
	/// </summary>
	private float m_Length;		//クリック座標までの距離
	
	private bool m_MultiEnable;		//マルチタッチ対応


	private int m_ID;				//マルチタッチ用ID振り
	private Touch m_Touch;			//タッチ情報取得
	private Vector2 m_TouchPosition;//クリック座標
	
	private bool m_UpdateEnable;	//Updateのクリック判定可能かどうか
	
	private SpriteRenderer m_Renderer;
	
	public Sprite[] m_Sprite;		//表示する2Dグラフィック
	/// <summary>
	/// Set in the inspector as the wanted display size; after Awake it holds the ratio of that size
	/// to the sprite bounds, or 1 when unset.
	/// </summary>
	public Vector2 m_OG3Size;		//lyric_point_target_dot_large.pngだけ実際のサイズが違っていたので	2016/03/07
	
	private MeshFilter m_Mesh;
	
	/// <summary>
	/// Runs from 1 down to 0 while the press animation plays; 1 means resting size.
	/// </summary>
	private float m_AnimeRate;
	private bool m_AnimeEnable;
	/// <summary>
	/// Latched true when a press starts inside the area and cleared when the animation resets.
	/// </summary>
	private bool m_anime;
	
	/// <summary>
	/// インスタンス生成直後に呼び出される初期化処理
	/// </summary>
	void Awake()
	{
		m_Renderer = GetComponent<SpriteRenderer>();			//描画コンポーネント格納
		
		// m_Sprite must hold at least one sprite or this throws.
		m_Renderer.sprite = m_Sprite[0];			//デフォルトスプライトは0番目にしておく
		
		if( m_UseUV )
		{
			m_Mesh = GetComponent<MeshFilter>();			//UVアニメ用にメッシュコンポーネント取得
		}
		
		setVisible( false );
		
		m_ScreenWidth = Screen.width;			//画面サイズ取得
		m_ScreenHeight = Screen.height;
		
		// Both factors end up equal to the smaller one, so the aspect ratio is kept. On 1080x1920:
		// 1080/640 = 1.6875 and 1920/1136 ≈ 1.690, so 1.6875 is used for both.
		m_PerWidth = m_ScreenWidth / cScreenWidth; //解像度計算
		m_PerHeight = m_ScreenHeight / cScreenHeight;
		
		if( m_PerWidth > m_PerHeight )
		{
			m_PerWidth = m_PerHeight;
		}
		else
		{
			m_PerHeight = m_PerWidth;
		}
		
		m_Priority = 10.0f;
		
		m_Position.x = this.transform.position.x;
		m_Position.y = this.transform.position.y;
		
		m_PositionEnable = true;
		
		m_Rotation = this.transform.eulerAngles.z;
		
		m_RotationEnable = false;
		
		// Renderer bounds are in world space, so this size already includes the transform's scale
		// at the time Awake runs.
		m_Size.x = m_Renderer.bounds.size.x;
		m_Size.y = m_Renderer.bounds.size.y;
		
		if( m_OG3Size.x != 0.0f )
		{
			// Only x is checked, so y is divided whenever x is nonzero. For example, a wanted
			// width of 64 over bounds of 32 gives a ratio of 2.
			m_OG3Size.x /= m_Size.x;
			m_OG3Size.y /= m_Size.y;
		}
		else
		{
			m_OG3Size.x = 1f;
			m_OG3Size.y = 1f;
		}
		
		
		m_SizeEnable = true;
		
		m_UVEnable = false;
		m_UVSave = false;
		
		// m_Mesh has already been fetched from the inspector value. From here on, the UV branch in
		// LateUpdate runs only if m_UseUV is set true again.
		m_UseUV = false;
		
		m_BtnUp = false;
		m_BtnDown = false;
		m_BtnDCEnable = false;
		
		m_AnimeEnable = false;
		m_anime = false;
		
		m_SizeScale.x = 1f;
		m_SizeScale.y = 1f;
		
		m_TexId = 0;
		
		m_Visible = false;
		
		m_Renderer.enabled = m_Visible;
		
		m_MultiEnable = false;
		// -1 means no finger is assigned to this texture.
		m_ID = -1;
		
		m_UpdateEnable = false;
	}
	
	//オブジェクト破棄
	public void term()
	{
		setVisible( false );
		Destroy( this.gameObject );
	}
	
	/// <summary>
	/// 最初のアップデート前に呼び出される初期化処理
	/// </summary>
	void Start()
	{
	
	}
	
	//描画直前にフラグを確認して値を更新する
	void LateUpdate()
	{
		if( m_UseUV )
		{
			//UV値の保存が未保存かどうか
			if( !m_UVSave )
			{
				m_OriginUV = getOriginUV();		//元のUV値を取得
				m_UpdateUV = m_OriginUV;		//更新UVは元のと同じでおｋ
			
				m_UVSave = true;				//保存済みに
			}
		
		
			//----------------------
		
			//UV座標変更ならUV変更
			if( m_UVEnable )
			{
				if( m_UVSave )
				{
					setUV( m_UpdateUV );
					m_UVEnable = false;			//スクリプト再始動までこの処理させない
				}
			}
		}
		
		//----------------------
		//変更処理
		//----------------------
		
		//位置情報変更ならポジション変更
		if( m_PositionEnable )
		{
			// Layout coordinates are scaled by the screen factor, and the priority becomes z. For
			// example, (100, -200) with factor 1.6875 gives (168.75, -337.5, 10).
			this.transform.position = new Vector3( m_Position.x*m_PerWidth, m_Position.y*m_PerHeight, m_Priority );
			m_PositionEnable = false;			//スクリプト再始動までこの処理させない
		}
		
		if( m_SizeEnable )
		{
			//座標情報に合わせて大きさスケールをいじり、好きなサイズに見えるようにする
			this.transform.localScale = new Vector3(   m_PerWidth * m_SizeScale.x * m_OG3Size.x,
			                                                                    m_PerHeight * m_SizeScale.y * m_OG3Size.y , 1f );
			m_SizeEnable = false;			//スクリプト再始動までこの処理させない
		}
		
		if( m_RotationEnable )
		{
			this.transform.eulerAngles = new Vector3( 0f, 0f, m_Rotation );
			m_RotationEnable = false;			//スクリプト再始動までこの処理させない
		}
		
		//----------
		//フラグ
		//----------
		
		GetComponent<Renderer>().enabled = m_Visible;			//表示フラグ
		
		//ここまでの処理はアップデートをスキップしても判定すべき


		//----------
		// アップデート判定を行うか
		//----------
		if( !m_UpdateEnable )		return;			//ダメなら下の判定処理を行わないようにすることで重複対策になる
		
		//アニメーションの有無チェック
		if( m_AnimeEnable )
		{
			// Runs before the flags are cleared below, so it sees the down and up state from the
			// previous frame.
			BtnAnime();
		}
		
		//----------
		//変数
		//----------
		
		m_BtnUp = false;
		// Down, up and distance are reset every frame, so each is true only in the frame its event
		// is seen.
		m_BtnDown = false;
		m_Length = 0f;
		
		//----------
		//ボタンの処理
		//----------
		
		//ボタンを二重クリック不可にする
		if( m_BtnDCEnable )
		{
			
		}
		else	//普通の判定：マルチならマルチで判定処理へ分岐
		{
			//マルチタッチかどうか
			if( m_MultiEnable )
			{
				//未割当か－－－割り当てられているなら画面から離しているか
				if( m_ID == -1 )
				{
					// checkInput picks the first touch inside the area and may already set
					// m_BtnDown if that touch has just begun.
					m_ID = checkInput();
				}

				//IDが割り当てられている
				if( m_ID != -1 )
				{
					// getTouch refreshes m_Touch and m_TouchPosition for the tracked finger. If
					// the finger is gone or has slid out of the area, the ID is released without
					// raising m_BtnUp.
					if( !getTouch( m_ID ) )
					{
						m_ID = -1;
					}
					else if( !isHit() )
					{
						m_ID = -1;
					}
					else if( m_Touch.phase == TouchPhase.Began )
					{
						m_BtnDown = true;	//ボタンを押した判定
						getLength();
					}
				
					else if( m_Touch.phase != TouchPhase.Moved && m_Touch.phase != TouchPhase.Stationary )
					{
						m_BtnUp = true;		//ボタンを離した判定
						getLength();
					}
				}
				
			}
			else		//スマホでない時のテスト用
			{
				// The mouse position is stored every frame so that isHit works between clicks too.
				m_TouchPosition = Input.mousePosition;
				//ボタンを押した判定
				if( Input.GetButtonDown( "Fire1" ) )
				{
					m_BtnDown = true;	
					getLength();
				}
				
				//ボタンを離した判定
				if( Input.GetButtonUp( "Fire1" ) )
				{
					m_BtnUp = true;		
					getLength();
				}
			}
		}
				
	}//end of LateUpdate
	
	//座標取得
	public Vector2 getPosition()
	{
		return m_Position;
	}
	
	//座標設定
	public void setPosition( Vector2 pos )
	{
		m_Position = pos;
		m_PositionEnable = true;
	}
	public void setPosition( float x, float y )
	{
		//m_PositionEnableを切った場合に備えてtransform.Translate(座標を増減する移動関数)も使用する
		this.transform.Translate( x-this.transform.position.x, y-this.transform.position.y, 0f );
		
		m_Position.x = x;
		m_Position.y = y;
		m_PositionEnable = true;
	}
	public void setPositionX( float x )
	{
		m_Position.x = x;
		m_PositionEnable = true;
	}
	public void setPositionY( float y )
	{
		m_Position.y = y;
		m_PositionEnable = true;
	}
	
	//回転角
	public void setRotation( float rot )
	{
		m_Rotation = rot;
		m_RotationEnable = true;
	}
	public float getRotation()
	{
		return m_Rotation;
	}
	
	//優先度(Z座標値) ※Unity編集画面から弄らないように！
	public void setPriority( float pri )
	{
		m_Priority = pri;
		// Priority is written as the z of the position, so the position flag is what applies it.
		m_PositionEnable = true;
	}
	public float getPriority()
	{
		return m_Priority;
	}
	
	//サイズ情報
	public void setSize( Vector2 size )
	{
		m_Size.x = size.x;
		m_Size.y = size.y;
		m_SizeEnable = true;
	}
	public Vector2 getSize()
	{
		return m_Size;
	}
	public void setSizeScale( float scale )
	{
		m_SizeScale.x = scale;
		m_SizeScale.y = scale;
		m_SizeEnable = true;
	}
	public void setSizeScaleX( float scale )
	{
		m_SizeScale.x = scale;
		m_SizeEnable = true;
	}
	public void setSizeScaleY( float scale )
	{
		m_SizeScale.y = scale;
		m_SizeEnable = true;
	}
	
	//テクスチャのID
	public void setTexId( int id )
	{
		m_TexId = id;
		
		// The sprite is switched at once, not deferred, and id must be a valid index into
		// m_Sprite.
		m_Renderer.sprite = m_Sprite[id];
	}
	public int getTexId()
	{
		return m_TexId;
	}

	//表示・非表示
	public void setVisible( bool flag )
	{
		// Only the flag changes; the renderer follows it in the next LateUpdate.
		m_Visible = flag;	//表示フラグ切り替え
	}
	public bool getVisible()
	{
		return m_Visible;
	}
	public void setActive( bool flag )
	{
		this.gameObject.SetActive(flag);
	}
	public bool getActive()
	{
		return this.gameObject.activeSelf;
	}

	//ボタンのテクスチャの領域内に座標がはまってボタンを離しているかどうか
	public bool isUp()
	{
		//ボタンの絵の中にはまっているか
		if( !isHit() )	return false;
		
		//ボタンを離したかどうか
		return m_BtnUp;
	}
	
	//ボタンのテクスチャの領域内に座標がはまってボタンを押しているかどうか
	public bool isDown()
	{
		//ボタンの絵の中にはまっているか
		if( !isHit() )	return false;
		
		//ボタンを押したかどうか
		return m_BtnDown;
	}
	
	//ボタンのテクスチャの領域内に座標がはまっているか
	public bool isHit()
	{
		//非表示なら操作できないに決まってる
		if( !getVisible() )
		{
			return false;
		}
		
		
		
		// Tests the last input point against the transform centre plus or minus half the scaled
		// size, with the edge excluded. Size 100, factor 1.5 and scale 1 give a half-width of 75,
		// so x must lie strictly between centre-75 and centre+75. The inspector size ratio is not
		// applied here.
		if( getMouseXSrc() < this.transform.position.x + m_Size.x*m_PerWidth*m_SizeScale.x/2.0f )
		{
			if( getMouseXSrc() > this.transform.position.x - m_Size.x*m_PerWidth*m_SizeScale.x/2.0f )
			{
				if( getMouseYSrc() < this.transform.position.y + m_Size.y*m_PerHeight*m_SizeScale.y/2.0f )
				{
					if( getMouseYSrc() > this.transform.position.y - m_Size.y*m_PerHeight*m_SizeScale.y/2.0f )
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}
	public bool isHit( Vector2 position )
	{
		//非表示なら操作できないに決まってる
		if( !getVisible() )			return false;
		
		//画面中央が(0,0)のUnity座標系に合わせる
		position.x = position.x - m_ScreenWidth/2;
		// Screen pixels are shifted so that the screen centre becomes the origin, as in the other
		// hit test.
		position.y = position.y - m_ScreenHeight/2;
		
		if( position.x < this.transform.position.x + m_Size.x*m_PerWidth*m_SizeScale.x/2.0f )
		{
			if( position.x > this.transform.position.x - m_Size.x*m_PerWidth*m_SizeScale.x/2.0f )
			{
				if( position.y < this.transform.position.y + m_Size.y*m_PerHeight*m_SizeScale.y/2.0f )
				{
					if( position.y > this.transform.position.y - m_Size.y*m_PerHeight*m_SizeScale.y/2.0f )
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}

	//------------------------------------
	//マウスカーソル、タッチ操作の座標を返却
	//------------------------------------
	
	private float getMouseXSrc()
	{
		float tMouseX = 0f;
		
		// For example, touch x 540 on a 1080-wide screen gives 0.
		tMouseX = m_TouchPosition.x - m_ScreenWidth/2;

		return tMouseX;
	}
	
	private float getMouseYSrc()
	{
		float tMouseY = 0f;

		tMouseY = m_TouchPosition.y - m_ScreenHeight/2;

		return tMouseY;
	}
	
	
	//----------------------------
	
	//画像を元の色で表示
	public void enableColor()
	{
		Color color;
		
		color.r = 1.0f;
		color.g = 1.0f;
		color.b = 1.0f;
		color.a = 1.0f;
		
		m_Renderer.color = color;
	}
	
	//画像を暗いカラーで表示
	public void disableColor()
	{
		Color color;
		
		color.r = 0.5f;
		color.g = 0.5f;
		color.b = 0.5f;
		color.a = 1.0f;

		m_Renderer.color = color;		
	}
	
	//画像のアルファを変更
	public void setAlpha( float alpha )
	{
		Color color;
		
		color.r = 1.0f;
		color.g = 1.0f;
		color.b = 1.0f;
		color.a = alpha;

		m_Renderer.color = color;		
	}
	

	//origin
	public Rect getOriginUV()
	{
		return m_OriginUV;
	}
	
	public void setUV( Rect uv )
	{
		m_UpdateUV = uv;
		m_UVEnable = true;
	}
	
	private void getLength()
	{
		Vector2 mouse;
		
		mouse.x = getMouseXSrc();
		mouse.y = getMouseYSrc();
		
		mouse.x -= this.transform.position.x;
		mouse.y -= this.transform.position.y;
		
		// Left squared, with no square root, so it should be compared only with other squared
		// values. An offset of (3,4) gives 25.
		m_Length = mouse.x*mouse.x + mouse.y*mouse.y;
	}
	
	public float getHitLength()
	{
		return m_Length;
	}
	
	//マルチタッチ設定
	public void setMulti( bool flag )
	{
		m_MultiEnable = flag;
	}
	
	//マルチタッチ対応	押した場所をポインタできるIDを割り当てする
	public int checkInput()
	{
		int tID = -1;
		
		// The first touch inside the area wins. If none hits, m_TouchPosition keeps the last touch
		// looked at and -1 is returned.
		for( int tCnt=0 ; tCnt<Input.touchCount ; tCnt++ )		//const int Input.touchCount	タッチ数
		{
			m_TouchPosition = Input.GetTouch(tCnt).position;
			
			if( isHit() )		//ヒットしていたら
			{
				m_Touch = Input.GetTouch( tCnt );
				tID = m_Touch.fingerId;
				
				if( m_Touch.phase == TouchPhase.Began )
				{
					m_BtnDown = true;	//ボタンを押した判定
					getLength();
				}
				break;	//ループ終了
			}
		}
		
		return tID;
	}
	
	//指一本の番号
	public bool getTouch( int id )
	{
		bool getFlag = false;
		
		for( int tCnt=0 ; tCnt<Input.touchCount ; tCnt++ )		//const int Input.touchCount	タッチ数
		{
			// m_Touch is overwritten on each pass, so when the id is not found it holds the last
			// touch in the list.
			m_Touch = Input.GetTouch(tCnt);
			
			if( m_Touch.fingerId == id )		//id格納数と一致していたら
			{
				getFlag = true;
				m_TouchPosition = m_Touch.position;
				break;	//ループ終了
			}
		}
		
		return getFlag;
	}
	
	//Update処理のクリック判定を行うかどうか
	public void setUpdateEnable( bool flag )
	{
		m_UpdateEnable = flag;
		
		//指を１本にしたときとか、重複対策的な話
		m_BtnUp = false;
		m_BtnDown = false;
	}
	
	//----------
	//Windowの描画に使用
	//----------
	
	public float getPerWidth()
	{
		return m_PerWidth;
	}
	
	public bool getSizeEnable()
	{
		return m_SizeEnable;
	}
	
	public Vector2 getSizeScale()
	{
		return m_SizeScale;
	}
	
	//-------------
	
	public void BtnAnime()
	{
		//判定全体を通る回数が多すぎるのでフレームを取るにはもはやこの方法しかなくなっている
		if( isHit() )
		{
			// Latches once a press has begun inside the area and stays set while the pointer
			// remains inside.
			m_anime |= m_BtnDown;
		}
		
		if( isHit() && m_anime && !m_BtnUp )
		{
			Vector3 tScale = new Vector3( m_PerWidth*m_SizeScale.x * m_OG3Size.x,	m_PerHeight*m_SizeScale.y * m_OG3Size.y,	1f );
			
			//経過フレーム
			m_AnimeRate -= Time.deltaTime/0.08f;
			
			//クリッピング
			if( m_AnimeRate < 0f )
			{
				m_AnimeRate = 0f;
				// At zero the scale is left as written in the previous frame, so the texture stays
				// shrunk until release.
				return;
			}
			
			//カーブ
			float a = Mathf.Lerp( cAnimeScale, 1f, m_AnimeRate );
			
			tScale.x *= a;
			tScale.y *= a;
			
			this.transform.localScale = tScale;
		}
		else if( m_AnimeRate != 1f )
		{
			// On release or on leaving the area, the rate and the base scale are restored,
			// overriding the shrink.
			m_anime = false;
			m_AnimeRate = 1f;
			
			this.transform.localScale = new Vector3( m_PerWidth*m_SizeScale.x * m_OG3Size.x,	m_PerHeight*m_SizeScale.y * m_OG3Size.y,	1f );
		}
		
		
	}
	
	public void setButtonAnime( bool enable )
	{
		// BtnAnime runs only while this is true and setUpdateEnable(true) is also in effect.
		m_AnimeEnable = enable;
	}
	
}//end of Tex
