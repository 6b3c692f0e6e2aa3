////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// バーやゲージを扱うモノです.
/// </summary>
////////////////////////////////////////////////////////////////////////////////
using UnityEngine;

namespace prironor.ui
{
	[ExecuteInEditMode]
	public class CmtUIGauge : MonoBehaviour
	{
		//定義しているもの---------------------
		//アンカー
		public enum eAnchor
		{
			LEFT = 0,
			RIGHT,
			BOTTOM,
			TOP
		}
		//方向
		public enum eOrientation
		{   
			HORIZONTAL = 0,
			VERTICAL,
		}
		//リサイズ方式
		public enum eResizeMode
		{
			SCALE = 0,      // scale
			UV              // UV
		}
		//Lerp
		public enum eColorLerp
		{
			NONE = 0,
			SIMPLE,
			HUE
		}

		//Members
		//Gauge Control	------------------
		[SerializeField]
		protected float			m_value;     //値
		/// <summary>
		/// Fraction of m_maxValue. Update recomputes it from the raw value every frame, so a value
		/// typed here in the inspector is overwritten.
		/// </summary>
		[SerializeField]
		protected float			m_normalizedValue;     //正規化された値
		/// <summary>
		/// Normalized units per second that the drawn fraction moves while smoothing. At 0.1, an
		/// empty bar takes ten seconds to fill.
		/// </summary>
		[SerializeField]
		protected float 		m_smoothSpeed		= 0.1f;
		[SerializeField]
		protected bool 			m_smoothing         = false;
		[SerializeField]
		protected float			m_maxValue;
		
		//	Gauge	----------------------
		[SerializeField]
		protected GameObject	m_scaleTarget;
		[SerializeField]
		protected CmtUIElementBase	m_uiSprite;
		[SerializeField]
		protected CmtUIText		m_uiText;
		//メッシュリピーター
		protected CmtQuadRepeater	m_repeater;
		/// <summary>
		/// Fraction actually drawn. It lags m_normalizedValue while smoothing and drives the size,
		/// color and text.
		/// </summary>
		protected float 		m_dispValue;
        
		
		[SerializeField]
		protected eOrientation	m_orientation		= eOrientation.HORIZONTAL;
		[SerializeField]
		protected eResizeMode 	m_resizeMode 		= eResizeMode.SCALE;
		[SerializeField]
		protected eAnchor		m_anchor			= eAnchor.LEFT;
		
		//	Colour System-------------
		[SerializeField]
		protected eColorLerp 	m_colorInterpolation	= eColorLerp.NONE;
		[SerializeField]
		protected Color			m_colorMin				= Color.white;
		[SerializeField]
		protected Color			m_colorMax				= Color.white;
		
		//	Colour Data-------------
		protected float m_saturation    = 0;
		protected float m_hue           = 0;
		protected float m_hueMin        = 0;
		protected float m_hueMax        = 0;
		/// <summary>
		/// Both RGBToHSV calls write into these, so after Init they hold the max color's saturation
		/// and value. HUE interpolation then uses them for every hue.
		/// </summary>
		protected float m_sat, m_cVal;
		
		//Extra Params---------------
		protected Color m_currentColor;
		/// <summary>
		/// Multiplies the fraction before it becomes a scale or tiling, so a full gauge reaches
		/// exactly this size.
		/// </summary>
		[SerializeField]
		protected float	m_scaleFactor	= 1.0f;  //文字が大きくならないように。
		


		#region API
		//COLOR Param
		public eColorLerp ColorLerp
		{
			get { return m_colorInterpolation; }
			set { m_colorInterpolation = value;	}
		}

		//UNITY METHODS-------------------------
		public void Awake ()
		{
			Init();
		}

		//INIT METHODS--------------------------
		public void Init()
		{
			// The repeater is cached only when the target carries one, and UV mode depends on it.
			if(m_scaleTarget != null)
			{
				m_repeater = m_scaleTarget.GetComponent <CmtQuadRepeater>();
			}
			
			//HSV
			CmtMath.RGBToHSV(m_colorMin, ref m_hueMin, ref m_sat, ref m_cVal);
			CmtMath.RGBToHSV(m_colorMax, ref m_hueMax, ref m_sat, ref m_cVal);
			
			// Snaps the drawn fraction to the current one with no animation, then redraws.
			m_dispValue = m_normalizedValue;
			SetDispVal(m_normalizedValue);
		}

		public void CalcBaseUVs()
		{
		}

		//RESET
		public void Reset()
		{
            // Unity calls Reset when the component is added or reset in the editor. This sets both
            // value and display to zero at once.
            SetDisplayValue(0);
		}
		
		public void Update()
		{
            //正規化された値を使用
			m_normalizedValue = m_value / m_maxValue;
		    //表示値
            float		disp_delta = m_normalizedValue - m_dispValue;
		    //Smoothing描画
            if(m_smoothing && Application.isPlaying)
			{
				// Steps at a fixed speed toward the target and snaps when the step would
				// overshoot. With speed 0.1 and deltaTime 0.5 the move is 0.05, so going from 0.2
				// toward 0.5 draws 0.25 this frame. With a remaining gap of 0.03 it lands on 0.5.
				float move = Time.deltaTime * m_smoothSpeed;
				if(move >= Mathf.Abs(disp_delta)){
					m_dispValue = m_normalizedValue;
				}else{
					m_dispValue += move * Mathf.Sign(disp_delta);
				}
			}
			else
			{
				// Without smoothing, or in the editor (ExecuteInEditMode runs Update there too),
				// the display jumps straight to the target.
				m_dispValue = m_normalizedValue;
			}
			// disp_delta was measured before the move. A settled gauge therefore skips redrawing,
			// while the frame that finishes a smooth move still draws.
			if(disp_delta != 0){
				SetDispVal(m_dispValue);
			}
		}

