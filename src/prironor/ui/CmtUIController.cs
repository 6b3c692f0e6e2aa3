/*
 * Holds a UI event system and a serialized element list. AddInteractable passes items to the event
 * system, AddElement and RemoveElement edit the list, and Init, called from Start, does nothing.
 */
namespace prironor.ui {
  using System.Collections.Generic;
  using UnityEngine;

  public class CmtUIController : MonoBehaviour {
    [SerializeField]
    protected CmtUIEventSystem m_eventSystem;

    [SerializeField]
    protected List<CmtUIElementBase> m_listElement;

    public void Start() {
      this.Init();
    }

    public void Init() {
    }

    /**********************************************
    * Tools
    **********************************************/
    public void AddInteractable(ImtUIInteractable interactable) {
      m_eventSystem.AddElement(interactable);
    }

    public void AddElement(CmtUIElementBase element) {
      // Duplicates are allowed here; Remove takes out only the first match.
      m_listElement.Add(element);
    }

    public void RemoveElement(CmtUIElementBase element) {
      m_listElement.Remove(element);
    }
  }
}
