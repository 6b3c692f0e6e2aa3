/*
 * Calls the library's CSV and JSON parsers, resource manager, file and serialization helpers,
 * subtitle renderer, and math and conversion helpers directly on small inline data, then checks
 * what they return. The row and object types declared at the top are the parse targets, and their
 * field names and header attributes decide which column or key fills each field. Process-wide
 * settings are changed only in a controlled way: the current culture is swapped inside try/finally
 * and put back, and Resources.Folder, Application.persistentDataPath and PlayerPrefs.Folder are
 * pointed at fresh temp folders from TempDir.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using prironor.system;
using prironor.util;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The library's CSV, JSON, resource tables, files, subtitles and small helpers, called as a caller would.</summary>
public class LibraryDataTests
{
    /// <summary>
    /// The tests expect FireBall to be matched both from the table text "Fire Ball" and from the
    /// lowercase JSON "fireball".
    /// </summary>
    public enum eKind { Fire, FireBall }

    /// <summary>
    /// Row type for the CSV tests, with fields matched to columns by name. Health is read from the
    /// "hp" column through its attribute, and the tests expect the bracketed, padded header "[hp ]"
    /// to match it. The arrays are filled from numbered columns such as drops_0 and drops_1.
    /// </summary>
    public class Monster
    {
        public int id;
        public string name;
        public float speed;
        public bool boss;
        public eKind kind;
        public Color color;
        [CmtCSVHeader("hp")] public int health;
        public int[] drops;
        public short[] ranks;
    }

    /// <summary>
    /// Nested JSON type. When its key is absent, b stays null.
    /// </summary>
    public class Inner { public int a; public string b; }

    /// <summary>
    /// JSON target type. Its id comes from the key "the_id". Because the JSON never names missing,
    /// that field must keep its initializer value "kept".
    /// </summary>
    public class Outer
    {
        [CmtJSONHeader("the_id")] public int id;
        public eKind kind;
        public Color color;
        public Inner inner;
        public Inner[] list;
        public int[] nums;
        public string missing = "kept";
        public short rank;
    }

    /// <summary>
    /// Round-tripped through XML and through bytes. The list starts out empty so that the
    /// collection initializers in the tests have a list to add to.
    /// </summary>
    [Serializable] public class Save { public int a; public List<string> b = new List<string>(); }

    /// <summary>
    /// Plain value struct for the StructToByte and ByteToStruct round trip.
    /// </summary>
    public struct Pod { public int a; public float b; }

    /// <summary>
    /// Holds a string, so its marshalled form is not a straight copy of its fields.
    /// </summary>
    public struct Named { public string s; public int a; }

    /// <summary>
    /// Records each loadable that reports done, in order. This shows whether completion comes from
    /// the manager or from one entry's metadata.
    /// </summary>
    private class Listener : ImtLoadListener
    {
        public List<ImtLoadable> Done = new List<ImtLoadable>();
        public void OnLoadDone(ImtLoadable loadable) { Done.Add(loadable); }
    }

    private static string TempDir()
    {
        // A GUID name gives every call its own folder, so files from one test never show up in
        // another.
        string dir = Path.Combine(Path.GetTempPath(), "data-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// The first line has no $ marker and is skipped, the first $ line is the header, and the #
    /// line is skipped. Colors are 0–255 components, so 51 gives alpha 51/255 = 0.2. Dragon's pos
    /// cell is empty.
    /// </summary>
    private const string cMonsters = "monster table\n$,id,name,[hp ],speed,boss,kind,color,pos\n$,1,Slime,10,1.5,false,Fire,255 0 0,1 2.5 3\n"
        + "# comment\n$,2,Dragon,500,0.5,True,Fire Ball,0 0 255 51,\n";

    [Fact]
    public void CsvParsesIntoTypedObjects()
    {
        // A comma is the decimal mark here; the table keeps the dot.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        List<Monster> list;
        Vector3 pos;
        // Both parses run inside the try so the culture is restored even if one of them throws.
        try { list = CmtCSVParser.ParseList<Monster>(cMonsters); pos = CmtCSVParser.Parse(cMonsters).Entry[0].GetValue<Vector3>("pos"); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(2, list.Count);
        Assert.Equal(("Slime", 10, 1.5f, false, eKind.Fire), (list[0].name, list[0].health, list[0].speed, list[0].boss, list[0].kind));
        Assert.Equal(("Dragon", 500, true, eKind.FireBall), (list[1].name, list[1].health, list[1].boss, list[1].kind));
        Assert.Equal((new Color(0f, 0f, 1f, 0.2f), new Vector3(1, 2.5f, 3)), (list[1].color, pos));
        // Columns named after the array field itself hold a placeholder x. The _0 and _1 columns
        // fill the elements in order, so drops becomes [4, 5] and the short array ranks becomes
        // [7].
        Monster dropper = CmtCSVParser.ParseList<Monster>("$,drops,drops_0,drops_1,ranks,ranks_0\n$,x,4,5,x,7\n")[0];
        Assert.Equal(new[] { 4, 5 }, dropper.drops);
        Assert.Equal(new short[] { 7 }, dropper.ranks);

        CmtCSVObject csv = CmtCSVParser.Parse(cMonsters);
        Assert.Equal(new Vector2(1, 2.5f), csv.Entry[0].GetValue<Vector2>("pos"));
        // Dragon's empty pos cell reads as the zero vector instead of failing.
        Assert.Equal(Vector3.zero, csv.Entry[1].GetValue<Vector3>("pos"));
        Assert.Equal(new[] { "Slime", "Dragon" }, CmtCSVParser.ExtractList<string>(cMonsters, "name"));
        // Rows are keyed by the named column's value, read as int here and as string in the next
        // call.
        Assert.Equal("Dragon", CmtCSVParser.ParseToDict<Monster>(cMonsters, "id")[2].name);
        Assert.Equal(1, CmtCSVParser.ParseToDict<string, Monster>(cMonsters, "name")["Slime"].id);
        // With a value column given, each key maps to that single cell, so id 2 gets Dragon's
        // speed 0.5.
        Assert.Equal(0.5f, CmtCSVParser.ParseToDict<float>(cMonsters, "id", "speed")[2]);
        Assert.Equal(0.5, CmtCSVParser.ParseToDict<double>(cMonsters, "id", "speed")[2]);
        Assert.Equal(new long[] { 1, 2 }, CmtCSVParser.ExtractList<long>(cMonsters, "id"));
        // Text with no $ line gives null, not an empty table.
        Assert.Null(CmtCSVParser.Parse("no marker line\n"));
    }

    [Fact]
    public void JsonParsesIntoNestedObjects()
    {
        // This covers a renamed key, enum text, a color as space-separated 0–255 components, a
        // nested object, an array of objects and an int array.
        Outer o = CmtJSONParser.ParseToObj<Outer>("{\"the_id\":7,\"kind\":\"FireBall\",\"color\":\"0 255 0\",\"inner\":{\"a\":3,\"b\":\"in\"},"
            + "\"list\":[{\"a\":1},{\"a\":2}],\"nums\":[4,5],\"rank\":3}");
        Assert.Equal((7, eKind.FireBall, new Color(0f, 1f, 0f)), (o.id, o.kind, o.color));
        Assert.Equal((3, "in"), (o.inner.a, o.inner.b));
        Assert.Equal(new[] { 1, 2 }, new[] { o.list[0].a, o.list[1].a });
        Assert.Equal(new[] { 4, 5 }, o.nums);
        // The JSON 3 lands in a short field.
        Assert.Equal(("kept", (short)3), (o.missing, o.rank));

        Inner[] arr = CmtJSONParser.ParseToArray<Inner>(JSONNode.Parse("[{\"a\":5,\"b\":\"q\"},{\"a\":6}]"));
        Assert.Equal((5, "q", 6, null), (arr[0].a, arr[0].b, arr[1].a, arr[1].b));
        // The covariant parser matches the lowercase "fireball" to FireBall.
        Outer c = new CmtJSONCovariantParser<Outer>().ParseToObj(JSONNode.Parse("{\"the_id\":9,\"kind\":\"fireball\"}"));
        Assert.Equal((9, eKind.FireBall), (c.id, c.kind));
    }

    [Fact]
    public void ResourceTableLoadsFromTheResourcesFolder()
    {
        Engine.Reset();
        // The table names files without an extension, and both the .txt and the .csv file load as
        // text.
        Resources.Folder = TempDir();
        Directory.CreateDirectory(Path.Combine(Resources.Folder, "chars"));
        File.WriteAllText(Path.Combine(Resources.Folder, "chars", "hero.txt"), "HERO");
        File.WriteAllText(Path.Combine(Resources.Folder, "chars", "foe.csv"), "FOE");
        Directory.CreateDirectory(Path.Combine(Resources.Folder, "Art", "chars"));
        File.WriteAllText(Path.Combine(Resources.Folder, "Art", "chars", "hero.txt"), "ART HERO");
        // The editor leaves the root folder empty, not null; a set one goes before the table's paths.
        FieldInfo root = typeof(CmtResourceManager).GetField("m_rootFolder", BindingFlags.NonPublic | BindingFlags.Instance);
        // Both managers list id 1 as chars/hero, so the differing text shows which folder each one
        // read.
        CmtResourceManager art = new GameObject("art").AddComponent<CmtResourceManager>();
        root.SetValue(art, "Art");
        art.Init(new TextAsset("$,id,file,path\n$,1,hero,chars\n"), "id", "file", "path");
        Assert.Equal("ART HERO", art.LoadResource<TextAsset>(1).text);
        CmtResourceManager manager = new GameObject("resources").AddComponent<CmtResourceManager>();
        root.SetValue(manager, "");
        // Id 3 names a file that does not exist.
        manager.Init(new TextAsset("$,id,file,path\n$,1,hero,chars\n$,2,foe,chars\n$,3,none,chars\n"), "id", "file", "path");

        Listener all = new Listener();
        manager.LoadAllAsync(all);
        // Nothing is loaded when LoadAllAsync returns. After two frames the listener has been told
        // once, by the manager itself rather than by each entry.
        Assert.Null(manager.GetResource(1));
        Engine.Step();
        Engine.Step();
        Assert.Equal(new ImtLoadable[] { manager }, all.Done);
        Assert.Equal("HERO", manager.GetResource<TextAsset>(1).text);
        Assert.Equal("FOE", manager.GetResource<TextAsset>(2).text);
        // The missing file stays null without holding back the rest of the load.
        Assert.Null(manager.GetResource(3));

        manager.UnloadResource(1);
        Assert.Null(manager.GetResource(1));
        Listener one = new Listener();
        // A single async load reports through that entry's metadata object and finishes within one
        // frame.
        manager.LoadResourceAsync(1, one);
        Engine.Step();
        Assert.Equal(new ImtLoadable[] { manager.GetMetadata(1) }, one.Done);
        Assert.Equal("HERO", manager.LoadResource<TextAsset>(1).text);
    }

    [Fact]
    public void FilesSaveAndLoadUnderTheDataPath()
    {
        // The save folder does not exist yet, so the first save has to work without it.
        Application.persistentDataPath = Path.Combine(TempDir(), "save");
        CmtFile.SaveString("a.txt", "hello");
        Assert.Equal("hello", CmtFile.LoadString("a.txt"));
        Assert.Null(CmtFile.LoadString("none.txt"));
        CmtFile.SaveBytes("b.bin", new byte[] { 1, 2, 3 });
        Assert.Equal(new byte[] { 1, 2, 3 }, CmtFile.LoadBytes("b.bin"));
        // Searching from the parent folder finds a.txt inside save, which shows the search goes
        // into subfolders. none.txt was never written, so it is the only match.
        Assert.Equal(new[] { Path.Combine(Application.persistentDataPath, "a.txt") }, CmtFile.SearchDir(Path.GetDirectoryName(Application.persistentDataPath), "*.txt"));

        CmtDataUtils.SaveXML("s.xml", new Save { a = 3, b = { "x", "y" } });
        Save xml = CmtDataUtils.LoadXML<Save>("s.xml");
        Assert.Equal((3, "x,y"), (xml.a, string.Join(",", xml.b)));
        Save bin = CmtDataUtils.ByteToObj<Save>(CmtDataUtils.ObjToByte(new Save { a = 9, b = { "z" } }));
        Assert.Equal((9, "z"), (bin.a, bin.b[0]));
        Pod pod = CmtDataUtils.ByteToStruct<Pod>(CmtDataUtils.StructToByte(new Pod { a = 5, b = 1.5f }));
        Assert.Equal((5, 1.5f), (pod.a, pod.b));
        // A struct holding a string, twice: the second buffer is likely the first one freed, so not blank.
        for (int i = 0; i < 2; i++)
            Assert.Equal(Marshal.SizeOf<Named>(), CmtDataUtils.StructToByte(new Named { s = "x", a = i }).Length);
    }

    [Fact]
    public void SubtitlesShowEachLineOnlyInsideItsTimes()
    {
        Engine.Reset();
        GameObject line = new GameObject("line");
        CmtSubtitleSprite sprite = line.AddComponent<CmtSubtitleSprite>();
        sprite.m_uiText = line.AddComponent<Text>();
        CmtSubtitleRenderer subs = new GameObject("subs").AddComponent<CmtSubtitleRenderer>();
        typeof(CmtSubtitleRenderer).GetField("m_subtitleSprite", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(subs, sprite);
        // Cues are hh:mm:ss start and end times with a 0–255 color: Hello runs from 1 s to 2 s and
        // Bye from 3 s to 4 s.
        subs.Init("$,Start,End,Text,Color\n$,00:00:01,00:00:02,Hello,255 0 0\n$,00:00:03,00:00:04,Bye,0 255 0\n");
        Assert.False(line.activeSelf);

        subs.Play();
        // At 0.9 s Hello has not started. At 1.2 s it is showing, and at 2.2 s it is past its end.
        Engine.Run(0.9f);
        Assert.False(line.activeSelf);
        Engine.Run(0.3f);
        Assert.True(line.activeSelf);
        Assert.Equal(("Hello", Color.red), (sprite.m_uiText.text, sprite.Color));
        Engine.Run(1f);
        Assert.False(line.activeSelf);

        // Seek takes milliseconds and updates the line at once even while paused: 3500 falls in
        // Bye's cue and 1500 in Hello's. The paused clock ignores the second that is run in
        // between.
        subs.SetPause(true);
        subs.Seek(3500);
        Engine.Run(1f);
        Assert.Equal((true, "Bye"), (line.activeSelf, sprite.m_uiText.text));
        subs.Seek(1500);
        Assert.Equal((true, "Hello"), (line.activeSelf, sprite.m_uiText.text));
        subs.SetPause(false);
        // Playback resumes from 1.5 s, so after one second it sits at 2.5 s, between the two cues.
        Engine.Run(1f);
        Assert.False(line.activeSelf);
    }

    [Fact]
    public void SmallHelpersConvertAndKeepValues()
    {
        // A saturated color, a grey with zero saturation and white must each survive the RGB to
        // HSV to RGB round trip.
        foreach (Color c in new[] { new Color(1f, 0.5f, 0.25f), new Color(0.5f, 0.5f, 0.5f), Color.white })
        {
            float h = 0, s = 0, v = 0;
            CmtMath.RGBToHSV(c, ref h, ref s, ref v);
            Assert.Equal(c, CmtMath.HSVToRGB(ref h, ref s, ref v));
        }
        Ray ray = new Ray(new Vector3(0, 0, -10), Vector3.forward);
        // A ray from z = -10 along +z is 10 units from the plane at z = 0 and 15 units from the
        // one at z = 5.
        CmtMath.RayPlaneIntersect(ray, new Plane(Vector3.forward, Vector3.zero), out float toZero);
        CmtMath.RayPlaneIntersect(ray, new Plane(Vector3.forward, new Vector3(0, 0, 5)), out float toFive);
        Assert.Equal((10f, 15f), (toZero, toFive));
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // 1 h 2 min 3.5 s is 3600 + 120 + 3.5 = 3723.5 seconds, even under a comma-decimal
        // culture.
        try { Assert.Equal(3723.5f, CmtMath.ParseTime24("01:02:03.5")); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal("01:02:03", CmtMath.GetTime24(3723));
        // Parsing three components gives the same color as HexColor with alpha 255.
        Assert.Equal(CmtColor.HexColor(10, 20, 30, 255), CmtColor.ParseColor("10,20,30"));

        byte[] bytes = CmtBitConverter.GetBytes(new Vector3(1, 2, 3));
        Assert.Equal(new Vector3(1, 2, 3), CmtBitConverter.ToVec3(bytes, 0));
        // The string is padded to 4 bytes, and reading all 4 back gives "ab" without the padding.
        Assert.Equal("ab", CmtBitConverter.ToString(CmtBitConverter.GetBytes("ab", 4), 0, 4));

        PlayerPrefs.Folder = TempDir();
        new CmtPlayerPref("best").SetInt(5);
        // A new CmtPlayerPref object with the same key reads the value that the first one stored.
        Assert.Equal(5, new CmtPlayerPref("best").GetInt());
        Dictionary<int, string> dict = new Dictionary<int, string> { { 1, "a" } };
        // A key that is not in the dictionary gives null instead of throwing.
        Assert.Equal(("a", null), (dict.GetObj(1), dict.GetObj(2)));
    }
}
