using UnityEngine;

using prironor.io;
using prironor.audio;

/// <summary>
/// One dialogue entry; CmtDialogue.StartDialogue calls Start on the first one.
/// </summary>
public class CmtDialogueLine {
   
    public int m_id;
    public string m_text;
    
    public void Start(){}
}
