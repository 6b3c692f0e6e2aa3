/*
 * Builds per-id resource metadata from a CSV table of ids, filenames and paths, and loads or
 * unloads those resources through that metadata, either synchronously or asynchronously. Init runs
 * on Awake, and the getters also call it lazily. Term runs on destroy and unloads everything.
 * Asynchronous requests that actually start are tracked in a pending list. Update polls that list,
 * removes finished entries, and once it is empty notifies the stored listener a single time.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmtResourceManager : MonoBehaviour, ImtLoadable
{
    [SerializeField]
    protected TextAsset m_resourceTable;

    [SerializeField]
    protected string m_idHeader;
    [SerializeField]
    protected string m_filenameHeader;
    [SerializeField]
    protected string m_filepathHeader;

    [SerializeField]
    protected string m_rootFolder;
    [SerializeField]
    protected bool m_loadAllOnAwake = false;


    protected List<CmtResourceMeta> m_listResourceMeta;
    protected Dictionary<int, CmtResourceMeta> m_dictResourceMeta;

    protected List<CmtResourceMeta> m_listLoadingMeta;
    protected ImtLoadListener m_loadListener;

    protected bool m_initialized = false;

    protected int m_resCount;
    protected int m_loadedCount;

	public void Awake()
    {
        Init();
    }

    public void Init()
    {
        if(m_initialized) return;
        // Without a table the manager stays uninitialized and Update does nothing, while the
        // getters call Init again on each use.
        if(m_resourceTable == null) return;

        CmtCSVObject tableContent = CmtCSVParser.Parse(m_resourceTable.text);

        // Finds the smallest power of two, starting at 2, that is at least the row count. For 300
        // rows it stops at 512. The message is logged only for more than 512 rows, when the loop
        // body still runs at 512.
        int capacity = 2;
        for(; capacity < tableContent.Entry.Count; capacity *= 2)
        {
            if(capacity == 512)
            {
                Debug.Log("Size greater than 512, consider splitting resources");
            }
        }


        m_listResourceMeta = new List<CmtResourceMeta>(capacity);
        m_dictResourceMeta = new Dictionary<int, CmtResourceMeta>(capacity);

        for(int i = 0; i < tableContent.Entry.Count; i++)
        {
            int id = tableContent.Entry[i].GetInt(m_idHeader);
            string filename = tableContent.Entry[i].GetString(m_filenameHeader);
            string filepath = tableContent.Entry[i].GetString(m_filepathHeader);

            // Path.Combine joins the root folder and the row's path with the platform separator. A
            // row with no path value keeps null.
            if(filepath != null && m_rootFolder != null)
                filepath = System.IO.Path.Combine(m_rootFolder, filepath);

            // Objects start out null, and loading happens only through the metadata load calls.
            Object obj = null;

            CmtResourceMeta metadata = new CmtResourceMeta(id, filename, filepath, obj);
            // A duplicate id throws here before the row reaches the list, so Init stops with
            // m_initialized still false.
            m_dictResourceMeta.Add(id, metadata);
            m_listResourceMeta.Add(metadata);
        }

        m_listLoadingMeta = new List<CmtResourceMeta>();

        m_initialized = true;

        // LoadAll runs only after the flag is set, because the metadata list it walks is built
        // above.
        if(m_loadAllOnAwake) LoadAll();
    }

    /// <summary>
    /// When the manager is already initialized, Init returns at once and the new table and headers
    /// are stored but not read. m_rootFolder keeps its inspector value.
    /// </summary>
    public void Init(TextAsset table, string idHeader, string filenameHeader, string filepathHeader)
    {
        m_resourceTable = table;
        m_idHeader = idHeader;
        m_filenameHeader = filenameHeader;
        m_filepathHeader = filepathHeader;

        Init();
    }

    public void OnDestroy()
    {
        Term();
    }

    public void Term()
    {
        if(!m_initialized) return;

        UnloadAll();
    
        // Clearing the flag lets a later Init rebuild the metadata from the table.
        m_initialized = false;

    }


    public void Update()
    {
        if(!m_initialized) return;

        for(int i = 0; i < m_listLoadingMeta.Count; i++)
        {
            if(m_listLoadingMeta[i].UpdateRequest())
            {
                // Stepping i back keeps the element that shifted into slot i from being skipped.
                m_listLoadingMeta.RemoveAt(i);
                i--;
            }
        }

        // The listener fires only when nothing is pending and is then cleared, so it is called
        // once. If no request started, it fires on the next Update.
        if(m_loadListener != null && m_listLoadingMeta.Count == 0)
        {
            m_loadListener.OnLoadDone(this);
            m_loadListener = null;
        }
    }

    public void LoadAll()
    {
        for(int i = 0; i < m_listResourceMeta.Count; i++)
        {
            m_listResourceMeta[i].LoadResource();
        }
    }

    public void LoadAll<T>() where T : Object
    {
        Debug.Log("Loading all : " + m_listResourceMeta.Count + " resources");

        for(int i = 0; i < m_listResourceMeta.Count; i++)
        {
            m_listResourceMeta[i].LoadResource<T>();
        }
    }

    /// <summary>
    /// Each metadata gets a null listener, so only the manager-level listener hears about
    /// completion. A non-null return means a request started and needs polling. A listener set
    /// earlier is replaced.
    /// </summary>
    public void LoadAllAsync(ImtLoadListener listener)
    {
        for(int i = 0; i < m_listResourceMeta.Count; i++)
        {
            if(m_listResourceMeta[i].LoadResourceAsync(null) != null)
                m_listLoadingMeta.Add(m_listResourceMeta[i]);
        }

        m_loadListener = listener;
    }

    public void LoadAllAsync<T>(ImtLoadListener listener) where T : Object
    {
        for(int i = 0; i < m_listResourceMeta.Count; i++)
        {
            if(m_listResourceMeta[i].LoadResourceAsync<T>(null) != null)
                m_listLoadingMeta.Add(m_listResourceMeta[i]);
        }

        m_loadListener = listener;
    }

    public void UnloadAll()
    {
        for(int i = 0; i < m_listResourceMeta.Count; i++)
        {
            m_listResourceMeta[i].UnloadResource();
        }

        // Clearing the list stops Update from polling any request still in flight.
        m_listLoadingMeta.Clear();
    }

    /// <summary>
    /// The listener goes to this one metadata rather than to the manager. An unknown id is ignored
    /// without a message.
    /// </summary>
    public virtual void LoadResourceAsync(int id, ImtLoadListener listener)
    {
        CmtResourceMeta metaRes = GetMetadata(id);
        if(metaRes != null)
        {
            if(metaRes.LoadResourceAsync(listener) != null)
                m_listLoadingMeta.Add(metaRes);
        }
    }

    public virtual void LoadResourceAsync<T>(int id, ImtLoadListener listener) where T : Object
    {
        CmtResourceMeta metaRes = GetMetadata(id);
        if(metaRes != null)
        {
            if(metaRes.LoadResourceAsync<T>(listener) != null)
                m_listLoadingMeta.Add(metaRes);
        }
    }


    public virtual void LoadResource(int id)
    {
        CmtResourceMeta metaRes = GetMetadata(id);
        if(metaRes != null)
        {
            metaRes.LoadResource();
        }
    }

    public virtual T LoadResource<T>(int id) where T : Object
    {
        CmtResourceMeta metaRes = GetMetadata(id);
        if(metaRes != null)
        {
            // The loaded object is returned directly. An unknown id returns null.
            return metaRes.LoadResource<T>();
        }

        return null;
    }

    public virtual void UnloadResource(int id)
    {
        CmtResourceMeta metaRes = GetMetadata(id);
        if(metaRes != null)
        {
            metaRes.UnloadResource();
        }
    }

    public List<CmtResourceMeta> GetMetadataList()
    {
        // A lazy Init lets callers query the metadata before Awake has run.
        if(!m_initialized)
            Init();

        return m_listResourceMeta;
    }

    public CmtResourceMeta GetMetadata(int id)
    {
        if(!m_initialized)
            Init();

        CmtResourceMeta metaRes;
        if(m_dictResourceMeta.TryGetValue(id, out metaRes))
        {
            return metaRes;
        }

        return null;
    }

    public Object GetResource(int id)
    {
        if(!m_initialized)
            Init();

        CmtResourceMeta metaRes;
        if(m_dictResourceMeta.TryGetValue(id, out metaRes))
        {
            // Only loaded resources are returned, so an unloaded or still-loading id gives null,
            // just as an unknown id does.
            if(metaRes.IsLoaded)
            {
                return metaRes.Resource;
            }
        }
        return null;
    }

    public T GetResource<T>(int id) where T : Object
    {
        Object obj = GetResource(id);
        // A loaded object of a different type makes this cast throw.
        if(obj != null) return (T)obj;

        return null;
    }

}
