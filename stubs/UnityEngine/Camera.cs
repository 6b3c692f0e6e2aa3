// Stand-in for the Unity engine (not the engine): a camera is found as the main one; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float m_Aspect = -1f;

        /// <summary>Half the height of the view in world units.</summary>
        public float orthographicSize { get; set; } = 5f;

        /// <summary>Width over height: the screen's until it is set, as in the engine.</summary>
        public float aspect { get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; } set { m_Aspect = value; } }

        /// <summary>Orthographic, as for a 2D game: from the screen point on the camera's plane along its forward.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            float x = (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect, y = (position.y / Screen.height * 2f - 1f) * orthographicSize;
            return new Ray(t.position + t.right * x + t.up * y, t.forward);
        }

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
