/*
 * Loads native Windows libraries through kernel32 LoadLibrary. Before that, the static constructor
 * appends the project's Assets/Plugins folder to the process PATH, so libraries there can be found
 * by name. A failed load is only logged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using System.IO;

public class CmtLibLoader
{

    #region Native DLL Loader

    private List<string> listLib;

    [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
    internal static extern IntPtr LoadLibrary(string lpFileName);

    // add native directory to system path.
    static CmtLibLoader()
    {
        // The PATH change affects this process only and happens once, when the type is first used.
        // The folder is built from CurrentDirectory, and the Contains check keeps it from being
        // added twice.
        string oldPath = System.Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);

        var appPath = System.Environment.CurrentDirectory +
            Path.DirectorySeparatorChar + "Assets" + Path.DirectorySeparatorChar + "Plugins";
        
        if (!oldPath.Contains(appPath))
        {
            System.Environment.SetEnvironmentVariable("PATH",
                oldPath + Path.PathSeparator + appPath, EnvironmentVariableTarget.Process);
        }
        
    }

    public static void LoadNativeDLL(string filename)
    {

        IntPtr ret = IntPtr.Zero;

        ret = LoadLibrary(filename);

        // LoadLibrary returns zero on failure. Nothing is thrown, and the returned handle is not
        // kept.
        if (ret == IntPtr.Zero)
        {
            Debug.Log("Could not load Native DLL: " + filename);
            return;
        }

        Debug.Log("Native DLL loaded : " + filename);

    }

    #endregion

}
