// Stand-in for the Unity engine's Resources (not the engine).
namespace UnityEngine
{
    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        /// <summary>The Resources folder that the host names, else ./Resources.</summary>
        public static string Folder { get; set; } = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Resources");

        /// <summary>
        /// The file at path under Folder, named as in the engine without its extension ("fx/spark" finds
        /// fx/spark.txt); any file loads as a TextAsset named after it. Null when there is none.
        /// </summary>
        public static Object Load(string path)
        {
            string file = System.IO.Path.Combine(Folder, path);
            string dir = System.IO.Path.GetDirectoryName(file);
            if (!System.IO.Directory.Exists(dir)) return null;
            string[] found = System.IO.Directory.GetFiles(dir, System.IO.Path.GetFileName(file) + ".*");
            if (found.Length == 0) return null;
            System.Array.Sort(found);
            return new TextAsset(System.IO.File.ReadAllBytes(found[0])) { name = System.IO.Path.GetFileName(path) };
        }

        /// <summary>As Load, null when what is there is not a T.</summary>
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path) }; }

        /// <summary>Nothing to free: what was loaded is the garbage collector's.</summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
