/*
 * A single dialogue entry holding a numeric id and its text.
 */
using UnityEngine;


public class CmtDialogueLine {
   
    public int m_id;
    public string m_text;
    
    public void Start(){}
}
