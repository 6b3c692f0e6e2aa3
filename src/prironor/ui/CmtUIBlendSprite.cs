/*
 * Colours a sprite or UI image by passing a base colour through an ordered list of channels, each
 * of which blends its own colour onto the result. UpdateColors starts from m_color, feeds it
 * through every channel in list order, and writes the final colour to whichever of
 * m_spriteRenderer and m_uiImage is set. SetColor and SetChannelColor both run this pass. When
 * m_updateEachFrame is on, Update calls SetColor whenever m_color differs from m_currentColor.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using prironor.gfx;

namespace prironor.ui
{
    public class CmtUIBlendSprite : CmtUISprite
    {
        [Serializable]
        public class CmtUIColorChannel
        {
            [SerializeField]
            protected Color m_color;

            [SerializeField]
            protected CmtGfxBlendOptions m_blendOptions;

            protected Color m_currentColor;

            public void SetColor(Color color)
            {
                m_color = color;
                m_currentColor = color;
            }

            public Color BlendColor(Color color)
            {
                Color outColor = color;

                eColorBlendMode blendMode = m_blendOptions.BlendMode;

                // As a container does for its children: blend the channel's colour over the
                // incoming one, then keep the result only on the masked channels.
                Color blend = m_color;
                // For an incoming colour of (0.2, 0.2, 0.2, 1) and a channel colour of (0.5, 0, 0,
                // 0), Additive gives (0.7, 0.2, 0.2, 1) and Multiply gives (0.1, 0, 0, 0).
                // Additive sums are not clamped, so components can exceed 1. Any other mode uses
                // the channel colour unchanged.
                if (blendMode == eColorBlendMode.Additive)
                {
                    blend = color + m_color;
                }
                else if (blendMode == eColorBlendMode.Multiply)
                {
                    blend = color * m_color;
                }

                // Channels left unmasked keep the incoming value. In the example above, masking
                // only R with Additive yields (0.7, 0.2, 0.2, 1).
                if (m_blendOptions.BlendR) outColor.r = blend.r;
                if (m_blendOptions.BlendG) outColor.g = blend.g;
                if (m_blendOptions.BlendB) outColor.b = blend.b;
                if (m_blendOptions.BlendA) outColor.a = blend.a;

                return outColor;
            }
        }

        [SerializeField]
        protected List<CmtUIColorChannel> m_channels;

        [SerializeField]
        protected bool m_updateEachFrame;

        public List<CmtUIColorChannel> Channels
        {
            get { return m_channels; }
        }

        public void Update()
        {
            if (m_updateEachFrame)
            {
                // This catches changes to m_color made without SetColor, because SetColor always
                // sets both fields to the same value.
                if (m_color != m_currentColor)
                {
                    SetColor(m_color);
                }
            }
        }

        public override void SetColor(Color color)
        {
            m_color = color;
            m_currentColor = color;

            UpdateColors();
        }

        public void SetChannelColor(int idx, Color color)
        {
            // If idx is outside m_channels, the list indexer throws.
            m_channels[idx].SetColor(color);

            UpdateColors();
        }

        public CmtUIColorChannel AddChannel()
        {
            return new CmtUIColorChannel();
        }

        public CmtUIColorChannel GetChannel(int idx)
        {
            return m_channels[idx];
        }

        protected void UpdateColors()
        {
            Color color = m_color;
            for (int i = 0; i < m_channels.Count; ++i)
            {
                // Order matters, because each channel receives the output of the channel before
                // it.
                color = m_channels[i].BlendColor(color);
            }

            if (m_spriteRenderer != null)
            {
                m_spriteRenderer.color = color;
            }

            if (m_uiImage != null)
            {
                m_uiImage.color = color;
            }
        }
    }
}
