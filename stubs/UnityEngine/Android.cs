// Stand-in for the Unity engine's Android bridge (not the engine, no Java): the calls do nothing
// but are listed in Calls, so the host can see what reached the bridge.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Each call made, as "class.method".</summary>
        public static readonly List<string> Calls = new List<string>();
        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
        public void Call(string methodName, params object[] args) { Calls.Add(m_ClassName + "." + methodName); }
        public T Call<T>(string methodName, params object[] args) { Call(methodName); return default(T); }
        public void CallStatic(string methodName, params object[] args) { Calls.Add(m_ClassName + "." + methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName); return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Set<T>(string fieldName, T value) { }
        public void SetStatic<T>(string fieldName, T value) { }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
