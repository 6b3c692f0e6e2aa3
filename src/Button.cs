/*
 * A MonoBehaviour with empty Start and Update, so attaching it adds no behaviour.
 */
using UnityEngine;

public class Button : MonoBehaviour 
{
  void Start () 
  {
  }

  void Update () 
  {
  
  }
}
