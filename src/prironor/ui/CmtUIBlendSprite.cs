using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using prironor.gfx;

namespace prironor.ui
{
    /// <summary>
    /// Sprite whose colour is split into channels, each with its own colour and blend options.
    /// </summary>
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
                // When enabled, a change to m_color is applied again as soon as it differs from
                // the last colour set.
                if (m_color != m_currentColor)
                {
                    SetColor(m_color);
                }
            }
        }

        public override void SetColor(Color color)
        {
            m_color = color;
            // Recording the applied colour here stops Update from applying the same colour again
            // next frame.
            m_currentColor = color;

            UpdateColors();
        }

        public void SetChannelColor(int idx, Color color)
        {
            // idx must be within m_channels, otherwise the list throws
            // ArgumentOutOfRangeException.
            m_channels[idx].SetColor(color);

            UpdateColors();
        }

        public CmtUIColorChannel AddChannel()
        {
            // The new channel is not put into m_channels. Add it through Channels for it to be
            // used.
            CmtUIColorChannel c = new CmtUIColorChannel();

            return c;
        }

        public CmtUIColorChannel GetChannel(int idx)
        {
            return m_channels[idx];
        }

        protected void UpdateColors()
        {
        }
    }
}
