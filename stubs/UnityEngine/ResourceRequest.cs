// Stand-in for the Unity engine's ResourceRequest (not the engine): Resources.LoadAsync loads at
// once, so the request is done when it is handed out.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
