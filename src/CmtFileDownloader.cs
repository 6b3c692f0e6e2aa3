/*
 * Provides a scene-wide downloader component, reached through a static instance that is resolved
 * lazily, and runs each fetch as a Unity coroutine. The Instance getter first adopts a component
 * already in the scene and creates a new GameObject only when none exists. Init registers the
 * first component to awaken, and Term clears the static reference only if it still points at that
 * component. Both Download overloads hand their work to CoDownload, which waits for the WWW
 * request one frame at a time and then passes it to the caller's callback. The file-saving
 * overload wraps that callback so the bytes are written first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using prironor.io;

public class CmtFileDownloader : MonoBehaviour
{
    //-----------------------------------------------------
    public interface ImtDownloadListener
    {
        void OnDownloadDone(int id); 
    }
    //-----------------------------------------------------
    protected bool m_initialized;
    protected static CmtFileDownloader m_instance;

    //-----------------------------------------------------
    public static CmtFileDownloader Instance
    {
        get
        {
            if (m_instance == null)
            {
                // Reuses a component already placed in the scene before creating one, so a placed
                // downloader is found even if this getter runs before that component's Awake.
                m_instance = FindObjectOfType<CmtFileDownloader>();
                if (m_instance == null)
                {
                    Debug.LogWarning("No Instance found");
                    m_instance = new GameObject("CmtFileDownloader").AddComponent<CmtFileDownloader>();
                }
            }
            return m_instance;
        }
    }
    //-----------------------------------------------------
    public void Awake()
    {
        Init();
    }
    //-----------------------------------------------------
    public void OnDestroy()
    {
        Term();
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
        
        if (m_instance == null)
        {
            m_instance = this;
        }
        else
        {
            // The duplicate still marks itself initialized and can download, but it never becomes
            // Instance.
            Debug.LogWarning("Duplicate FileDownloader, remove this from scene");
        }
        m_initialized = true;
    }


    //-----------------------------------------------------
    public void Term()
    {
        if (!m_initialized)
        {
            return;
        }
        m_initialized = false;

        // Only the registered instance clears the reference, so destroying a duplicate leaves
        // Instance intact.
        if (m_instance == this)
            m_instance = null;
    }
    public void Download(string url, System.Action<WWW> callback)
    {
        StartCoroutine(CoDownload(url, callback));
    }
    /// <summary>
    /// Saves what was fetched to the file localPath, unless the request failed, before the callback.
    /// </summary>
    public void Download(string url, string localPath, System.Action<WWW> callback)
    {
        StartCoroutine(CoDownload(url, www =>
        {
            if (www.error == null)
            {
                // GetFullPath makes GetDirectoryName return a folder even for a bare name such as
                // "a.bin", and that folder is created along with any missing parents.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(localPath)));
                System.IO.File.WriteAllBytes(localPath, www.bytes);
            }
            callback(www);
        }));
    }
    //---------------------------------------------------------------------
    //----------------------INTERNAL IENUMERATOR----------------------------
    //---------------------------------------------------------------------

    public IEnumerator CoDownload(string url, System.Action<WWW> callback)
    {
        WWW www = new WWW(url);
        Debug.Log("Downloading : " + url);

        while (!www.isDone)
        {
            yield return null;
        }

        callback(www);
    }



    protected void OnDownloadDone(System.Action callback)
    {
        callback();
    }


}
