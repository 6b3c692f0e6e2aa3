/*
 * Exercises the library's object pool, trail mesh, event player, downloaders, bundle manager,
 * scene loader, native library loader and garbage collector against the test engine, advancing
 * frames with Engine.Step and Engine.Run. The download tests serve a temp folder from a small
 * local HTTP server, and RunUntil steps frames with short sleeps until background work reports
 * back, failing after ten seconds. Fields the editor would set are written by reflection through
 * Set. Every test except the native loader test starts with Engine.Reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using prironor.io;
using UnityEngine;
using Xunit;

/// <summary>The library's pool, trail, events, downloads, bundles, scene and native loaders, and GC, called as a caller would.</summary>
public class LibraryIoTests
{
    [Fact]
    public void PoolHandsOutItsObjectsAndTakesThemBack()
    {
        Engine.Reset();
        GameObject prefab = Engine.NewPrefab("Shot");
        // The pool is filled with two instances up front, and all of them start inactive.
        CmtObjectPool pool = CmtObjectManager.CreatePool(prefab.transform, 2);
        Assert.All(Enumerable.Range(0, 2), i => Assert.False(pool.GetObj(i).activeSelf));

        GameObject a = CmtObjectManager.Create(prefab, new Vector3(3f, 4f, 0f), Quaternion.Euler(0f, 0f, 90f));
        Transform b = CmtObjectManager.Create<Transform>(prefab.transform);
        Assert.True(a.activeSelf && b.gameObject.activeSelf && a != b.gameObject);
        Assert.Equal(new Vector3(3f, 4f, 0f), a.transform.position);
        // Once both pooled objects are handed out, further creates return null instead of making
        // more.
        Assert.Null(CmtObjectManager.Create(prefab));
        Assert.Null(CmtObjectManager.Create(prefab, Vector3.zero, Quaternion.identity));

        // Freeing under its prefab deactivates the object and returns it to the pool. Being the
        // only free object, it is the next one allocated.
        CmtObjectManager.Free(a, prefab);
        Assert.False(a.activeSelf);
        Assert.Same(a, pool.AllocObject());
    }

    [Fact]
    public void MovedTrailBuildsARibbonThatAgesOut()
    {
        Engine.Reset();
        GameObject comet = new GameObject("Comet");
        CmtTrail trail = comet.AddComponent<CmtTrail>();
        // The camera comes after the trail's Awake, which then has none; a trail not billboarded needs none.
        new GameObject("Camera").AddComponent<Camera>().tag = "MainCamera";
        // The head is red and 2 wide, and the tail is blue and 0 wide.
        trail.colors = new[] { Color.red, Color.blue };
        trail.widths = new[] { 2f, 0f };
        // Twelve frames, with the comet moved 2 units to the right before each one.
        for (int i = 0; i < 12; i++)
        {
            comet.transform.position += new Vector3(2f, 0f, 0f);
            Engine.Step();
        }
        Mesh mesh = comet.transform.Find("Trail").GetComponent<MeshFilter>().mesh;
        Vector3[] v = mesh.vertices;
        Color[] c = mesh.colors;
        Assert.Equal(20, v.Length);
        // Vertices come in pairs, one on each side. The head pair sits at ±1, half the head width
        // of 2, around the trail's local origin.
        Assert.Equal(new Vector3(0f, -1f, 0f), v[0]);
        Assert.Equal(new Vector3(0f, 1f, 0f), v[1]);
        // The last pair lies more than 10 units behind, is narrower than the head and is bluer,
        // because width and color run from head to tail.
        Assert.True(v[18].x < -10f && v[19].y - v[18].y < 2f && c[18].b > c[0].b && c[0].r > 0.9f);
        // The first quad is two triangles built over its four vertices.
        Assert.Equal(new[] { 0, 1, 2, 3, 2, 1 }, mesh.triangles.Take(6));

        Engine.Run(1.5f);
        mesh = comet.transform.Find("Trail").GetComponent<MeshFilter>().mesh;
        // After 1.5 s standing still the points have aged out, leaving only the first quad's
        // indices and zeros after them.
        Assert.All(mesh.triangles.Skip(6), t => Assert.Equal(0, t));
    }

    /// <summary>
    /// Exposes the protected playback position so the test can read it.
    /// </summary>
    private class PlayerProbe : CmtEventPlayer { public float Position { get { return m_playbackPos; } } }

    [Fact]
    public void EventPlayerRunsOnlyWhilePlayingAndStopRewinds()
    {
        Engine.Reset();
        PlayerProbe player = new GameObject("Events").AddComponent<PlayerProbe>();
        // Before Play, frames do not advance the position.
        Engine.Run(1f);
        Assert.Equal(0f, player.Position);
        player.Play();
        Engine.Run(1f);
        player.Pause();
        Engine.Run(1f);
        // Pause holds the position near 1 s, and a second Play carries it to about 2 s. Stop
        // rewinds it to 0, and it stays there.
        Assert.InRange(player.Position, 0.95f, 1.05f);
        player.Play();
        Engine.Run(1f);
        Assert.InRange(player.Position, 1.95f, 2.05f);
        player.Stop();
        Engine.Run(1f);
        Assert.Equal(0f, player.Position);

        CmtEventQueue queue = new CmtEventQueue();
        CmtEventLayer layer = new CmtEventLayer();
        queue.AddLayer(layer);
        // AddLayer puts the layer into the public layer list.
        Assert.Same(layer, queue.m_eventLayer.Single());
    }

    /// <summary>
    /// Records every completion in arrival order, whether file metadata or a bundle, including the
    /// null handed over for a failed bundle.
    /// </summary>
    private class Told : ImtDownloadListener, ImtAssetDownloadListener
    {
        public List<object> Done = new List<object>();
        public void OnDownloadDone(CmtFileMeta meta) { Done.Add(meta); }
        public void OnDownloadDone(AssetBundle assetBundle) { Done.Add(assetBundle); }
    }

    [Fact]
    public void FileManagerDownloadsTheTableFilesIntoTheDataPath()
    {
        Engine.Reset();
        string site = Folder(), data = Folder();
        File.WriteAllText(Path.Combine(site, "a.txt"), "alpha");
        File.WriteAllBytes(Path.Combine(site, "b.bin"), new byte[] { 1, 2, 3 });
        Application.persistentDataPath = data;
        using (Server server = new Server(site))
        {
            CmtFileManager files = new GameObject("Files").AddComponent<CmtFileManager>();
            // The table lists ids 1, 2 and 4, so the request for id 3 has no entry. The server has
            // no lost.txt for id 4.
            Set(files, "m_resourceTable", new TextAsset("$,id,file\n$,1,a.txt\n$,2,b.bin\n$,4,lost.txt\n"));
            Set(files, "m_idHeader", "id");
            Set(files, "m_filenameHeader", "file");
            Set(files, "m_localRoot", "dl");
            Set(files, "m_serverRoot", server.Root);
            Told told = new Told();
            files.DownloadFile(1, told);
            files.DownloadFile(2, told);
            files.DownloadFile(3, told);
            // Only ids 1 and 2 are expected to report.
            RunUntil(() => told.Done.Count == 2);

            Assert.Equal(new[] { 1, 2 }, told.Done.Cast<CmtFileMeta>().Select(m => m.ID).OrderBy(i => i));
            Assert.All(told.Done.Cast<CmtFileMeta>(), m => Assert.True(m.IsDownloaded && m.DownloadProgress == 1f));
            Assert.Equal("alpha", File.ReadAllText(files.GetFileMeta(1).FullPath));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(files.GetFileMeta(2).FullPath));
            // Files land under the data path, inside the local root dl.
            Assert.StartsWith(Path.Combine(CmtDataUtils.DataPath(), "dl"), files.GetFileMeta(2).FullPath);

            // A file already there is not fetched again: the callback is told at once.
            CmtFileMeta again = null;
            files.DownloadFile("a.txt", files.GetFileMeta(1).Filepath, server.Root + "missing", m => again = m);
            Assert.Equal("alpha", File.ReadAllText(again.FullPath));

            // A file the server lacks is not saved, by either call; a manager with no table finds no file.
            Told lost = new Told();
            files.DownloadFile(4, lost);
            CmtFileMeta none = null;
            files.DownloadFile("none.txt", files.GetFileMeta(1).Filepath, server.Root + "none.txt", m => none = m);
            RunUntil(() => lost.Done.Count == 1 && none != null);
            // The listener and the callback are both told, yet neither metadata object is marked
            // downloaded.
            Assert.False(files.GetFileMeta(4).IsDownloaded || none.IsDownloaded);
            Assert.Null(new GameObject("NoTable").AddComponent<CmtFileManager>().GetFileMeta(1));
        }
    }

    [Fact]
    public void DownloaderSavesWhatItFetchedAndNothingOnFailure()
    {
        Engine.Reset();
        string site = Folder(), to = Path.Combine(Folder(), "sub", "c.txt");
        File.WriteAllText(Path.Combine(site, "c.txt"), "gamma");
        List<WWW> done = new List<WWW>();
        // These are file URIs with no server. The target's sub folder does not exist beforehand.
        CmtFileDownloader.Instance.Download(new Uri(Path.Combine(site, "c.txt")).AbsoluteUri, to, done.Add);
        CmtFileDownloader.Instance.Download(new Uri(Path.Combine(site, "none.txt")).AbsoluteUri, to + ".none", done.Add);
        RunUntil(() => done.Count == 2);

        Assert.Equal("gamma", File.ReadAllText(to));
        Assert.NotNull(done.Single(w => w.url.EndsWith("none.txt")).error);
        // A failed fetch carries an error and writes no file.
        Assert.False(File.Exists(to + ".none"));
    }

    [Fact]
    public void BundleIsFetchedByUrlAndVersionAndKept()
    {
        Engine.Reset();
        string site = Folder();
        File.WriteAllBytes(Path.Combine(site, "items.bundle"), new byte[] { 7, 7, 7 });
        using (Server server = new Server(site))
        {
            CmtAssetBundleManager bundles = new GameObject("Bundles").AddComponent<CmtAssetBundleManager>();
            Told told = new Told();
            bundles.SetListener(told);
            List<AssetBundle> handed = new List<AssetBundle>();
            // Bundle lookups are keyed by URL and version. gone.bundle gets a 404.
            bundles.DownloadBundle(server.Root + "items.bundle", 3, b => handed.Add(b));
            bundles.DownloadBundle(server.Root + "gone.bundle", 1, b => handed.Add(b));
            RunUntil(() => handed.Count == 2);

            // The failed download hands over null, so exactly one bundle is non-null.
            AssetBundle got = handed.Single(b => b != null);
            Assert.Same(got, bundles.GetBundle(server.Root + "items.bundle", 3));
            // The same URL with version 2 does not match the bundle stored under version 3.
            Assert.Null(bundles.GetBundle(server.Root + "items.bundle", 2));
            Assert.Null(bundles.GetBundle(server.Root + "gone.bundle", 1));
            Assert.Equal(handed.Cast<object>(), told.Done);

            // Fetched again, the bundle is handed over and kept in place of the first.
            bundles.DownloadBundle(server.Root + "items.bundle", 3, b => handed.Add(b));
            RunUntil(() => handed.Count == 3);
            Assert.Same(handed[2], bundles.GetBundle(server.Root + "items.bundle", 3));
            // The listener is told again on the refetch, for three in all.
            Assert.Equal(3, told.Done.Count);
        }
    }

    [Fact]
    public void SceneLoaderSwitchesThroughTheLoaderScene()
    {
        Engine.Reset();
        CmtSceneLoader loader = null;
        // Registers builders that the test engine runs when a scene of that name loads. The loader
        // scene's builder keeps its CmtSceneLoader across loads.
        Levels.Register("SceneSyachiLoader", () =>
        {
            loader = new GameObject("Loader").AddComponent<CmtSceneLoader>();
            UnityEngine.Object.DontDestroyOnLoad(loader);
        });
        Levels.Register("Stage", () => new GameObject("Stage"));
        new GameObject("Title");

        CmtSceneLoader.LoadScene("Stage");
        Engine.Step();
        // After one frame the old scene is gone and the loader exists at progress 0.
        Assert.Null(GameObject.Find("Title"));
        Assert.Equal(0f, loader.LoadProgress);
        Engine.Step();
        Assert.NotNull(GameObject.Find("Stage"));
        // A destroyed Unity object equals null only through Unity's == operator, hence == rather
        // than Assert.Null.
        Assert.True(loader == null);
    }

    [Fact]
    public void LibLoaderLoadsANativeLibraryAndSaysWhenItCannot()
    {
        string plugin = Path.Combine(Folder(), "libplugin.so");
        // A copy under a new name gives a path that appears in the process maps only if this load
        // mapped it.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "libkernel32.so"), plugin);
        TextWriter stderr = Console.Error;
        StringWriter said = new StringWriter();
        // The loader's messages are captured from standard error and restored in the finally.
        Console.SetError(said);
        try
        {
            CmtLibLoader.LoadNativeDLL(plugin);
            CmtLibLoader.LoadNativeDLL("libnothing-here.so");
        }
        finally
        {
            Console.SetError(stderr);
        }
        // /proc/self/maps lists the files mapped into the process.
        Assert.Contains(plugin, File.ReadAllText("/proc/self/maps"));
        Assert.Contains("Native DLL loaded : " + plugin, said.ToString());
        Assert.Contains("Could not load Native DLL: libnothing-here.so", said.ToString());
        // The Assets/Plugins folder under the working directory has been added to PATH.
        Assert.Contains(Path.Combine(Environment.CurrentDirectory, "Assets", "Plugins"), Environment.GetEnvironmentVariable("PATH"));
    }

    [Fact]
    public void GarbageCollectorCollectsEveryNthFrame()
    {
        Engine.Reset();
        // Twelve frames at one collection every fifth frame allow exactly two. Generation-2 counts
        // are compared because only a full collection raises them.
        CmtGarbageCollector gc = new CmtGarbageCollector { Frequency = 5 };
        int before = GC.CollectionCount(2);
        for (int i = 0; i < 12; i++)
        {
            Engine.Step();
            gc.Run();
        }
        Assert.Equal(2, GC.CollectionCount(2) - before);
    }

    // ---------------------------------------------------------------- helpers

    private static string Folder()
    {
        // A unique folder per call, so each test's site and target folders are kept apart.
        string dir = Path.Combine(Path.GetTempPath(), "io-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Sets a serialized field, as the editor would.</summary>
    private static void Set(object target, string field, object value)
    {
        // Finds only fields visible from the object's own type. An unknown name makes GetField
        // return null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    /// <summary>Runs frames until the condition holds, for 10 seconds at most.</summary>
    private static void RunUntil(Func<bool> condition)
    {
        // The ten-second deadline uses wall-clock time. Each pass steps a frame and sleeps 5 ms so
        // background threads can make progress, and the final assert turns a timeout into a
        // failure.
        DateTime end = DateTime.UtcNow.AddSeconds(10);
        while (!condition() && DateTime.UtcNow < end)
        {
            Engine.Step();
            Thread.Sleep(5);
        }
        Assert.True(condition());
    }

    /// <summary>Serves the files of a folder on 127.0.0.1 until disposed.</summary>
    private sealed class Server : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();

        public Server(string folder)
        {
            // Port 0 lets the system pick a free port. The probe is stopped again so that
            // HttpListener can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            m_Listener.Prefixes.Add(Root);
            m_Listener.Start();
            // Serves on a thread-pool task, because GetContext blocks until a request arrives.
            Task.Run(() => Serve(folder));
        }

        public string Root { get; private set; }

        private void Serve(string folder)
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_Listener.GetContext(); }
                catch (Exception) { return; }
                // The URL path is mapped into the folder. A missing file gets a 404 with an empty
                // body.
                string file = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
                if (File.Exists(file))
                {
                    byte[] body = File.ReadAllBytes(file);
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                // Closing the response sends it and frees the connection for the next request.
                context.Response.Close();
            }
        }

        /// <summary>
        /// Closing the listener also stops the Serve loop.
        /// </summary>
        public void Dispose() { m_Listener.Close(); }
    }
}
