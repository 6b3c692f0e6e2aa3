// Stand-in for the Unity engine (not the engine): a camera is found as the main one; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active scene object tagged "MainCamera", as in the engine.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.isActiveAndEnabled && go.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }
    }
}
