/*
 * Keeps a registry of prefab pools under one manager component and lets callers spawn and release
 * objects by prefab, falling back to plain instantiation and destruction when no pool exists.
 * CreatePool builds a CmtObjectPool and adds it to the manager's list; the pool instantiates all
 * its objects up front, deactivates them and parents them under the manager. Create finds a pool
 * by comparing prefab references and takes its first free slot. Each pool tracks availability in a
 * list of flags kept parallel to its object list, index for index. Term on the manager destroys
 * every pooled object and empties the registry.
 */
using System.Collections.Generic;
using UnityEngine;


public class CmtObjectManager : MonoBehaviour
{
    protected bool m_initialized;
    /// <summary>
    /// GetPool searches this list in order, so if two pools share a prefab, the earlier one is
    /// always used.
    /// </summary>
    protected List<CmtObjectPool> m_listPool = new List<CmtObjectPool>();
    protected static CmtObjectManager m_instance;

    public static CmtObjectManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<CmtObjectManager>();
                if (m_instance == null)
                {
                    Debug.LogWarning("No CmtObjectManager Instance found, creating");
                    m_instance = new GameObject("CmtObjectManager").AddComponent<CmtObjectManager>();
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
        m_initialized = true;
    }


    public void Term()
    {
        if (!m_initialized)
        {
            return;
        }
        Debug.Log("CmtObjectManager: Term");

        // Each pool destroys its own instances, including any still allocated, before the registry
        // is emptied.
        for (int i = 0; i < m_listPool.Count; i++)
        {
            if (m_listPool[i] != null)
            {
                m_listPool[i].Term();
            }
        }
        m_listPool.Clear();
        m_instance = null;
    }

    public static CmtObjectPool CreatePool(GameObject obj, int count)
    {
        CmtObjectPool pool = new CmtObjectPool(obj, count);

        // Reading Instance creates the manager if none exists, and the pool's constructor does the
        // same while parenting its objects.
        Instance.m_listPool.Add(pool);
        return pool;
    }

    public static CmtObjectPool CreatePool(Component obj, int count)
    {
        return CreatePool(obj.gameObject, count);
    }

    public static void DeletePool(CmtObjectPool pool)
    {
        // With no manager alive, the pool is left untouched and its objects are not destroyed
        // here.
        if (m_instance != null)
        {
            pool.Term();
            Instance.m_listPool.Remove(pool);
        }
    }


    public static CmtObjectPool GetPool(GameObject obj)
    {
        for(int i = 0; i < Instance.m_listPool.Count; i++)
        {
            // Matches by reference, not by name, so the same prefab asset given to CreatePool must
            // be passed here.
            if (Instance.m_listPool[i].BaseObj == obj)
            {
                return Instance.m_listPool[i];
            }
        }
        return null;
    }

    public static GameObject Create(GameObject obj)
    {
        CmtObjectPool pool = GetPool(obj);

        if (pool != null)
        {
            // Returns null when the pool exists but every slot is taken; the pool doesn't grow,
            // and no direct instance is made as a fallback.
            return pool.AllocObject();
        }
        Debug.Log("No pool, create direct");
        return GameObject.Instantiate(obj);
    }

    public static T Create<T>(Component obj) where T : Component
    {
        GameObject go = Create (obj.gameObject);
        T comp = null;
        if (go != null)
        {
            // Null propagates: an exhausted pool gives a null object, and a missing component
            // gives a null result.
            comp = go.GetComponent<T>();
        }
        return comp;
    }

    public static GameObject Create(GameObject baseObj, Vector3 pos, Quaternion rot)
    {
        GameObject go = Create(baseObj);
        if (go != null)
        {
            // A pooled object is already active when it is moved, so its enable callbacks see its
            // previous position.
            go.transform.position = pos;
            go.transform.rotation = rot;
        }
        return go;
    }

    public static void Free(GameObject obj, GameObject baseObj)
    {
        // baseObj selects the pool; an object freed with the wrong prefab is only warned about by
        // that pool and stays active.
        CmtObjectPool pool = GetPool(baseObj);
        if (pool != null)
        {
            pool.FreeObj(obj);
        }
        else
        {
            Destroy(obj);
        }
    }

    public static void Free(GameObject obj)
    {
        // Destroys the object without consulting any pool.
        Destroy(obj);
    }
}


public class CmtObjectPool
{
    protected GameObject m_base;
    protected List<GameObject> m_listObj;
    protected List<bool> m_bFree;

    /// <summary>
    /// A count of zero gives a pool whose AllocObject always returns null.
    /// </summary>
    public CmtObjectPool(GameObject obj, int count)
    {
        m_base = obj;

        m_bFree = new List<bool>();
        m_listObj = new List<GameObject>();
        GameObject newinst;
        for (int i = 0; i < count; i++)
        {
            newinst = GameObject.Instantiate(obj);
            m_listObj.Add(newinst);
            newinst.SetActive(false);
            m_bFree.Add(true);
            newinst.transform.parent = CmtObjectManager.Instance.transform;
        }
    }


    public GameObject BaseObj
    {
        get
        {
            return m_base;
        }
    }
    public int PoolSize
    {
        get
        {
            return m_listObj.Count;
        }
    }

    public void Term()
    {
        for (int i = 0; i < m_listObj.Count; i++)
        {
            GameObject.Destroy(m_listObj[i]);
        }
    }

    public GameObject AllocObject()
    {
        // First-fit scan: with three slots where only slot 1 is in use, allocation returns slot 0.
        for (int i = 0; i < m_listObj.Count; i++)
        {
            if (m_bFree[i])
            {
                m_bFree[i] = false;
                m_listObj[i].SetActive(true);
                
                return m_listObj[i];
            }
        }
        Debug.LogWarning("No free object in pool : " + m_base.name);
        return null;
    }

    public T AllocObject<T>() where T : Component
    {
        GameObject go = AllocObject();
        if (go)
        {
            return go.GetComponent<T>();
        }
        return null;
    }

    public void FreeObj(GameObject obj)
    {
        for (int i = 0; i < m_listObj.Count; i++)
        {
            if (m_listObj[i] == obj)
            {
                // Freeing an object that is already free changes nothing: its flag stays true and
                // it stays inactive.
                m_bFree[i] = true;
                obj.SetActive(false);
                obj.transform.parent = CmtObjectManager.Instance.transform;
                return;
            }
        }
        Debug.LogWarning("Object not in this pool");

    }

    public void FreeObj(Component comp)
    {
        FreeObj(comp.gameObject);
    }
    public void FreeAll()
    {
        for (int i = 0; i < m_listObj.Count; i++)
        {
            // Every object is reclaimed, even one a caller still holds, which leaves that caller
            // with an inactive object.
            m_bFree[i] = true;
            m_listObj[i].SetActive(false);
            m_listObj[i].transform.parent = CmtObjectManager.Instance.transform;
        }
    }

    public GameObject GetObj(int idx)
    {
        // idx covers all slots, free or in use, from 0 to PoolSize - 1; outside that range the
        // list throws.
        return m_listObj[idx];
    }

    public T GetObj<T>(int idx) where T : Component
    {
        GameObject go = GetObj(idx);
        if (go != null)
        {
            return go.GetComponent<T>();
        }
        return null;
    }
    
}
