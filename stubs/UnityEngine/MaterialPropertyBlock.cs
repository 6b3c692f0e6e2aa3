// Stand-in for the Unity engine's MaterialPropertyBlock (not the engine): it holds the values a
// renderer draws with in place of its material's; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public void AddColor(string name, Color value) { m_Values[name] = value; }
        public void AddTexture(string name, Texture value) { m_Values[name] = value; }
    }
}
