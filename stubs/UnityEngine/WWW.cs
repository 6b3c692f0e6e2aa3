// Stand-in for the Unity engine's WWW (not the engine).
using System.Net;

namespace UnityEngine
{
    public class WWW
    {
        /// <summary>Escapes a text for a URL's query, a space as '+'.</summary>
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }
}
