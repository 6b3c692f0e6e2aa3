/*
 * Wraps a Java sound pool object for Android behind static methods. CmtSoundPool inherits from
 * CmtSoundPoolAndroid, whose static methods hide the no-op stubs of CmtSoundPoolBase, so calls
 * made through CmtSoundPool reach the Java object. Init must run first: it fetches the current
 * activity and creates the Java object, keeping both in static fields that the other methods use
 * until Term releases the Java side and clears the object.
 */
using UnityEngine;
using prironor.audio;

namespace prironor.audio
{
	public class CmtSoundPool: CmtSoundPoolAndroid {}

	/// <summary>
	/// Stubs with the same signatures that do nothing and return 0.
	/// </summary>
	public class CmtSoundPoolBase
	{
		public static void Init() {}
		public static void Term() {}
		public static int Load( string filepath ) { return 0; }
		public static int LoadRaw( string filename ) { return 0; }
		public static int LoadAsset( string filename ) { return 0; }
		public static int Play( int id ) { return 0; }
		public static void Unload( int id ) {}
		public static void SetVolume( float volume ) {}
	}

	public class CmtSoundPoolAndroid : CmtSoundPoolBase
	{
		#region Member Declarations
		protected const string		NORDELIA_SOUND_POOL_CLASS			= "com.studiozan.android.audio.NordeliaSoundPool";
		protected const string		NORDELIA_SOUND_POOL_METHOD_INIT		= "Init";
		protected const string		NORDELIA_SOUND_POOL_METHOD_TERM		= "Term";
		protected const string		NORDELIA_SOUND_POOL_METHOD_LOAD		= "Load";
		protected const string		NORDELIA_SOUND_POOL_METHOD_LOADRAW	= "LoadRaw";
		protected const string		NORDELIA_SOUND_POOL_METHOD_LOADASSET	= "LoadAsset";
		protected const string		NORDELIA_SOUND_POOL_METHOD_UNLOAD	= "Unload";
		protected const string		NORDELIA_SOUND_POOL_METHOD_PLAY		= "Play";
		protected const string		NORDELIA_SOUND_POOL_METHOD_SETVOLUME	= "SetVolume";
		#endregion Member Declarations

		#region Public Methods
		public static void Init()
		{
			// The flag makes repeated Init calls do nothing, so only one Java object exists until
			// Term runs.
			if( m_initialized ) { return; }

			// The activity is read from the UnityPlayer class's static currentActivity; the class
			// handle is disposed right after, while the activity reference is kept.
			AndroidJavaClass	jcU 	= new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
			m_activity					= jcU.GetStatic<AndroidJavaObject>( "currentActivity" );
			jcU.Dispose();

			m_objSoundPool	= new AndroidJavaObject( NORDELIA_SOUND_POOL_CLASS );
			// Passes the activity and the music stream type to the Java Init.
			m_objSoundPool.Call( NORDELIA_SOUND_POOL_METHOD_INIT, new object[] { m_activity, ANDROID_STREAM_MUSIC } );
			
			m_initialized				= true;
		}
		
		public static void Term()
		{
			if( !m_initialized ) { return; }
			
			m_objSoundPool.Call( NORDELIA_SOUND_POOL_METHOD_TERM );

			// Clearing the reference and the flag lets a later Init build a fresh Java object;
			// m_activity is left as it was.
			m_objSoundPool				= null;
			m_initialized				= false;
		}

		/// <summary>
		/// Load and each method below forward straight to the Java method of the matching name,
		/// with the Play and Load variants returning its int unchanged. None of them checks
		/// m_initialized, so a call before Init or after Term dereferences a null m_objSoundPool
		/// and throws.
		/// </summary>
		public static int Load( string filepath )
		{
			return m_objSoundPool.Call<int>( NORDELIA_SOUND_POOL_METHOD_LOAD, new object[] { filepath } );
		}

		public static int LoadRaw( string filename )
		{
			return m_objSoundPool.Call<int>( NORDELIA_SOUND_POOL_METHOD_LOADRAW, new object[] { filename } );
		}

		public static int LoadAsset( string filename )
		{
			return m_objSoundPool.Call<int>( NORDELIA_SOUND_POOL_METHOD_LOADASSET, new object[] { filename } );
		}

		public static int Play( int id )
		{
			return m_objSoundPool.Call<int>( NORDELIA_SOUND_POOL_METHOD_PLAY, new object[] { id } );
		}

		public static void Unload( int id )
		{
			m_objSoundPool.Call( NORDELIA_SOUND_POOL_METHOD_UNLOAD, new object[] { id } );
		}

		public static void SetVolume( float volume )
		{
			m_objSoundPool.Call( NORDELIA_SOUND_POOL_METHOD_SETVOLUME, new object[] { volume } );
		}
		#endregion Public Methods

		#region Protected Memeber Declarations
		protected const int 		ANDROID_STREAM_MUSIC 			= 3;	// AudioManager.STREAM_MUSIC
		protected const int 		ANDROID_STREAM_NOTIFICATION 	= 5;	// AudioManager.STREAM_NOTIFICATION
		#endregion Protected Memeber Declarations
		
		#region Protected Static Members
		protected static AndroidJavaObject	m_objSoundPool	= null;
		protected static AndroidJavaObject	m_activity	= null;
		protected static bool 				m_initialized 	= false;
		#endregion Protected Static Members
	}
}
