/*
 * Shows one sprite from an array, chosen by an index that can be set as a float, for example by an
 * animation. Update floors the float and applies it whenever it differs from the index last shown.
 */
using UnityEngine;

namespace prironor.ui
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class CmtUISpriteAnimator : CmtUISprite
	{
		[SerializeField] protected Sprite[] m_sprite;
		[SerializeField] protected float m_spriteIndex;
		protected int m_currentSpriteIndex;

		public override void Init()
		{
			if (m_initialized)
				return;

			base.Init();

			if (m_spriteRenderer == null) {
				m_spriteRenderer = GetComponent<SpriteRenderer>();
			}

			m_initialized = true;
		}

		public void Update()
		{
			// Setting 2.7 shows index 2 and writes 2 back, so the next frame compares equal; an
			// index outside the array is ignored and retried each frame.
			if (m_spriteIndex != m_currentSpriteIndex) {
				SetSpriteIndex(Mathf.FloorToInt(m_spriteIndex));
			}
		}

		public void SetSpriteRenderer(SpriteRenderer spriteRenderer)
		{
			m_spriteRenderer = spriteRenderer;
		}

		public SpriteRenderer GetSpriteRenderer()
		{
			return m_spriteRenderer;
		}

		public void SetSpriteArray(Sprite[] sprites)
		{
			m_sprite = sprites;
		}

		public void SetSpriteAtIndex(int idx, Sprite sprite)
		{
			m_sprite[idx] = sprite;
		}

		public void SetSpriteIndex(int idx)
		{
			if (!m_initialized) {
				Init();
			}

			if (idx < 0) {
				return;
			}

			if (idx >= m_sprite.Length) {
				return;
			}

			m_spriteRenderer.sprite = m_sprite[idx];
			m_spriteIndex = idx;
			m_currentSpriteIndex = idx;
		}
	}
}
