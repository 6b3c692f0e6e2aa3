using UnityEngine;

namespace prironor.utility
{
	public class CmtMail 
	{
		#region Methods

		public CmtMail()
		{
		}

		public static void Init() 
		{
			CmtMailAndroid.Init();
		}

		/// <summary>
		/// Open Mail Sending Dialog
		/// </summary>
		public static void OpenMail( string recipient, string subject, string body )
		{
			CmtMailAndroid.OpenMail( recipient, subject, body );
		}
		public static void OpenMail( string[] recipient, string subject, string body )
		{
			CmtMailAndroid.OpenMail( recipient, subject, body );
		}

		#endregion
		
	}

}
