using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as start does, from a fresh save, and plays it through start's commands.</summary>
public static class GameHost
{
    public static List<string> Urls = new List<string>();

    public static Flow Start(string prefsFolder = null)
    {
        Engine.Reset();
        IMobileSdkAdsUnityPlugin.Reset();
        Application.platform = RuntimePlatform.Android;
        PlayerPrefs.Folder = prefsFolder ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
        Urls = new List<string>();
        Engine.UrlOpened += Urls.Add;
        return Scene.Build();
    }

    public static List<string> Look() { return Scene.Look(); }

    /// <summary>The names of the sprites on screen, without their positions.</summary>
    public static List<string> Sprites() { return Scene.Look().Select(l => l.Split(' ')[0]).ToList(); }

    /// <summary>Sets a serialized field, as the editor does.</summary>
    public static T Set<T>(T target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return target; }
        }
        throw new MissingFieldException(field);
    }
}
