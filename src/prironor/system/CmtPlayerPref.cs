/*
 * Wraps one PlayerPrefs key so callers read and write it without repeating the key string. The
 * getters return the empty string or zero when the key is absent, and the setters do not call
 * PlayerPrefs.Save.
 */
using UnityEngine;

namespace prironor.system
{
	public class CmtPlayerPref
	{
		#region Methods

		public CmtPlayerPref( string key )
		{
			this.Key = key;
		}

		#endregion

		#region Variables

		/// <summary>
		/// Key can be set later, so one instance can be pointed at a different key.
		/// </summary>
		public string Key
		{ get; set; }

		#endregion
    
		#region Setter/Getter

		public string GetString()
		{
			return PlayerPrefs.GetString( this.Key, string.Empty );
		}

		public float GetFloat()
		{
			return PlayerPrefs.GetFloat( this.Key, 0 );
		}

		public int GetInt()
		{
			return PlayerPrefs.GetInt( this.Key, 0 );
		}

		public void SetString( string value )
		{
			PlayerPrefs.SetString( this.Key, value );
		}

		public void SetFloat( float value )
		{
			PlayerPrefs.SetFloat( this.Key, value );
		}

		public void SetInt( int value )
		{
			PlayerPrefs.SetInt( this.Key, value );
		}

		#endregion
		
	}

}
