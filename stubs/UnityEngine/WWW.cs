// Stand-in for the Unity engine's WWW (not the engine): fetches a file:// or http(s) URL with .NET in
// the background; a coroutine that yields it waits until it is done.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient s_Http = new HttpClient();
        private readonly Task m_Task;
        private long m_Got, m_Length = -1;
        private byte[] m_Bytes = new byte[0];
        private AssetBundle m_Bundle;

        public WWW(string url)
        {
            this.url = url;
            m_Task = Task.Run(Fetch);
        }

        /// <summary>Escapes a text for a URL's query, a space as '+'.</summary>
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        /// <summary>Downloads every time: the stand-in keeps no bundle cache.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        public string url { get; private set; }
        public bool isDone { get { return m_Task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : m_Length > 0 ? (float)Interlocked.Read(ref m_Got) / m_Length : 0f; } }
        /// <summary>What was fetched; empty until done, and after an error.</summary>
        public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
        /// <summary>The bytes as text, UTF-8 unless a byte order mark tells otherwise.</summary>
        public string text { get { return new StreamReader(new MemoryStream(bytes)).ReadToEnd(); } }
        /// <summary>Null unless the fetch failed; for an HTTP failure its status, as "404 Not Found".</summary>
        public string error { get; private set; }
        /// <summary>What was fetched, as a bundle; null after an error.</summary>
        public AssetBundle assetBundle
        {
            get { return !isDone || error != null ? null : m_Bundle ?? (m_Bundle = new AssetBundle(m_Bytes) { name = Path.GetFileName(new Uri(url).AbsolutePath) }); }
        }
        public override bool keepWaiting { get { return !isDone; } }

        private async Task Fetch()
        {
            try
            {
                Uri uri = new Uri(url);
                Stream stream;
                if (uri.IsFile)
                {
                    stream = File.OpenRead(uri.LocalPath);
                    m_Length = stream.Length;
                }
                else
                {
                    HttpResponseMessage response = await s_Http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead);
                    if (!response.IsSuccessStatusCode) { error = (int)response.StatusCode + " " + response.ReasonPhrase; return; }
                    m_Length = response.Content.Headers.ContentLength ?? -1;
                    stream = await response.Content.ReadAsStreamAsync();
                }
                using (stream)
                {
                    MemoryStream got = new MemoryStream();
                    byte[] buffer = new byte[16384];
                    for (int n; (n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0;)
                    {
                        got.Write(buffer, 0, n);
                        Interlocked.Add(ref m_Got, n);
                    }
                    m_Bytes = got.ToArray();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
