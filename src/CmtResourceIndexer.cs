/*
 * Maps resources assigned in the inspector by their object name. It then reads a CSV table of ids
 * and filenames into per-id metadata that points at those same objects. Awake runs Init once, and
 * later lookups go either by name or by id. Update polls the pending-load list and drops each
 * entry whose request reports completion.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmtResourceIndexer : MonoBehaviour
{
    [SerializeField]
    protected TextAsset m_resourceTable;

    [SerializeField]
    protected string m_idHeader;

    [SerializeField]
    protected string m_filenameHeader;

    [SerializeField]
    protected string m_rootFolder;

    [SerializeField]
    protected List<Object> m_listResources;

    /// <summary>
    /// Keyed by Unity object name, so two assigned resources with the same name make Dictionary.Add
    /// throw.
    /// </summary>
    protected Dictionary<string, Object> m_dictResourceNameKey;
    protected Dictionary<int, CmtResourceMeta> m_dictResourceMeta;

    protected List<CmtResourceMeta> m_listLoadingMeta;

    protected bool m_initialized = false;

    public void Awake()
    {
        Init();
    }

    public void Init()
    {
        if(m_initialized) return;

        m_dictResourceNameKey = new Dictionary<string, Object>();
        // Static resources are registered before the table is read, because each table row finds
        // its object by name in this dictionary.
        for(int i = 0; i < m_listResources.Count; i++)
        {
            AddStaticResource(m_listResources[i]);
        }

        Debug.Log("Static resources : " + m_dictResourceNameKey.Count);

        m_dictResourceMeta = new Dictionary<int, CmtResourceMeta>();

        CmtCSVObject tableContent = CmtCSVParser.Parse(m_resourceTable.text);
        for(int i = 0; i < tableContent.Entry.Count; i++)
        {
            int id = tableContent.Entry[i].GetInt(m_idHeader);

            string filename = tableContent.Entry[i].GetString(m_filenameHeader);
            // The extension is stripped so that a table value like hero.png matches an asset
            // object named hero.
            filename = System.IO.Path.GetFileNameWithoutExtension(filename);

            string filepath = m_rootFolder + "/" + filename;

            Object obj = null;
            // A null filename skips the lookup, since a null key would throw in TryGetValue, and
            // the metadata then holds no object.
            if(filename != null) obj = GetStaticResource(filename);
            CmtResourceMeta metadata = new CmtResourceMeta(id, filename, filepath, obj);

            // A duplicate id in the table throws here, and Init ends with m_initialized still
            // false.
            m_dictResourceMeta.Add(id, metadata);
        }

        m_listLoadingMeta = new List<CmtResourceMeta>();

        m_initialized = true;

    }

    public void Update()
    {
        for(int i = 0; i < m_listLoadingMeta.Count; i++)
        {
            // A true result from UpdateRequest removes the entry, and i is stepped back so the
            // element that shifted into slot i is not skipped.
            if(m_listLoadingMeta[i].UpdateRequest())
            {
                m_listLoadingMeta.RemoveAt(i);
                i--;
            }
        }
    }

    protected virtual void AddStaticResource(Object obj)
    {
        m_dictResourceNameKey.Add(obj.name, obj);
    }

    public virtual void AddResource(Object obj, int id)
    {
        AddStaticResource(obj);
        // A resource added at runtime has no file path, and its id must not clash with a table id
        // or Add throws.
        m_dictResourceMeta.Add(id, new CmtResourceMeta(id, obj.name, null, obj));
    }

    public Object GetStaticResource(string resName)
    {
        Object res = null;
        if(m_dictResourceNameKey.TryGetValue(resName, out res))
        {
            return res;
        }

        // Unknown names log a warning and return null rather than throwing.
        Debug.LogWarning("Resource not found : " + resName);
        return null;
    }

    public T GetStaticResource<T>(string resName) where T : Object
    {
        Object res = GetStaticResource(resName);
        // A resource of a different type makes this cast throw instead of returning null.
        if(res != null) return (T)res;

        return null;
    }

    public Object GetResourceWithId(int id)
    {
        CmtResourceMeta metaRes;
        if(m_dictResourceMeta.TryGetValue(id, out metaRes))
        {
            // This may be null when the table row named an object that was not among the static
            // resources.
            return metaRes.Resource;
        }
        return null;
    }

    public T GetResourceWithId<T>(int id) where T : Object
    {
        Object res = GetResourceWithId(id);
        if(res != null) return (T)res;

        return null;
    }




}
