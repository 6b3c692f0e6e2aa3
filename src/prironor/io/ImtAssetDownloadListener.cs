using UnityEngine;

namespace prironor.io
{
    /// <summary>
    /// Told by CmtAssetBundleManager when a bundle download ends, with the bundle or null on failure.
    /// </summary>
    public interface ImtAssetDownloadListener
    {
        void OnDownloadDone(AssetBundle assetBundle);
    }
}
