/*
 * Each LateUpdate scales this object so that its rect, measured once in Awake, matches the parent
 * RectTransform's current width and height. Example: a 100×50 rect inside a 200×200 parent gets a
 * scale of 2 by 4.
 */
using UnityEngine;
using UnityEngine.UI;



namespace prironor.ui
{
	// Used to scale content to the parent dimensions
	//
	[ExecuteInEditMode]
	public class CmtUIScaleToParent : MonoBehaviour
	{

		[SerializeField]
		protected Vector2 m_baseDimensions;

		protected RectTransform m_rectParent;
		protected RectTransform m_recttrans;

		private void Awake()
		{
			GetParent();

			m_recttrans = GetComponent<RectTransform>();
			if( m_recttrans != null )
			{
				// The rect's size at Awake replaces the serialized base dimensions.
				m_baseDimensions.x = m_recttrans.rect.width;
				m_baseDimensions.y = m_recttrans.rect.height;
			}
		}

		[ExecuteInEditMode]
		private void LateUpdate()
		{
			// While the parent has no RectTransform, each frame retries the lookup and skips
			// scaling.
			if( m_rectParent == null )
			{
				GetParent();
				return;
			}

			Vector2 parentDims = new Vector2( m_rectParent.rect.width, m_rectParent.rect.height );

			transform.localScale = new Vector2( parentDims.x / m_baseDimensions.x, parentDims.y / m_baseDimensions.y );

		}

		private void GetParent() 
		{
			m_rectParent = transform.parent.GetComponent<RectTransform>();
		}
	}
}
