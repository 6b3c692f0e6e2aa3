/*
 * Passes a color change on to child elements. For each child it mixes the container color with the
 * child's own color by the blend mode, then copies only the flagged channels into the child.
 */
namespace prironor.ui {
  using System.Collections.Generic;
  using UnityEngine;

  public class CmtUIContainer : CmtUIElementBase {
    [SerializeField]
    protected List<CmtUIElementBase> m_elements;

    [SerializeField]
    protected prironor.gfx.CmtGfxBlendOptions m_blendOptions;

    public override void Init() {
      base.Init();
    }

    public override void SetColor(Color color) {
      base.SetColor(color);

      for (int index = 0; index < m_elements.Count; ++index) {
        Color src = color;
        Color dest = m_elements[index].Color;
        // Any blend mode not handled below keeps the container color, the same as Override.
        Color blend = color;
        Color tar = dest;

        // First blend origin with target color.
        if (m_blendOptions.BlendMode == prironor.gfx.eColorBlendMode.Override) {
          blend = src;
        } else if (m_blendOptions.BlendMode == prironor.gfx.eColorBlendMode.Additive) {
          // Additive, channel by channel: child (0.5,0.5,0.5,1) plus container (0.2,0,0,0.5) gives
          // (0.7,0.5,0.5,1.5).
          blend = dest + src;
        } else if (m_blendOptions.BlendMode == prironor.gfx.eColorBlendMode.Multiply) {
          blend = dest * src;
        }

        // Second blend result with each channel.
        if (m_blendOptions.BlendR) {
          tar.r = blend.r;
        }
        if (m_blendOptions.BlendG) {
          tar.g = blend.g;
        }
        if (m_blendOptions.BlendB) {
          tar.b = blend.b;
        }
        if (m_blendOptions.BlendA) {
          tar.a = blend.a;
        }

        // Set color to each element.
        m_elements[index].SetColor(tar);
      }
    }

    public void AddElement(CmtUIElementBase element) {
      // An element already in the list is ignored, so it never gets the color twice.
      if (!m_elements.Contains(element)) {
        m_elements.Add(element);
      }
    }
  }
}
