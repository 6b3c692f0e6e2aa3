/*
 * Component storing text, color, character size and line spacing as auto-properties.
 */
using UnityEngine;


public class SpriteText : MonoBehaviour {
    public string Text { get; set; }
    public Color Color { get; set; }
    public float characterSize { get; set; }
	public float lineSpacing { get; set; }
}
