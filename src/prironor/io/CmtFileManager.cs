using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace prironor.io {
    public class CmtFileManager : MonoBehaviour
    {
        [SerializeField]
        protected UnityEngine.TextAsset m_resourceTable;

        [SerializeField]
        protected string m_idHeader;

        [SerializeField]
        protected string m_filenameHeader;


        [SerializeField]
        protected string m_localRoot;

        [SerializeField]
        protected string m_serverRoot;

        protected bool m_initialized = false;
        /// <summary>
        /// Both collections are rebuilt in Init; the dictionary serves id lookups and the list
        /// keeps table order.
        /// </summary>
        protected List<CmtFileMeta> m_listFileMeta;
        protected Dictionary<int, CmtFileMeta> m_dictFileMeta = new Dictionary<int, CmtFileMeta>();

        //-----------------------------------------------------
        public void Awake()
        {
            Init();
        }

        //-----------------------------------------------------
        //--------------------PUBLIC FUNC----------------------
        //-----------------------------------------------------
        public void Init()
        {
            if (m_initialized)
            {
                return;
            }
            // Without a table, Init returns with m_initialized still false, so every GetFileMeta
            // call retries Init and then reports the id as not found.
            if (m_resourceTable == null)
            {
                return;
            }

            m_listFileMeta = new List<CmtFileMeta>();
            m_dictFileMeta = new Dictionary<int, CmtFileMeta>();

            CmtCSVObject obj = CmtCSVParser.Parse(m_resourceTable.text);
            for (int i = 0; i < obj.Entry.Count; i++)
            {
                int id = obj.Entry[i].GetInt(m_idHeader);
                string filename = obj.Entry[i].GetString(m_filenameHeader);

                // Every row shares the same local directory; only the filename differs.
                string localDir = Path.Combine(CmtDataUtils.DataPath(), m_localRoot);
                string url = m_serverRoot + filename;
                CmtFileMeta meta = new CmtFileMeta(id, filename, localDir, url);
                // Dictionary.Add throws on a duplicate id, which stops Init before m_initialized
                // is set, so the next call rebuilds from scratch and fails the same way.
                m_dictFileMeta.Add(id, meta);
                m_listFileMeta.Add(meta);
            }

            m_initialized = true;
        }


        public CmtFileMeta GetFileMeta(int id)
        {
            if (!m_initialized)
            {
                Init();
            }
            CmtFileMeta meta;
            if (m_dictFileMeta.TryGetValue(id, out meta))
            {
                return meta;
            }
            Debug.LogWarning("Metadata not found : " + id);
            return null;
        }

        /// <summary>
        /// An unknown id is only logged by GetFileMeta; no download starts and the listener is
        /// never called.
        /// </summary>
        public void DownloadFile(int id, ImtDownloadListener listener)
        {
            CmtFileMeta meta = GetFileMeta(id);
            if (meta != null)
            {
                DownloadFile(meta, listener);
            }
        }
        public void DownloadFile(CmtFileMeta meta, ImtDownloadListener listener)
        {
            StartCoroutine(Download(meta, listener));
        }

        public CmtFileMeta DownloadFile(string filename, string filepath, string url, ImtDownloadListener listener)
        {
            // Id 0 marks metadata that did not come from the table; it is not added to the lookup,
            // so GetFileMeta(0) won't return it.
            CmtFileMeta meta = new CmtFileMeta(0, filename, filepath, url);
            DownloadFile(meta, listener);
            return meta;
        }

        public CmtFileMeta DownloadFile(string filename, string filepath, string url, System.Action<CmtFileMeta> callback)
        {
            CmtFileMeta meta = new CmtFileMeta(0, filename, filepath, url);
            StartCoroutine(Download(meta, callback));
            return meta;
        }

    //-----------------------------------------------------
    //--------------------INTERNAL CODE----------------------
    //-----------------------------------------------------

        internal IEnumerator Download(CmtFileMeta meta, ImtDownloadListener listener)
        {
            // This overload only logs an already downloaded file and fetches it again, unlike the
            // callback overload, which returns early.
            if (meta.IsDownloaded)
            {
                Debug.Log("File already downloaded : " + meta.Filename);
            }

            WWW www = new WWW(meta.URL);
            Debug.Log("Downloading : " + meta.URL);

            while (!www.isDone)
            {
                meta.DownloadProgress = www.progress;
                yield return null;
            }
            // Progress becomes 1 even when the request failed, so it does not signal success.
            meta.DownloadProgress = 1.0f;

            // save
            if (!Directory.Exists(meta.Filepath))
            {
                Debug.Log("Creating dir : " + meta.Filepath);
                // CreateDirectory also creates any missing parent directories.
                Directory.CreateDirectory(meta.Filepath);
            }

            // Target is Filepath/Filename; an existing file is overwritten, not skipped. A failed
            // fetch saves nothing, so the listener finds no new file there.
            string fullpath = Path.Combine(meta.Filepath, meta.Filename);
            Debug.Log("Saving file : " + fullpath);

            if (File.Exists(fullpath))
            {
                Debug.Log("File already exists, will overwrite : " + meta.Filename);
            }
            if (www.error == null)
            {
                File.WriteAllBytes(fullpath, www.bytes);
            }
            // Runs after every completion, failed or not; unlike the callback overload, a null
            // listener is not checked for here.
            listener.OnDownloadDone(meta);
        }

        internal IEnumerator Download(CmtFileMeta meta, System.Action<CmtFileMeta> callback)
        {
            // Returning early skips the network request; since StartCoroutine runs the coroutine
            // up to its first yield at once, the callback fires before DownloadFile returns the
            // metadata.
            if (meta.IsDownloaded)
            {
                Debug.Log("File already downloaded : " + meta.Filename);
                if (callback != null)
                {
                    callback(meta);
                }
                yield break;
            }

            WWW www = new WWW(meta.URL);
            Debug.Log("Downloading : " + meta.URL);

            while (!www.isDone)
            {
                // Progress is copied from the request once per frame while it is still running.
                meta.DownloadProgress = www.progress;
                yield return null;
            }
            meta.DownloadProgress = 1.0f;
            Debug.Log("Download Done : " + meta.URL);

            // save

            if (!Directory.Exists(meta.Filepath))
            {
                Debug.Log("Creating dir : " + meta.Filepath);
                Directory.CreateDirectory(meta.Filepath);

            }

            string fullpath = Path.Combine(meta.Filepath, meta.Filename);
            Debug.Log("Saving file : " + fullpath);

            if (File.Exists(fullpath))
            {
                Debug.Log("File already exists, will overwrite : " + meta.Filename);
            }
            if (www.error == null)
            {
                File.WriteAllBytes(fullpath, www.bytes);
            }

            // The callback is optional; it runs after the file is written, so it can open the file
            // directly, or after a failed fetch wrote nothing, leaving IsDownloaded false.
            if (callback != null)
            {
                callback(meta);
            }
        }
    }
}
