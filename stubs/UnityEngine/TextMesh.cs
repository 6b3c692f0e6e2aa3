// Stand-in for the Unity engine's TextMesh (not the engine): it holds its text and look; nothing is drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
    }
}
