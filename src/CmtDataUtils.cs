using UnityEngine;

using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;

public class CmtDataUtils
{
    public const string PATH_ANDROID_RESOURCE = "android.resource://";
    public const string PATH_ANDROID_RAW = "/raw/";


    //byte[] <=> Struct

    /// Convert struct to byte array
	public static byte[] StructToByte<T>( T msg ) where T : struct
	{
		// The struct is copied through unmanaged memory, so the bytes follow its marshalled layout
		// (StructLayout, MarshalAs), not its managed layout.
		int rawsize = Marshal.SizeOf(typeof(T));
		byte[] rawdatas = new byte[rawsize];
		IntPtr buffer = Marshal.AllocHGlobal(rawsize);
		
		// false is correct here because the buffer was just allocated and holds no earlier
		// structure whose fields would need freeing.
		Marshal.StructureToPtr(msg, buffer, false);
		Marshal.Copy(buffer, rawdatas, 0, rawsize);
		Marshal.FreeHGlobal(buffer);
		return rawdatas;
	}
	
    /// Convert byte array to struct.
	public static T ByteToStruct<T>( byte[] data ) where T : struct
	{
		int size =	Marshal.SizeOf(typeof (T));
		
		UnityEngine.Debug.Log("SIZE : " + size + " data : " + data.Length);
		IntPtr buffer = Marshal.AllocHGlobal(size);
		try {
			// Exactly SizeOf(T) bytes are copied. Shorter data throws, and bytes beyond that size
			// are ignored.
			Marshal.Copy(data, 0,buffer,size);
			return (T)Marshal.PtrToStructure(buffer, typeof (T));
		} finally {
			// The struct has already been read out of the buffer when this runs. The buffer is
			// freed even if the copy or the conversion throws.
			Marshal.FreeHGlobal(buffer);
		}
	}

    //byte[] <=> Serializable Objects

    /// <summary>
    /// Convert object to byte array. Objects MUST be serializable.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static byte[] ObjToByte<T>(T obj) 
    {
        // A null input gives null rather than an empty array.
        if (obj == null)
        {
            return null;
        }

        BinaryFormatter formatter = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();

        formatter.Serialize(ms, obj);
        return ms.ToArray();
    }

    /// <summary>
    /// Converter to byte[] to object. Object MUST be serializable.
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static T ByteToObj<T>(byte[] bytes)
    {
        MemoryStream ms = new MemoryStream();
        BinaryFormatter formatter = new BinaryFormatter();

        ms.Write(bytes, 0, bytes.Length);
        // Rewind after writing, because Deserialize reads from the current position, which is at
        // the end of the stream.
        ms.Seek(0, SeekOrigin.Begin);

        T info = (T)formatter.Deserialize(ms);

        return info;
    }

	public static string XMLSerialize<T>(T input)
	{
		using (var stringwriter = new System.IO.StringWriter ())
		{
			try {
				var serializer = new XmlSerializer(typeof(T));
				serializer.Serialize(stringwriter, input);
				return stringwriter.ToString();
			} catch {
				// Any serialization error is swallowed, so callers see null instead of an
				// exception.
				return null;
			}
		}
	}

	/// <summary>
	/// deserialize xml to object
	/// </summary>
	/// <param name="str">Input.</param>
	public static T XMLDeserialize<T>(string str)
	{
		using (var stringReader = new System.IO.StringReader(str))
		{
			try {
			var serializer = new XmlSerializer(typeof(T));
				var settings = new XmlReaderSettings();
				// With no resolver, external resources the document refers to are not fetched.
				settings.XmlResolver = null;
				return (T)serializer.Deserialize(XmlReader.Create(stringReader, settings));
			} catch {
				// Callers get default(T), which is null for classes, so a failed parse looks the
				// same as no data.
				UnityEngine.Debug.Log("Error deserializing string " + str);
                return default(T);
            }
		}
	}
	
	/// <summary>
	/// Loads the XML from resource file.
	/// The resource file should be defined in Resources folder.
	/// </summary>
	public static T LoadXMLFromResource<T>( string filename )
	{
		// Load the XML resource as string
		TextAsset asset = Resources.Load(filename) as TextAsset;
		if( asset == null )
		{
			Debug.Log("Resource file not found: " + filename);
            return default(T);
        }
        
        var retval = XMLDeserialize<T>(asset.text);
        // Only the asset is unloaded. The text was already taken into retval.
        Resources.UnloadAsset(asset);
        return retval; 
    }

