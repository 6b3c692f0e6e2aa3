/*
 * Applies the element's colour to a SpriteRenderer and a UI Image on a chosen renderer object,
 * which defaults to its own GameObject. Init takes the colour already held at start-up, and
 * SetColor then pushes each change to whichever of the two components exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prironor.ui
{
	[ExecuteInEditMode]
	public class CmtUISprite : CmtUIElementBase
	{
		[SerializeField] protected GameObject m_rendererObject;
		protected SpriteRenderer m_spriteRenderer;
		protected Image m_uiImage;

		public override void Init()
		{
			if (m_initialized)
				return;

			base.Init();

			if (m_rendererObject == null) {
				m_rendererObject = this.gameObject;
			}

			if (m_spriteRenderer == null) {
				m_spriteRenderer = m_rendererObject.GetComponent<SpriteRenderer>();

				if (m_spriteRenderer != null) {
					m_spriteRenderer.color = Color;
				}
			}

			if (m_uiImage == null) {
				m_uiImage = m_rendererObject.GetComponent<Image>();

				if (m_uiImage != null) {
					m_uiImage.color = Color;
				}
			}
		}

		public override void SetColor(Color color)
		{
			base.SetColor(color);

			if (m_spriteRenderer != null) {
				m_spriteRenderer.color = color;
			}

			if (m_uiImage != null) {
				m_uiImage.color = color;
			}
		}
	} 
}
