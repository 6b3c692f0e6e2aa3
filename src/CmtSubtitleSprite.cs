/*
 * Shows subtitle text: Show sets the text and activates the GameObject, Hide deactivates it, and
 * Color reads and writes the colour of m_uiText.
 */
using UnityEngine;
using UnityEngine.UI;

public class CmtSubtitleSprite : MonoBehaviour
{
    public Text m_uiText;

    public Color Color
    {
        get { return m_uiText.color; }
        set { m_uiText.color = value; }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show(string text)
    {
        m_uiText.text = text;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