	/// <summary>
	/// loads XML data from file.
	/// if the file doesn't exist, return null.
	/// </summary>
	public static T LoadXML<T>(string filename)
	{
		var serializer = new XmlSerializer(typeof(T));
		// DataPath ends with "/", so a bare file name is appended directly.
		string path = DataPath() + filename;

		if (!File.Exists(path)) {
			
			Debug.Log("File : " + path + " does not exist");
			return default(T);
		}

		var stream = new FileStream(path, FileMode.Open);
		T data;
		data = default(T);
		try {
			var settings = new XmlReaderSettings();
			settings.XmlResolver = null;
			data = (T)serializer.Deserialize(XmlReader.Create(stream, settings));
		} catch {
			Debug.Log("Deserialize Error");
		}
		stream.Close();

		return data;
	}

	// save data to file
	public static void SaveXML<T>(string filename, T obj)
	{
		var serializer = new XmlSerializer(typeof(T));

		string path = DataPath() + filename;

		// The StreamWriter below would throw if the directory were missing, so create it first.
		if( !Directory.Exists(DataPath()))
        {
	        Debug.Log("Data directory does not exist, creating...");
    	    Directory.CreateDirectory(DataPath());
        }

		// StreamWriter creates the file or overwrites an existing one.
		using (var writer = new StreamWriter (path))
			serializer.Serialize (writer, obj);
		Debug.Log("Data saved : " + filename);
	}

	public static string GetURLPath(string url)
	{
		string path;
		switch (Application.platform)
		{
		case RuntimePlatform.OSXWebPlayer:
		case RuntimePlatform.WindowsWebPlayer:
		case RuntimePlatform.Android:
			path = url;
			break;
		case RuntimePlatform.IPhonePlayer:
			path = "file://" + url;
			break;
		default:
			path = "file://" +url;
			break;
		}
		return path;
	}

	/// <summary>
	/// Returns path of streaming asset.
	/// StreamingASsets folder of Xcode, Eclipse, Mac OSX, Windows build mode is READONLY.
	/// 
	/// </summary>
	/// <returns>The assets path.</returns>
	public static string StreamingAssetsPath()
	{
		string path = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			path = Application.streamingAssetsPath + "/";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			path = Application.streamingAssetsPath + "/";
		}
		else
		{
			// Every branch ends with "/" so that callers can append a file name.
			path = Application.dataPath + "/StreamingAssets/";
		}
		return path;
	}
	
	public static string DataPath()
	{

		string path;
		if (Application.platform == RuntimePlatform.Android ||
		    Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The trailing "/" lets callers concatenate file names.
			path = Application.persistentDataPath + "/";
		}
		else
		{
			path = Application.persistentDataPath + "/";
		}
		
		return path;

	}

	public static string GetPackageName()
	{

		// Returns null on every platform other than Android.
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass clsUnityPlay = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject objActivity = clsUnityPlay.GetStatic < AndroidJavaObject > ("currentActivity");

			return objActivity.Call < string > ("getPackageName");
		}

		return null;
	}

    /// <summary>
    /// Get address pointer from managed object
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static IntPtr GetIntPtr<T>(T obj)
    {
        if (obj == null)
        {
            return IntPtr.Zero;
        }

        // Pinning needs a blittable object, and Alloc throws otherwise. The address stays fixed
        // only while the handle is allocated.
        var gc = GCHandle.Alloc(obj, GCHandleType.Pinned);

        IntPtr ptr = gc.AddrOfPinnedObject();

        return ptr;
    }

    /// <summary>
    /// Retrieve Object from Address pointer.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="ptr"></param>
    /// <returns></returns>
    public static T GetObject<T>(IntPtr ptr)
    {
        if (ptr == IntPtr.Zero)
        {
            return default(T);
        }

        // The memory is read as the marshalled layout of T.
        var retval = (T)Marshal.PtrToStructure(ptr, typeof(T));

        return retval;
    }

}
