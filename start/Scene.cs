using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the editor would hold, built in code: the scene objects (the Flow object, "objCurtain" and
/// "SoundManager") and, for every component field the project's scripts name, a prefab, recursively.
/// Art and sound are blank placeholders: each Tex gets 100x100 sprites named
/// &lt;component&gt;.&lt;field&gt;[&lt;index&gt;], each AudioSource a silent second, each CmtAEController's
/// animation data an empty AEData (no frames, no sprites).
/// </summary>
public static class Scene
{
    /// <summary>More than the highest texture id the code sets (52, the locked character).</summary>
    public const int cSpriteNum = 64;
    private const BindingFlags cFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    private static Curtain s_Curtain;
    private static Sound s_Sound;

    /// <summary>Builds the scene and starts it: Awake and OnEnable run, the first frame does not.</summary>
    public static Flow Build()
    {
        GameObject curtainObj = new GameObject("objCurtain");
        curtainObj.SetActive(false);
        s_Curtain = curtainObj.AddComponent<Curtain>();

        GameObject soundObj = new GameObject("SoundManager");
        soundObj.SetActive(false);
        s_Sound = soundObj.AddComponent<Sound>();
        for (int i = 0; i < Sound.cSoundNum; i++)
        {
            AudioSource src = soundObj.AddComponent<AudioSource>();
            src.clip = AudioClip.Create("Sound." + (Sound.eNo)i, 44100, 1, 44100, false);
            s_Sound.m_AudioSrc[i] = src;
        }

        GameObject flowObj = new GameObject("Flow");
        flowObj.SetActive(false);
        Flow flow = flowObj.AddComponent<Flow>();

        Fill(s_Curtain, "Curtain");
        Fill(flow, "Flow");
        soundObj.SetActive(true);
        curtainObj.SetActive(true);
        flowObj.SetActive(true);
        return flow;
    }

    /// <summary>
    /// Points each empty serialized field of c at what the editor would have put there; its sprites
    /// are named after the label of c itself.
    /// </summary>
    private static void Fill(Component c, string label)
    {
        for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(cFields | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                if (f.GetValue(c) is UnityEngine.Object) continue;
                object value = f.FieldType == typeof(Sprite[]) ? Sprites(label) : Asset(f.FieldType, t.Name + "." + f.Name);
                if (value != null) f.SetValue(c, value);
            }
        }
    }

    private static object Asset(Type type, string label)
    {
        if (type == typeof(Curtain)) return s_Curtain;
        if (type == typeof(Sound)) return s_Sound;
        if (type == typeof(GameObject) && label == "flowTitle.m_PreInputField") return InputCanvas();
        if (type == typeof(TextAsset) && label == "CmtAEController.m_aeData") return new TextAsset(new prironor.ae.AEData().Serialize());
        if (typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract) return Prefab(type, label);
        return null;
    }

    private static Component Prefab(Type type, string label)
    {
        GameObject go = Engine.NewPrefab(label);
        if (type == typeof(Tex)) go.AddComponent<SpriteRenderer>();
        Component c = go.AddComponent(type);
        Fill(c, label);
        return c;
    }

    private static Sprite[] Sprites(string label)
    {
        Texture2D blank = new Texture2D(100, 100);
        Sprite[] sprites = new Sprite[cSpriteNum];
        for (int i = 0; i < cSpriteNum; i++)
        {
            sprites[i] = Sprite.Create(blank, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 1f);
            sprites[i].name = label + "[" + i + "]";
        }
        return sprites;
    }

    /// <summary>The transfer screen's canvas: children "ID" and "InputField", each with an InputField.</summary>
    private static GameObject InputCanvas()
    {
        GameObject canvas = Engine.NewPrefab("Canvas");
        Engine.NewPrefab("ID", canvas.transform).AddComponent<InputField>();
        Engine.NewPrefab("InputField", canvas.transform).AddComponent<InputField>();
        return canvas;
    }

    /// <summary>A layout point (640x1136, origin at the centre, y up) in screen pixels.</summary>
    public static Vector2 ToScreen(float x, float y)
    {
        float scale = Scale();
        return new Vector2(x * scale + Screen.width / 2f, y * scale + Screen.height / 2f);
    }

    private static float Scale() { return Math.Min(Screen.width / 640f, Screen.height / 1136f); }

    /// <summary>
    /// What a player sees: each visible sprite, front first, each active InputField, then what the ads
    /// stand-in shows (the visible inline spots and the last full-screen spot shown).
    /// </summary>
    public static List<string> Look()
    {
        float scale = Scale();
        var lines = new List<string>();
        var shown = Engine.SceneObjects()
            .Where(g => g.activeInHierarchy)
            .Select(g => g.GetComponent<SpriteRenderer>())
            .Where(r => r != null && r.enabled && r.sprite != null && r.color.a > 0.01f)
            .OrderBy(r => r.transform.position.z);
        foreach (SpriteRenderer r in shown)
        {
            Vector3 p = r.transform.position / scale;
            lines.Add(string.Format("{0} ({1:0.#}, {2:0.#}){3}", r.sprite.name, p.x, p.y, r.color.a < 0.99f ? string.Format(" alpha {0:0.##}", r.color.a) : ""));
        }
        foreach (GameObject g in Engine.SceneObjects().Where(g => g.activeInHierarchy))
        {
            InputField field = g.GetComponent<InputField>();
            if (field != null) lines.Add(string.Format("input {0}: \"{1}\"", g.name, field.text));
        }
        foreach (string spot in IMobileSdkAdsUnityPlugin.VisibleInline) lines.Add("ad " + spot);
        if (IMobileSdkAdsUnityPlugin.LastFullScreen != null) lines.Add("ad last full screen " + IMobileSdkAdsUnityPlugin.LastFullScreen);
        return lines;
    }
}
