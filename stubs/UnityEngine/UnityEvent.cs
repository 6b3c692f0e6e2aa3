// Stand-in for the Unity engine's UnityEngine.Events namespace (not the engine): named by a library file, nothing in it used.
namespace UnityEngine.Events
{
    public class UnityEvent { }
}
