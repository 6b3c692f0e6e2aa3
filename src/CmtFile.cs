/*
 * Reads and writes whole files of text or bytes under CmtDataUtils.DataPath(), loads text assets
 * from Resources, and gathers file paths by a recursive directory search. The load methods log and
 * return null when the file or asset is absent. The save methods create the data directory first
 * and then replace the target file. Filenames are appended to the data path as given, so a
 * subfolder in a filename has to exist already, because only the data directory itself is created.
 */
using UnityEngine;

using System.Collections.Generic;

using System.IO;
using System;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

public class CmtFile
{

	public CmtFile ()
	{
	}

	/// <summary>
	/// Loads the string from resource file.
	/// </summary>
	public static string LoadStringFromResource( string filename )
	{
		TextAsset asset = Resources.Load(filename) as TextAsset;
		if( asset == null )
		{
			Debug.LogWarning("Resource file not found: " + filename);
			return null;
		}
		
		string retval = asset.text;
		// The string is taken from the asset before UnloadAsset releases the asset.
		Resources.UnloadAsset(asset);
		return retval;
	}

	/// <summary>
	/// Loads the string from file.
	/// If file not found, returns null;
	/// </summary>
	public static string LoadString( string filename )
	{
		string path = CmtDataUtils.DataPath() + filename;
		if (!File.Exists(path)) {
			Debug.Log("File : " + path + " does not exist");
            return null;
        }
        
        var sr = new StreamReader(path);
        
        string retval = sr.ReadToEnd();
        
        sr.Close();
		
		return retval;
	}

	/// <summary>
	/// Saves the string to file.
	/// If directory or file not exists, creates it.
	/// </summary>
	public static void SaveString( string filename, string str )
	{
		string path = CmtDataUtils.DataPath() + filename;

		if( !Directory.Exists(CmtDataUtils.DataPath()))
        {
	        Debug.Log("Data directory does not exist, creating...");
    	    Directory.CreateDirectory(CmtDataUtils.DataPath());
        }
        
		// A StreamWriter opened on a path truncates an existing file, so earlier content is
		// replaced, not appended to. It writes UTF-8 by default.
		StreamWriter sw = new StreamWriter (path);
		sw.Write(str);
		sw.Close();

		Debug.Log("String saved : " + filename);
	}

	/// <summary>
	/// Loads the bytes.
	/// </summary>
	/// <returns>The bytes.</returns>
	/// <param name="filename">Filename.</param>
	public static byte[] LoadBytes( string filename )
	{
		string path = CmtDataUtils.DataPath() + filename;
		if (!File.Exists(path)) {
			Debug.Log("File : " + path + " does not exist");
			return null;
		}
		
		FileStream fs = new FileStream (path, FileMode.Open);
		
		// The buffer is sized from the stream length cast to int, and the file is read with one
		// call into one array.
		byte[] bytes = new byte[fs.Length];
		fs.Read (bytes, 0, (int)fs.Length);
		fs.Close ();
		
		return bytes;
	}
	
	/// <summary>
	/// Saves the bytes.
	/// </summary>
	/// <param name="filename">Filename.</param>
	public static void SaveBytes( string filename, byte[] bytes )
	{
		string path = CmtDataUtils.DataPath() + filename;
		
		if( !Directory.Exists(CmtDataUtils.DataPath()))
		{
			Debug.Log("Data directory does not exist, creating...");
			Directory.CreateDirectory(CmtDataUtils.DataPath());
		}
		
		// FileMode.Create makes a new file or truncates an existing one.
		FileStream fs = new FileStream (path, FileMode.Create, FileAccess.Write);
		
		fs.Write (bytes, 0, bytes.Length);
		fs.Close ();
		
		Debug.Log("Bytes saved : " + filename);
	}
	
	
	public static string GetStringFromByte(byte[] bytes)
	{
		// Decoding uses Encoding.Default, the platform's default encoding, whatever encoding the
		// bytes were written with.
		var str = Encoding.Default.GetString(bytes);
		return str;
	}

    /// <summary>
    /// Depth-first: the matching files of path are added first, then each subdirectory is searched
    /// in turn, all into the same result list. searchString is a Directory.GetFiles pattern such as
    /// "*.xml" and is applied at every level.
    /// </summary>
    public static void SearchDir(string path, string searchString, ref  List<string> result)
    {
        //file search.
        var files = Directory.GetFiles(path, searchString);

        for (int i = 0; i < files.Length; ++i)
        {
            result.Add(files[i]);
        }

        //path search
        var paths = Directory.GetDirectories(path);

        for (int i = 0; i < paths.Length; ++i)
        {
            SearchDir(paths[i], searchString, ref result);
        }
    }

    /// <summary>
    /// Starts an empty list and returns the matches from the whole tree as an array, which is empty
    /// when nothing matches.
    /// </summary>
    public static string[] SearchDir(string path, string searchPattern)
    {

        List<string> result = new List<string>();
        //file search.
        SearchDir(path, searchPattern, ref result);

        return result.ToArray();
    }
}
