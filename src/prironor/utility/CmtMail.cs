using UnityEngine;

namespace prironor.utility
{
	public class CmtMail 
	{
		#region Methods

		public CmtMail()
		{
		}

		/// <summary>
		/// The Android bridge is used on Android only; elsewhere these do nothing, as CmtMailBase.
		/// </summary>
		public static void Init() 
		{
			// On other platforms every call here does nothing.
			if( Application.platform == RuntimePlatform.Android )
				CmtMailAndroid.Init();
		}

		/// <summary>
		/// Open Mail Sending Dialog
		/// </summary>
		public static void OpenMail( string recipient, string subject, string body )
		{
			// The first use of CmtMailAndroid runs its static constructor, which calls Init, so
			// mail works without an explicit Init.
			if( Application.platform == RuntimePlatform.Android )
				CmtMailAndroid.OpenMail( recipient, subject, body );
		}
		public static void OpenMail( string[] recipient, string subject, string body )
		{
			if( Application.platform == RuntimePlatform.Android )
				CmtMailAndroid.OpenMail( recipient, subject, body );
		}

		#endregion
		
	}

}
