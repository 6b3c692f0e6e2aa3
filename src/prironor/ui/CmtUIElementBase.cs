/*
 * Base for UI elements: Awake caches the transform, and then Scale and Position read and write its
 * local scale and position. It also keeps a color that SetColor records. Subclasses override Init,
 * Term and SetColor, while Awake and OnDestroy always call them.
 */
using UnityEngine;

namespace prironor.ui
{
	public class CmtUIElementBase : MonoBehaviour, ImtUIElement
	{
		[SerializeField]
		protected Color m_color = Color.white;
	
		protected Transform  m_transform;
		protected bool          m_initialized;
		protected Color         m_currentColor;
		
		#region IUIElement Members
		public virtual Color Color
		{
			get { return m_color; }
			set { SetColor( value ); }
		}
	
		public virtual Vector3 Scale
		{
			get { return m_transform.localScale; }
			set { m_transform.localScale = value; }
		}
	
		public virtual Vector3 Position
		{
			get { return m_transform.localPosition; }
			set { m_transform.localPosition = value; }
		}
		#endregion
		
		#region Monobehaviour Interface
		public void Awake()
		{
			Init();
		}
		public void OnDestroy()
		{
			Term();
		}
		#endregion
		
		#region Element Interface
		/// <summary>
		/// Later calls return at once because of the flag. Scale and Position need this to have run
		/// first, since they dereference the cached transform.
		/// </summary>
		public virtual void Init()
		{
			if( m_initialized )
			{
				return;
			}
			if( m_transform == null )
			{
				m_transform = gameObject.transform;
			}
	
			m_initialized = true;
		}
	
		public virtual void Term()
		{
			
		}
	
		public virtual void SetColor( Color color )
		{
			m_color = color;
			m_currentColor = color;
		}
		#endregion Element Interface

	}
}
