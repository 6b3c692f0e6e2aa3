/*
 * A Unity component exposing settable text, color and relative size properties.
 */
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text { get; set; }

    public Color color { get; set; }

    public Vector2 relativeSize { get; set; }
}