		//ハンドル処理
		public void SetValue(float val)
		{
			// Only sets the target. Update moves the drawn bar toward it, so nothing is redrawn
			// until then.
			m_value = val;
			m_normalizedValue = val/m_maxValue;
		}
		
		//Display Value
		public void SetDisplayValue(float	val)
		{
			// Unlike SetValue, this also snaps the display and redraws now.
			SetValue(val);
			m_dispValue = m_normalizedValue;
			SetDispVal(m_dispValue);
		}

		//Set Normalized Value
		public void SetNormalizedValue(float val)
		{
			m_normalizedValue = val;
			// The raw value follows from the max: 0.5 with a max of 200 gives 100.
			m_value = val*m_maxValue;
		}

		//Set Normalized Display Value
		public void SetNormalizedDisplayValue(float val)
		{
			SetNormalizedValue(val);
			m_dispValue = m_normalizedValue;
			SetDispVal(m_dispValue);
		}
		
		//Set Max Value
		public void SetMaxValue(float val)
		{
			// The raw value is kept, so the next Update recomputes the fraction against the new
			// max: 50 of 100 becomes 0.25 once the max is 200.
			m_maxValue = val;
		}

		//値
		public float GetValue()
		{
			// Derived from the fraction, not from m_value, so after a max change it lags until
			// Update recomputes the fraction.
			return (m_normalizedValue * m_maxValue);
		}
		
		public float GetNormalizedValue() {
			return m_normalizedValue;
		}
		
		public float GetDisplayValue()
		{
			return m_dispValue;
		}

		public float GetDisplayValueDelta()
		{
			// Positive while the drawn bar is still below the target, negative while above it, and
			// zero once settled.
			return m_normalizedValue-m_dispValue;
		}

		public void SetColor(Color color)
		{
			// Only forwards to the sprite. With SIMPLE or HUE interpolation, the next redraw
			// overwrites this color.
			if(m_uiSprite){
				m_uiSprite.SetColor(color);
			}
		}
		
		public void SetSmoothing(bool smoothing)
		{
			m_smoothing = smoothing;
		}
		#endregion API
		
		
		#region Setter Function -------------------
		//OnValuChange
		protected void SetDispVal(float val)
		{
			if(m_scaleTarget != null)
		    {
				// Writes only the axis that matches the orientation and keeps the other axes as
				// they are.
				if( m_resizeMode == eResizeMode.SCALE){
					Vector3 scale = m_scaleTarget.transform.localScale;
					if( m_orientation == eOrientation.HORIZONTAL){
						scale.x = val * m_scaleFactor;
					}else if( m_orientation == eOrientation.VERTICAL) {
						scale.y = val * m_scaleFactor;
					}
					m_scaleTarget.transform.localScale = scale;
				
				}else if( m_resizeMode == eResizeMode.UV){
					//メッシュリピーターが見つかってない場合はINITを呼び出して更新かける。
					if(m_repeater != null )
					{
						if( m_orientation == eOrientation.HORIZONTAL )
						{
							m_repeater.SetTilingX( val*m_scaleFactor );
						}
						else if( m_orientation == eOrientation.VERTICAL)
						{
							m_repeater.SetTilingY( val* m_scaleFactor);
						}
					}
					else if(m_scaleTarget.GetComponent<CmtQuadRepeater>() != null){
						// Init caches the repeater and calls SetDispVal again with the current
						// fraction, so the tiling is applied in that nested call.
						Init ();    //メッシュ初期化
					}
				
				}
			}
			
			//颜色变动
			if(m_colorInterpolation == eColorLerp.HUE)
			{
				// Every caller sets m_dispValue equal to val first. Mathf.Lerp clamps to 0..1, so
				// the hue stays between the two end hues even when the fraction passes full,
				// although the scale above is not clamped.
				var h = Mathf.Lerp(m_hueMin, m_hueMax, m_dispValue);
				
				m_hue = h;
				var color = CmtMath.HSVToRGB(ref h, ref m_sat, ref m_cVal);

				Color rgb_color = color;
				// Alpha is interpolated separately between the two end colors' alphas.
				float alpha = Mathf.Lerp(m_colorMin.a, m_colorMax.a, m_dispValue);
				rgb_color.a = alpha;
				
				//画像の色変更
				if(m_uiSprite != null)
				{
					m_uiSprite.SetColor(rgb_color);
					
				}
				m_currentColor = rgb_color;
				//テキストの色変更
				if(m_uiText != null)
				{
					m_uiText.Color = m_currentColor;
				}
				
				
			}
			else if(m_colorInterpolation == eColorLerp.SIMPLE)
			{
				// Straight RGBA blend, clamped to the end colors in the same way as the hue path.
				Color new_color = Color.Lerp(m_colorMin, m_colorMax, m_dispValue);
				if(m_uiSprite){
					m_uiSprite.SetColor(new_color);
					
				}
				m_currentColor = new_color;
				//テキストの色変更
				if(m_uiText != null)
				{
					m_uiText.Color = m_currentColor;
				}
				
			}
			
			if(m_uiText != null)
			{
				// Shows the drawn fraction as whole units over the max, so 0.25 of 200 reads
				// 50/200 and the count follows the smoothing.
				m_uiText.Text = Mathf.RoundToInt(m_dispValue*m_maxValue).ToString() + "/" + Mathf.RoundToInt(m_maxValue).ToString();
			
			}
		}                
		#endregion
	}
}
