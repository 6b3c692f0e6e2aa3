/*
 * Keeps an ordered list of layers that AddLayer appends to, duplicates included.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmtEventQueue
{
    public List<CmtEventLayer> m_eventLayer = new List<CmtEventLayer>();

    public void AddLayer(CmtEventLayer layer)
    {
        m_eventLayer.Add(layer);
    }
}
