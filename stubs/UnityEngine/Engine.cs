// Stand-in for the Unity engine (not the engine): the host's side of it. The host builds the scene,
// feeds input and runs frames at 30 fps; this class calls the MonoBehaviour messages and coroutines
// in the engine's order, clones prefabs for Instantiate, and destroys objects at the end of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene for the host one frame at a time, keeping the scene objects, the behaviours
    /// that have woken, the running coroutines and the delayed destroys in static lists that Reset
    /// empties. Step calls Start for enabled behaviours not yet started, then Update, coroutines
    /// waiting on anything but the end of the frame, LateUpdate, OnGUI and end-of-frame coroutines,
    /// and finally destroys whatever Destroy scheduled for now or earlier. Awaken, the enable and
    /// hierarchy hooks and DestroyNow send Awake, OnEnable, OnDisable and OnDestroy as objects
    /// change. Clone copies a prefab tree field by field, points references inside it at the
    /// copies, and then wakes the copy.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        private static readonly List<GameObject> s_Scene = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float at)> s_Doomed = new List<(Object, float)>();
        private const BindingFlags cAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Told of each URL that Application.OpenURL opens.</summary>
        public static event Action<string> UrlOpened;
        /// <summary>Set once Application.Quit is called.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>Empties the scene and the clock, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            s_Scene.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Doomed.Clear();
            UrlOpened = null;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Levels.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>A prefab: an asset object that gets no messages and that Find does not see.</summary>
        public static GameObject NewPrefab(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name, true);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, OnGUI, then the end of the frame.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            Levels.Switch();
            StartPending();
            foreach (MonoBehaviour b in Live()) if (b.m_Started) Call(b, "Update", null, true);
            RunCoroutines(false);
            StartPending();
            foreach (MonoBehaviour b in Live()) if (b.m_Started) Call(b, "LateUpdate", null, true);
            // Called once per frame here with no GUI event, whereas the engine calls OnGUI at
            // least twice a frame, for layout and for repaint, and again for each input event.
            foreach (MonoBehaviour b in Live()) if (b.m_Started) Call(b, "OnGUI", null, true);
            RunCoroutines(true);
            foreach (var d in s_Doomed.ToList())
                if (d.at <= Time.time) { s_Doomed.Remove(d); DestroyNow(d.obj); }
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = Mathf.RoundToInt(seconds / FrameTime); i < n && !QuitRequested; i++) Step();
        }

        /// <summary>Sends OnApplicationPause to every live behaviour, as when the app goes to the background.</summary>
        public static void Pause(bool pause)
        {
            foreach (MonoBehaviour b in Live()) Call(b, "OnApplicationPause", pause, true);
        }

        internal static void OpenURL(string url) { UrlOpened?.Invoke(url); }
        /// <summary>
        /// Only sets a flag, which makes Run stop stepping; unlike the engine, no OnApplicationQuit
        /// message is sent to the behaviours before quitting.
        /// </summary>
        internal static void Quit() { PlayerPrefs.Save(); QuitRequested = true; }

        public static IEnumerable<GameObject> SceneObjects() { return s_Scene.Where(g => !g.m_Destroyed).ToList(); }

        private static List<MonoBehaviour> Live()
        {
            return s_Behaviours.Where(b => !b.m_Destroyed && b.m_OnEnabled).ToList();
        }

        private static void StartPending()
        {
            foreach (MonoBehaviour b in Live())
            {
                if (b.m_Started || !b.m_OnEnabled) continue;
                b.m_Started = true;
                object r = Call(b, "Start", null, true);
                if (r is IEnumerator e) StartCoroutine(b, e);
            }
        }

        internal static void Register(GameObject go) { s_Scene.Add(go); }

        internal static bool IsAsset(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent) if (t.gameObject.m_IsAsset) return true;
            return false;
        }

        internal static Component Create(Type type, GameObject go)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            return c;
        }

        /// <summary>Awake and OnEnable for a component of an active scene object.</summary>
        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour b) || IsAsset(c.gameObject) || !c.gameObject.activeInHierarchy) return;
            if (!s_Behaviours.Contains(b)) s_Behaviours.Add(b);
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, "Awake", null, true);
            }
            if (b.enabled && !b.m_OnEnabled && !b.m_Destroyed)
            {
                b.m_OnEnabled = true;
                Call(b, "OnEnable", null, true);
            }
        }

        private static void Disable(MonoBehaviour b)
        {
            if (!b.m_OnEnabled) return;
            b.m_OnEnabled = false;
            Call(b, "OnDisable", null, true);
        }

        internal static void EnabledChanged(Behaviour c)
        {
            if (!(c is MonoBehaviour b) || !b.m_Awoken) return;
            if (b.enabled) Awaken(b); else Disable(b);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive) { HierarchyChanged(go, wasActive); }
        internal static void ParentChanged(GameObject go, bool wasActive) { HierarchyChanged(go, wasActive); }

        private static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (IsAsset(go)) return;
            if (!s_Scene.Contains(go)) RegisterTree(go);
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (Component c in Tree(go).Where(g => g.activeInHierarchy == now).SelectMany(g => g.m_Components.ToList()))
            {
                if (!(c is MonoBehaviour b)) continue;
                if (now) Awaken(b);
                else { Disable(b); StopCoroutines(b); }
            }
        }

        private static void RegisterTree(GameObject go)
        {
            foreach (GameObject g in Tree(go)) if (!s_Scene.Contains(g)) { g.m_IsAsset = false; s_Scene.Add(g); }
        }

        private static List<GameObject> Tree(GameObject go)
        {
            List<GameObject> list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform t in list[i].transform.m_Children) list.Add(t.gameObject);
            return list;
        }

        // ---------------------------------------------------------------- messages

        /// <summary>Calls the named method if the object's type (or a base) declares it; its result, or null.</summary>
        internal static object Call(object target, string method, object arg, bool optional = false)
        {
            foreach (MethodInfo m in Methods(target.GetType(), method))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) continue;
                try
                {
                    return m.Invoke(target, ps.Length == 1 ? new[] { arg } : null);
                }
                catch (TargetInvocationException e)
                {
                    // As in the engine, an exception in a message is logged and the frame goes on.
                    Debug.LogException(e.InnerException);
                    return null;
                }
            }
            if (!optional) Debug.LogError(target.GetType().Name + " has no method " + method);
            return null;
        }

        private static readonly Dictionary<(Type, string), List<MethodInfo>> s_Methods = new Dictionary<(Type, string), List<MethodInfo>>();

        /// <summary>The methods of that name, with at most one parameter, most derived first.</summary>
        private static List<MethodInfo> Methods(Type type, string method)
        {
            if (s_Methods.TryGetValue((type, method), out List<MethodInfo> found)) return found;
            found = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(cAll | BindingFlags.DeclaredOnly))
                    if (m.Name == method && m.GetParameters().Length <= 1) found.Add(m);
            return s_Methods[(type, method)] = found;
        }

        internal static void Send(GameObject go, string method, object value)
        {
            foreach (Component c in go.m_Components.ToList()) if (c is MonoBehaviour) Call(c, method, value, true);
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, object routine)
        {
            foreach (Coroutine co in s_Coroutines.Where(c => c.m_Owner == owner && (c == routine || c.m_Routine == routine)).ToList()) Finish(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines.Where(c => c.m_Owner == owner).ToList()) Finish(co);
        }

        private static void Finish(Coroutine co) { co.m_Done = true; s_Coroutines.Remove(co); }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_WaitUntil;
            if (w is Coroutine inner) return inner.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToList())
            {
                if (co.m_Done || co.m_Owner.m_Destroyed || !Ready(co, endOfFrame)) continue;
                Advance(co);
            }
        }

        private static void Advance(Coroutine co)
        {
            while (co.m_Stack.Count > 0)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.m_Done) return;
                if (!more) { co.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.m_Stack.Push(nested); continue; }
                if (y is CustomYieldInstruction custom) { co.m_Stack.Push(custom); co.m_Wait = null; return; }
                co.m_Wait = y;
                if (y is WaitForSeconds ws) co.m_WaitUntil = Time.time + ws.m_Seconds;
                return;
            }
            Finish(co);
        }

        // ---------------------------------------------------------------- destroy

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            s_Doomed.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
                foreach (GameObject g in Tree(go))
                {
                    foreach (Component c in g.m_Components.ToList()) DestroyComponent(c);
                    g.m_Destroyed = true;
                    s_Scene.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                // Ignored here without a word, whereas the engine logs an error when asked to
                // destroy a Transform, since a Transform can only go together with its GameObject.
                if (c is Transform) return;
                c.gameObject.m_Components.Remove(c);
                DestroyComponent(c);
            }
            else obj.m_Destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                Disable(b);
                StopCoroutines(b);
                if (b.m_Awoken) Call(b, "OnDestroy", null, true);
                s_Behaviours.Remove(b);
            }
            c.m_Destroyed = true;
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go) return CloneTree(go, parent);
            if (original is Component c)
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                CloneTree(c.gameObject, parent, map);
                return (Object)map[c];
            }
            Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", cAll).Invoke(original, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<object, object> map = null)
        {
            map = map ?? new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneObjects(original, map);
            root.name = original.name + "(Clone)";
            root.transform.localPosition = original.transform.position;
            root.transform.localRotation = original.transform.rotation;
            root.transform.localScale = original.transform.localScale;
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
                if (IsAsset(root)) return root;
            }
            RegisterTree(root);
            if (root.activeInHierarchy)
                foreach (GameObject g in Tree(root).Where(g => g.activeInHierarchy))
                    foreach (Component c in g.m_Components.ToList()) Awaken(c);
            return root;
        }

        private static GameObject CloneObjects(GameObject original, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(original.name, true);
            go.m_ActiveSelf = original.m_ActiveSelf;
            go.layer = original.layer;
            go.tag = original.tag;
            map[original] = go;
            if (original.transform is RectTransform rect)
            {
                RectTransform copy = go.AddComponent<RectTransform>();
                copy.sizeDelta = rect.sizeDelta;
                copy.pivot = rect.pivot;
            }
            map[original.transform] = go.transform;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            foreach (Component c in original.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = Create(c.GetType(), go);
                map[c] = copy;
            }
            foreach (Transform child in original.transform.m_Children)
            {
                GameObject cc = CloneObjects(child.gameObject, map);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        /// <summary>
        /// Copies what the engine would serialize: for the project's types public fields and
        /// [SerializeField] ones; for the engine's own components all their state. References to
        /// objects inside the cloned prefab are pointed at the clones.
        /// </summary>
        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(cAll | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engine && !Serializable(f.FieldType)) continue;
                    f.SetValue(to, CloneData(f.GetValue(from) ?? (engine ? null : Unset(f.FieldType)), map, engine));
                }
            }
        }

        /// <summary>What the engine's serializer makes of a field left null: an empty text, array or list, a new serializable object.</summary>
        private static object Unset(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return null;
            if (t.GetConstructor(cAll, null, Type.EmptyTypes, null) == null) return null;
            return Activator.CreateInstance(t, true);
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract;
        }

        private static object CloneData(object v, Dictionary<object, object> map, bool deep)
        {
            if (v == null) return null;
            if (v is Object o && map.TryGetValue(o, out object clone)) return clone;
            Type t = v.GetType();
            if (v is Object) return v;
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Namespace == "UnityEngine") return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneData(a.GetValue(i), map, deep), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list) copy.Add(CloneData(e, map, deep));
                return copy;
            }
            if (t.IsValueType || t.IsSerializable && !(v is Delegate))
            {
                object copy = t.IsValueType ? v : t.GetConstructor(cAll, null, Type.EmptyTypes, null) == null
                    ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
                if (map.ContainsKey(v)) return map[v];
                // The map hands back the first copy, so two fields that share one plain
                // serializable object still share one copy in the clone; the engine's serializer
                // stores such objects by value unless they are marked SerializeReference, so there
                // each field would get its own copy.
                if (!t.IsValueType) map[v] = copy;
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(cAll | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && !f.IsInitOnly && (deep || f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                            f.SetValue(copy, CloneData(f.GetValue(v), map, deep));
                return copy;
            }
            return deep ? v : null;
        }
    }
}
