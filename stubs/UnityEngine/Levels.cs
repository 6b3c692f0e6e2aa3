// Stand-in for the Unity engine's levels (not the engine): the scenes the host registers by name, each a
// builder in code. Application.LoadLevel and LoadLevelAsync switch to one at the start of the next frame,
// destroying every scene object that DontDestroyOnLoad does not keep.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Levels
    {
        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static readonly HashSet<GameObject> s_Kept = new HashSet<GameObject>();
        private static string s_Next;
        private static AsyncOperation s_Op;

        /// <summary>The builder of the scene that Application.LoadLevel(name) switches to.</summary>
        public static void Register(string name, Action build) { s_Builders[name] = build; }

        /// <summary>The switch to come; null, with an error logged, for a name never registered.</summary>
        internal static AsyncOperation Load(string name)
        {
            if (!s_Builders.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered");
                return null;
            }
            s_Next = name;
            return s_Op = new AsyncOperation { isDone = false };
        }

        internal static void Keep(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) s_Kept.Add(go.transform.root.gameObject);
        }

        internal static void Reset() { s_Next = null; s_Kept.Clear(); }

        /// <summary>At the start of a frame: the switch that Load asked for, if any.</summary>
        internal static void Switch()
        {
            if (s_Next == null) return;
            string name = s_Next;
            s_Next = null;
            foreach (GameObject go in Engine.SceneObjects().Where(g => g.transform.parent == null && !s_Kept.Contains(g)))
                Engine.DestroyNow(go);
            s_Builders[name]();
            s_Op.isDone = true;
        }
    }
}
