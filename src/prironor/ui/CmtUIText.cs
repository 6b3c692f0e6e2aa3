/*
 * Sets text and colour and reads metrics through whichever text component sits on the renderer
 * object, so callers need not know which text system draws it. Init detects the component once and
 * records its kind in m_textType; Text, CharacterSize, LineSpacing and SetColor then switch on
 * that kind.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prironor.ui
{
	[ExecuteInEditMode]
	public class CmtUIText : CmtUIElementBase
	{
		public enum eTextRendererType
		{
			NONE,
			EZ_TEXT,
			TEXT_MESH,
			UI_TEXT,
			NGUI_LABEL
		}

		[SerializeField] protected GameObject m_textRenderer;
		protected SpriteText m_ezSpriteText;
		protected TextMesh m_unityTextMesh;
		protected Text	m_unityUIText;
		protected UILabel m_uiLabel;
 
		/// <summary>
		/// Stays NONE until Init runs; with NONE the setters only store values.
		/// </summary>
		protected eTextRendererType m_textType;

		/// <summary>
		/// Cached copy; the getter returns it rather than reading the component back.
		/// </summary>
		protected string m_text;

		public string Text
		{
			get {
				return m_text;
			}

			set {
				m_text = value;

				// Writes go only to the detected component; any others on the object are left
				// unchanged.
				switch(m_textType) {
				case eTextRendererType.EZ_TEXT:
					m_ezSpriteText.Text = value;
					break;

				case eTextRendererType.TEXT_MESH:
					m_unityTextMesh.text = value;
					break;

				case eTextRendererType.UI_TEXT:
					m_unityUIText.text = value;
					break;

				case eTextRendererType.NGUI_LABEL:
					m_uiLabel.text = value;
					break;

				}
			}
		}

		public float CharacterSize
		{
			get {
				switch(m_textType) {
				case eTextRendererType.EZ_TEXT:
					return m_ezSpriteText.characterSize;

				case eTextRendererType.TEXT_MESH:
					return m_unityTextMesh.characterSize;

				case eTextRendererType.UI_TEXT:
					// UI Text gives its integer fontSize, widened to float.
					return m_unityUIText.fontSize;

				case eTextRendererType.NGUI_LABEL:
					return m_uiLabel.relativeSize.y;

				}
				return 0;
			}
		}

		public float LineSpacing
		{
			get {
				switch(m_textType) {
				case eTextRendererType.EZ_TEXT:
					return m_ezSpriteText.lineSpacing;

				case eTextRendererType.TEXT_MESH:
					return m_unityTextMesh.lineSpacing;

				case eTextRendererType.UI_TEXT:
					return m_unityUIText.lineSpacing;

				case eTextRendererType.NGUI_LABEL:
					// NGUI labels report no line spacing here, and neither does a missing
					// component.
					return 0;

				}
				return 0;
			}
		}

		public override void Init()
		{
			if (m_initialized)
				return;

			base.Init();

			if (m_textRenderer == null) {
				m_textRenderer = this.gameObject;
			}

			m_ezSpriteText = m_textRenderer.GetComponent<SpriteText>();
			m_unityTextMesh = m_textRenderer.GetComponent<TextMesh>();
			m_unityUIText = m_textRenderer.GetComponent<Text>();
			m_uiLabel = m_textRenderer.GetComponent<UILabel>();

			// When several components are present, the first in this order wins: SpriteText,
			// TextMesh, Text, UILabel.
			if (m_ezSpriteText != null) {
				m_textType = eTextRendererType.EZ_TEXT;
			} else if (m_unityTextMesh != null) {
				m_textType = eTextRendererType.TEXT_MESH;
			} else if (m_unityUIText != null) {
				m_textType = eTextRendererType.UI_TEXT;
			} else if (m_uiLabel != null) {
				m_textType = eTextRendererType.NGUI_LABEL;
			} else {
				m_textType = eTextRendererType.NONE;
			}


		}

		public override void SetColor (Color color)
		{
			base.SetColor (color);

			switch (m_textType) {
			case eTextRendererType.EZ_TEXT:
				m_ezSpriteText.Color = color;
				break;

			case eTextRendererType.TEXT_MESH:
				m_unityTextMesh.color = color;
				break;

			case eTextRendererType.UI_TEXT:
				m_unityUIText.color = color;
				break;

			case eTextRendererType.NGUI_LABEL:
				m_uiLabel.color = color;
				break;
			}

			// Recorded after the renderer is updated, and also when no text component was found.
			m_currentColor = color;
		}
	} 
}
