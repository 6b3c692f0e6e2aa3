using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: builds the scene, starts Flow, runs frames at 30 fps and reads commands, one a line,
/// from standard input (see the README).
/// </summary>
public static class Program
{
    /// <summary>Frames run after a tap or a key, so the screens act on it.</summary>
    private const int cSettleFrames = 3;

    public static int Main(string[] args)
    {
        Engine.UrlOpened += url => Console.WriteLine("open url " + url);
        Scene.Build();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            try
            {
                if (!Run(w, line)) break;
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("? " + line.Trim());
            }
        }
        if (Engine.QuitRequested) Console.WriteLine("quit");
        PlayerPrefs.Save();
        return 0;
    }

    private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Carries out one command; false to stop.</summary>
    public static bool Run(string[] w, string line)
    {
        switch (w[0])
        {
            case "tap":
                Tap(F(w[1]), F(w[2]));
                break;
            case "swipe":
                Swipe(F(w[1]), F(w[2]), F(w[3]), F(w[4]));
                break;
            case "key":
                Key(w[1]);
                break;
            case "type":
                Type(w[1], line.Substring(line.IndexOf(w[1], line.IndexOf("type") + 4) + w[1].Length).Trim());
                break;
            case "wait":
                Engine.Run(F(w[1]));
                break;
            case "look":
                foreach (string l in Scene.Look()) Console.WriteLine(l);
                Console.WriteLine("--");
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("? " + line.Trim());
                break;
        }
        return true;
    }

    /// <summary>A finger touches the layout point and lifts on the next frame.</summary>
    public static void Tap(float x, float y)
    {
        Vector2 p = Scene.ToScreen(x, y);
        Input.FeedTouch(0, p, TouchPhase.Began);
        Engine.Step();
        Input.FeedTouch(0, p, TouchPhase.Ended);
        Settle();
    }

    /// <summary>A finger goes down at the first point, moves to the second over a few frames, and lifts.</summary>
    public static void Swipe(float x1, float y1, float x2, float y2)
    {
        const int steps = 5;
        Input.FeedTouch(0, Scene.ToScreen(x1, y1), TouchPhase.Began);
        Engine.Step();
        for (int i = 1; i <= steps; i++)
        {
            Input.FeedTouch(0, Scene.ToScreen(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps), TouchPhase.Moved);
            Engine.Step();
        }
        Input.FeedTouch(0, Scene.ToScreen(x2, y2), TouchPhase.Ended);
        Settle();
    }

    /// <summary>A key (escape is the phone's back button) goes down and comes up on the next frame.</summary>
    public static void Key(string name)
    {
        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        Input.FeedKey(key, true);
        Engine.Step();
        Input.FeedKey(key, false);
        Settle();
    }

    /// <summary>Sets the text of the InputField on the active object of that name.</summary>
    public static void Type(string name, string text)
    {
        GameObject go = GameObject.Find(name);
        InputField field = go == null ? null : go.GetComponent<InputField>();
        if (field == null) { Console.WriteLine("no input field " + name); return; }
        field.text = text;
        Engine.Step();
    }

    private static void Settle()
    {
        for (int i = 0; i < cSettleFrames && !Engine.QuitRequested; i++) Engine.Step();
    }
}
