// Stand-in for the Unity engine's Plane (not the engine): the points p with Dot(normal, p) + distance = 0.
namespace UnityEngine
{
    public struct Plane
    {
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
        public Plane(Vector3 a, Vector3 b, Vector3 c) : this(Vector3.Cross(b - a, c - a), a) { }

        /// <summary>Whether the ray meets the plane ahead of its origin; enter, how far along it (0 when parallel).</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            enter = Mathf.Approximately(along, 0f) ? 0f : -(Vector3.Dot(ray.origin, normal) + distance) / along;
            return !Mathf.Approximately(along, 0f) && enter > 0f;
        }

        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }
}
