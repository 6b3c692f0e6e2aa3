/*
 * Downloads asset bundles through Unity's cache-aware WWW loader in a coroutine and caches each
 * loaded bundle under the url with the version appended. It reports the result, null on error,
 * first to the per-call delegate and then to the registered listener. GetBundle reads that cache
 * with the same key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using prironor.io;
using prironor.audio;

namespace prironor.io
{

	public class CmtAssetBundleManager : MonoBehaviour, ImtAssetDownloadListener
	{
		public delegate void DownloadFinishedDelegate(AssetBundle assetBundle);

		protected Dictionary<string, AssetBundle> m_dictAsset;
		protected ImtAssetDownloadListener m_listener;


		public CmtAssetBundleManager()
		{
			// Filled at construction so lookups work before any download.
			m_dictAsset = new Dictionary<string, AssetBundle>();
		}

		public AssetBundle GetBundle(string url, int version)
		{
			string key = url + version;
			if (m_dictAsset.ContainsKey(key)) {
				return m_dictAsset[key];
			}

			return null;
		}
		
		public void SetListener(ImtAssetDownloadListener listener)
		{
			m_listener = listener;
		}

		public void DownloadBundle(string url, int version, DownloadFinishedDelegate del)
		{
			StartCoroutine(Download(url, version, del));
		}

		internal IEnumerator Download(string url, int version, DownloadFinishedDelegate del)
		{
			string key = url + version;

			WWW www = WWW.LoadFromCacheOrDownload(url, version); //GET bundle
			AssetBundle asset = null;
			yield return www;
			
			if (www.error != null)
			{
				Debug.LogWarning("WWW download : " + www.error);
			}
			else
			{
				asset = www.assetBundle;
				// Only successful downloads are cached; a later download of the same key replaces
				// the entry.
				m_dictAsset[key] = asset;
			}
			if(del != null)
			{
				del(asset);
			}
			if(m_listener != null)
			{
				m_listener.OnDownloadDone(asset);
			}
		}

		public void OnDownloadDone(AssetBundle assetBundle)
		{
		}
	}

}
