// Stand-in for the ads SDK (an outside service, not rebuilt): it registers spots, hands out handles,
// keeps each handle's visibility and the last full-screen spot shown. It shows nothing.
using System.Collections.Generic;
using System.Linq;

public static class IMobileSdkAdsUnityPlugin
{
    public enum AdType { banner, icon }
    public enum AdAlignPosition { left, center, right }
    public enum AdValignPosition { top, middle, bottom }

    private static readonly Dictionary<string, bool> s_Spots = new Dictionary<string, bool>();      // spot -> full screen
    private static readonly HashSet<string> s_Started = new HashSet<string>();
    private static readonly List<(string spot, bool visible)> s_Handles = new List<(string, bool)>();

    /// <summary>The last full-screen spot shown, or null.</summary>
    public static string LastFullScreen { get; set; }
    /// <summary>The spots of the inline ads (banner, icon) now visible.</summary>
    public static IEnumerable<string> VisibleInline { get { return s_Handles.Where(h => h.visible).Select(h => h.spot); } }
    public static bool IsRegistered(string spot) { return s_Spots.ContainsKey(spot); }
    public static bool IsStarted(string spot) { return s_Started.Contains(spot); }

    public static void Reset() { s_Spots.Clear(); s_Started.Clear(); s_Handles.Clear(); LastFullScreen = null; }

    public static void registerFullScreen(string partnerId, string mediaId, string spotId) { s_Spots[spotId] = true; }
    public static void registerInline(string partnerId, string mediaId, string spotId) { s_Spots[spotId] = false; }
    public static void start(string spotId) { if (s_Spots.ContainsKey(spotId)) s_Started.Add(spotId); }
    public static void stop(string spotId) { s_Started.Remove(spotId); }
    public static void addObserver(string gameObjectName) { }

    /// <summary>Shows a full-screen spot that is registered and started.</summary>
    public static void show(string spotId)
    {
        if (s_Spots.TryGetValue(spotId, out bool full) && full && s_Started.Contains(spotId)) LastFullScreen = spotId;
    }

    /// <summary>Places an inline banner; its handle, visible at once.</summary>
    public static int show(string spotId, AdType type, AdAlignPosition align, AdValignPosition valign, bool sizeAdjust)
    {
        s_Handles.Add((spotId, true));
        return s_Handles.Count - 1;
    }

    /// <summary>Places inline icons at (left, top); its handle, visible at once.</summary>
    public static int show(string spotId, AdType type, int left, int top, IMobileIconParams iconParams)
    {
        s_Handles.Add((spotId, true));
        return s_Handles.Count - 1;
    }

    public static void setVisibility(int adViewId, bool visible)
    {
        if (adViewId >= 0 && adViewId < s_Handles.Count) s_Handles[adViewId] = (s_Handles[adViewId].spot, visible);
    }
}

/// <summary>Stand-in for the ads SDK's icon settings.</summary>
public class IMobileIconParams
{
    public int iconNumber { get; set; }
    public bool iconTitleEnable { get; set; }
}
