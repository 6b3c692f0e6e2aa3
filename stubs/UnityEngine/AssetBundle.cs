// Stand-in for the Unity engine's AssetBundle (not the engine): it wraps the bytes that WWW fetched and
// reads no assets from them.
namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        internal readonly byte[] m_Bytes;

        internal AssetBundle(byte[] bytes) { m_Bytes = bytes; }
    }
}
