/*
 * Switches scenes through an intermediate loader scene. The static LoadScene stores the target
 * name and loads the loader scene synchronously, and a component in that scene reads the name in
 * Start and begins loading the target asynchronously. Update checks the operation every frame and
 * calls OnLoadDone once it finishes, which destroys the loader object; LoadProgress reports 0
 * until a load starts.
 */
using UnityEngine;

public class CmtSceneLoader : MonoBehaviour {

    protected AsyncOperation m_loadOp;
    protected bool m_loading = false;
    protected static string DEFAULT_SCENE_NAME = "SceneSyachiLoader";
    /// <summary>
    /// Static so the name survives the scene change between LoadScene and the loader's Start; it is
    /// emptied once the load begins, so a later loader scene does not load it again.
    /// </summary>
    protected static string sNextScene = string.Empty;

    // Use this for initialization
    void Start () 
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        if (sNextScene != string.Empty && sNextScene != null)
        {
            StartLoad(sNextScene);
        }
	}

    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }

    // Update is called once per frame
    void Update () 
    {
        if (m_loading && m_loadOp != null && m_loadOp.isDone)
        {
            OnLoadDone();
        }
	}

    public float LoadProgress
    {
        get
        {
            if (m_loadOp != null)
            {
                return m_loadOp.progress;
            }
            return 0.0f;
        }
    }


    protected void StartLoad(string sceneName)
    {
        m_loading = true;
        m_loadOp = Application.LoadLevelAsync(sNextScene);
        sNextScene = string.Empty;
    }

    protected virtual void OnLoadDone()
    {
        m_loading = false;
        GameObject.Destroy(this.gameObject);
        Resources.UnloadUnusedAssets();
    }

    public static void LoadScene(string sceneName)
    {
        LoadScene(sceneName, DEFAULT_SCENE_NAME);
    }

    public static void LoadScene(string sceneName, string loaderSceneName)
    {
        System.GC.Collect();
        sNextScene = sceneName;
        Application.LoadLevel(loaderSceneName);
    }
    public static void LoadScene(string sceneName, string loaderSceneName, bool destroyOnLoad)
    {
        LoadScene(sceneName, loaderSceneName);
    }

}
