/*
 * Fits a base width×height design to an orthographic camera's view, either by setting localScale
 * or by setting the RectTransform's sizeDelta. Init picks the camera (Camera.main when none is
 * set), reads the base size from the RectTransform when one exists, and runs one Resize. Update
 * reruns Resize every frame, or only when the camera aspect changes. Rescale and ResizeRect use
 * the same ratios of camera extent to base size, and both record the aspect they used.
 */
using UnityEngine;

namespace prironor.ui
{
	[ExecuteInEditMode]
	public class CmtUIAutoResize : MonoBehaviour
	{
	//-------------------------------------
		#region enums
		public enum eMode
		{
			/// <summary>
			/// clamp_height scales uniformly by the height ratio and clamp_width by the width
			/// ratio. fit uses whichever of those keeps both axes inside the view, and stretch
			/// scales each axis by its own ratio.
			/// </summary>
			clamp_height,
			clamp_width,
			fit,
			stretch,
		}

		public enum eScaleTarget
		{
			SCALE,
			RECT
		}
		#endregion
	//-------------------------------------
		#region consts
		#endregion
	//-------------------------------------
		#region serialized members
		[SerializeField]
		protected bool m_bEnabled = true;
		/// <summary>
		/// When false, Update resizes only after the camera aspect changes.
		/// </summary>
		[SerializeField]
		protected bool m_updateEachFrame;
		[SerializeField]
		protected float m_baseWidth = 320.0f;
		[SerializeField]
		protected float m_baseHeight = 640.0f;
		[SerializeField]
		protected Camera m_camera;
		[SerializeField]
		protected eMode m_scaleMode;
		[SerializeField]
		protected eScaleTarget m_scaleTarget;
		#endregion
	//-------------------------------------
		#region protected members
		protected float m_baseAspect;
		/// <summary>
		/// Aspect at the last resize, compared in Update to detect changes.
		/// </summary>
		protected float m_lastCamAspect;
		protected float m_cameraHeight;
		protected float m_cameraWidth;
		protected bool m_initialized = false;
		#endregion
	//-------------------------------------
		#region cached members
		protected RectTransform m_rectTransform;
	
		#endregion
	//-------------------------------------
		#region MonoBehaviour methods
		public void Awake()
		{
			Init();
		}
		#endregion
	//-------------------------------------
		#region public methods
		public void Init()
		{
			if( m_initialized )
			{
				return;
			}

			// Update and both resize paths read m_camera.aspect with no null check.
			if( m_camera == null )
			{
				m_camera = Camera.main;
			}

			m_rectTransform = GetComponent<RectTransform>();

			// The added component is not stored in m_rectTransform, so the base size stays at the
			// serialized values and ResizeRect looks the component up again.
			if( (m_rectTransform == null) && (m_scaleTarget == eScaleTarget.RECT) )
			{
				Debug.LogWarning( "No RectTransform to resize, add a rectTransform component" );
				gameObject.AddComponent<RectTransform>();
			}

			//dimension from rect (if any)
			if( m_rectTransform != null )
			{
				// The rect's current size replaces the serialized base width and height.
				m_baseWidth = m_rectTransform.rect.width;
				m_baseHeight = m_rectTransform.rect.height;
			}

			//only resize if scaling enabled
			if( m_bEnabled )
			{
				Resize();
			}

			m_initialized = true;
		}

		public void Update()
		{
			if( m_bEnabled )
			{
				// Resize runs either every frame or only when the camera aspect has changed since
				// the last resize.
				if( m_updateEachFrame || (m_lastCamAspect != m_camera.aspect) )
				{
					Resize();
				}
			}
		}

		public void Resize()
		{
			if( m_scaleTarget == eScaleTarget.RECT )
			{
				ResizeRect();
			}
			else if( m_scaleTarget == eScaleTarget.SCALE )
			{
				Rescale();
			}
		}

		public void Rescale()
		{
			m_lastCamAspect = m_camera.aspect;
			m_baseAspect = m_baseWidth / m_baseHeight;

			Vector3 scale = Vector3.zero;

			// The orthographic size is half the view height. Example: a size of 5 gives a height
			// of 10 world units, and an aspect of 1 gives a width of 10. With a 320×640 base,
			// scaleY is 10/640 = 0.015625 and scaleX is 10/320 = 0.03125.
			float cameraHeight = m_camera.orthographicSize * 2;
			float scaleY = cameraHeight / m_baseHeight;

			float cameraWidth = cameraHeight * m_camera.aspect;
			float scaleX = cameraWidth / m_baseWidth;

			m_cameraHeight = cameraHeight;
			m_cameraWidth = m_cameraHeight * m_camera.aspect;

			if( m_scaleMode == eMode.fit )
			{
				// In the example the base aspect of 0.5 is below the camera aspect of 1, so scaleY
				// is used. The content then becomes 5 units wide and 10 tall and fits the view.
				if( m_baseAspect > m_camera.aspect )
				{
					scale = new Vector3( scaleX, scaleX, 1.0f );
					transform.localScale = scale;
				}
				else
				{
					scale = new Vector3( scaleY, scaleY, 1.0f );
					transform.localScale = scale;
				}
			}
			else if( m_scaleMode == eMode.stretch )
			{
				scale = new Vector3( scaleX, scaleY, 1.0f );
				transform.localScale = scale;
			}
			else if( m_scaleMode == eMode.clamp_width )
			{
				scale = new Vector3( scaleX, scaleX, 1.0f );
				transform.localScale = scale;
			}
			else if( m_scaleMode == eMode.clamp_height )
			{
				scale = new Vector3( scaleY, scaleY, 1.0f );
				transform.localScale = scale;
			}
		}

		public void ResizeRect()
		{
			if( m_rectTransform == null )
			{
				m_rectTransform = GetComponent<RectTransform>();

				// Without one there is nothing to resize.
				if( m_rectTransform == null )
				{
					return;
				}
			}

			m_lastCamAspect = m_camera.aspect;
			m_baseAspect = m_baseWidth / m_baseHeight;

			float cameraHeight = m_camera.orthographicSize * 2;
			float scaleY = cameraHeight / m_baseHeight;

			float cameraWidth = cameraHeight * m_camera.aspect;
			float scaleX = cameraWidth / m_baseWidth;

			m_cameraHeight = cameraHeight;
			m_cameraWidth = m_cameraHeight * m_camera.aspect;

			// The Vector3 is converted to a Vector2, dropping z.
			Vector2 size = Vector3.zero;

			// The same choice of ratio as in Rescale, applied to the size instead of the scale.
			// The example above gives a size of (5, 10).
			if( m_scaleMode == eMode.fit )
			{
				if( m_baseAspect > m_camera.aspect )
				{
					size.x = m_baseWidth * scaleX;
					size.y = m_baseHeight * scaleX;
				}
				else
				{
					size.x = m_baseWidth * scaleY;
					size.y = m_baseHeight * scaleY;
				}
			}
			else if( m_scaleMode == eMode.stretch )
			{
				size.x = m_baseWidth * scaleX;
				size.y = m_baseHeight * scaleY;
			}
			else if( m_scaleMode == eMode.clamp_width )
			{
				size.x = m_baseWidth * scaleX;
				size.y = m_baseHeight * scaleX;
			}
			else if( m_scaleMode == eMode.clamp_height )
			{
				size.x = m_baseWidth * scaleY;
				size.y = m_baseHeight * scaleY;
			}

			// sizeDelta equals the rect's size only when its anchors coincide.
			m_rectTransform.sizeDelta = size;
		}
		#endregion
	}
}
