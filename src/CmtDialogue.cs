/*
 * Holds dialogue lines and auto-play settings; StartDialogue calls Start on the first line only.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmtDialogue {

    public List<CmtDialogueLine> m_line;
    public bool m_bAutoPlay;
    public float m_autoSpeed;

    public void StartDialogue()
    {
        m_line[0].Start();
    }

    public void Run()
    {
    }
}
