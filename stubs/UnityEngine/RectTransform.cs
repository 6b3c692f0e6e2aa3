// Stand-in for the Unity engine's RectTransform (not the engine): a transform with a size and a pivot,
// which takes the place of the plain Transform when it is added, as in the engine.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>As a fraction of the size, (0.5, 0.5) the centre.</summary>
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>In local space, around the pivot.</summary>
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        /// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        /// <summary>A RectTransform in the place of t, with its parent, children and local values.</summary>
        internal static RectTransform Replace(Transform t)
        {
            RectTransform rt = new RectTransform { m_GameObject = t.gameObject, m_Parent = t.m_Parent };
            rt.localPosition = t.localPosition;
            rt.localRotation = t.localRotation;
            rt.localScale = t.localScale;
            rt.m_Children.AddRange(t.m_Children);
            foreach (Transform c in rt.m_Children) c.m_Parent = rt;
            if (t.m_Parent != null) t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(t)] = rt;
            t.gameObject.m_Components[t.gameObject.m_Components.IndexOf(t)] = rt;
            return rt;
        }
    }
}
