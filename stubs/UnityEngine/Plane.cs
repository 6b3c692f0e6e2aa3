// Stand-in for the Unity engine's Plane (not the engine): the points p with Dot(normal, p) + distance = 0.
namespace UnityEngine
{
    public struct Plane
    {
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
        public Plane(Vector3 a, Vector3 b, Vector3 c) : this(Vector3.Cross(b - a, c - a), a) { }

        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }
}
