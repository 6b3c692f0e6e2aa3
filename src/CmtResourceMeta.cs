/*
 * Describes one asset by id, file name and folder, and loads it through Unity's Resources API
 * either at once or as an asynchronous request. ParseToDict builds a table of these entries from
 * CSV text, with the resource left empty. The asynchronous path needs UpdateRequest to be called
 * until it returns true: that call moves the finished asset into Resource, clears the request and
 * tells the stored listener. IsLoading and IsLoaded follow only from whether a request or an asset
 * is held.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CmtResourceMeta : ImtLoadable
{
  [SerializeField] protected int m_id = 0;
  [SerializeField] protected string m_filename = null;
  [SerializeField] protected string m_filepath = null;
  [SerializeField] public UnityEngine.Object m_resource = null;
  protected ImtLoadListener m_loadListener = null;

  public int ID{get{return m_id;} set{m_id = value;}}
  public string Filename{get{return m_filename;} set{m_filename = value;}}
  public string Filepath{get{return m_filepath;} set{m_filepath = value;}}
  /// <summary>
  /// Joins folder and file name and turns backslashes into forward slashes, so folder "fx\hit" and
  /// file "spark" give "fx/hit/spark"; a null file name gives null.
  /// </summary>
  public string Fullpath
    {
      get
        {
          if(m_filename == null)
            return null;

          string filepath = Path.Combine(m_filepath, m_filename);
          filepath = filepath.Replace('\\', '/');
          return filepath;

        }
      

    }
  public UnityEngine.Object Resource{get{return m_resource;} set{m_resource = value;}}
  public bool IsLoaded{ get{ if(Resource != null){return true;} return false; } }
  public bool IsLoading{get{if(ResReq != null){return true;} return false;}}
  public bool IsDownloaded{get{return true;}}
  public ResourceRequest ResReq{get; set;}

  public CmtResourceMeta()
  {

  }
  public CmtResourceMeta(int id, string filename, string filepath, UnityEngine.Object resource)
  {
    ID = id; Filename = filename; Filepath = filepath; Resource = resource;
  }

  /// <summary>
  /// Starts a request only when none is pending and no asset is held; otherwise it returns null,
  /// though the listener is still replaced. The asset arrives later through UpdateRequest.
  /// </summary>
  public ResourceRequest LoadResourceAsync(ImtLoadListener listener)
  {
    m_loadListener = listener;
    if(ResReq == null && Resource == null)
    {
      ResReq = Resources.LoadAsync(Fullpath);
    }else{
      return null;
    }
    return ResReq;
  }

  public ResourceRequest LoadResourceAsync<T>(ImtLoadListener listener) where T : UnityEngine.Object{
    
    m_loadListener = listener;
    
    if(ResReq == null && Resource == null)
    {
      ResReq = Resources.LoadAsync<T>(Fullpath);
    }else{
      return null;
    }
    return ResReq;
  }

  public UnityEngine.Object LoadResource()
  {
    if(Resource == null)
    {
      Resource = Resources.Load(Fullpath);
    }

    return Resource;
  }

  /// <summary>
  /// Loads synchronously on first use and keeps the asset; later calls just cast the held asset to
  /// T, and a held asset of another type makes that cast throw.
  /// </summary>
  public T LoadResource<T>() where T : UnityEngine.Object
  {
    if(Resource == null)
    {
      Resource = Resources.Load<T>(Fullpath);
    }

    if(Resource != null){
      return (T)Resource;
    }
    
    return null;
  }

  public T GetResource<T>() where T : UnityEngine.Object
  {
    if(Resource == null)
    {
      return null;
    }

    return (T)Resource;
  }

  /// <summary>
  /// Drops the held asset, or, when none is held, forgets a pending request so IsLoading turns
  /// false; only the reference to the request is dropped.
  /// </summary>
  public void UnloadResource()
  {

    if(Resource != null)
    {

      Resources.UnloadAsset(Resource);
      Resource = null;
    }else if(ResReq != null){
      ResReq = null;
    }
  }

  /// <summary>
  /// Returns true when nothing is pending or the request has just finished, and false while it is
  /// still loading.
  /// </summary>
  public bool UpdateRequest()
  {
    if(ResReq == null)
      return true;

    if(ResReq.isDone)
    {
      Resource = ResReq.asset;
      ResReq = null;

      if(m_loadListener != null)
      {
        m_loadListener.OnLoadDone(this);
      }

      return true;
    }

    return false;

  }

  
  /// <summary>
  /// Each CSV row gives one entry keyed by its id column; Dictionary.Add throws if two rows share
  /// an id.
  /// </summary>
  public static System.Collections.Generic.Dictionary<int, CmtResourceMeta> ParseToDict(string text, string idHeader, string filenameHeader, string filepathHeader)
  {
    CmtCSVObject csv = CmtCSVParser.Parse(text);

    System.Collections.Generic.Dictionary<int, CmtResourceMeta> results = new System.Collections.Generic.Dictionary<int, CmtResourceMeta>();
    for (int i = 0; i < csv.Entry.Count; i++)
    {
      
      int id = csv.Entry[i].GetInt(idHeader);
      string filename = csv.Entry[i].GetString(filenameHeader);
      string filepath = csv.Entry[i].GetString(filepathHeader);
      UnityEngine.Object resource = null;
      CmtResourceMeta item = new CmtResourceMeta(id, filename, filepath, resource);
      results.Add(id, item);

    }

    return results;
  }
}
