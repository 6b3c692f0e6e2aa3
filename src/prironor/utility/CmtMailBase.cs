/*
 * Forwards mail-dialog requests to an Android Java class through Unity's JNI bridge, beside a
 * no-op base and an iOS type whose methods are empty. CmtMailAndroid hides the base statics with
 * new, so the class named in a call decides which method runs. Its static constructor calls Init,
 * which fetches the current activity, hands it to the Java class and marks the bridge initialized.
 * OpenMail relies on m_clsMail, which only Init sets.
 */
using UnityEngine;

namespace prironor.utility
{
    class CmtMailBase
    {
        static CmtMailBase()
        {
            Init();
        }

        public static void Init()
        {

        }

        public static void OpenMail(string recipient, string subject, string body)
        {

        }

        public static void OpenMail(string[] recipient, string subject, string body)
        {

        }
    }


    #region Platform

    class CmtMailAndroid : CmtMailBase
    {
        #region Constants & Readonly

        /// <summary>
        /// The fully qualified Java class that AndroidJavaClass resolves; it has to be present in
        /// the Android build.
        /// </summary>
        protected const string NORDELIA_CLASS_MAIL = "com.elvilor.android.utility.NordeliaMail";

        protected const string NORDELIA_MAIL_METHOD_INIT = "Init";
        protected const string NORDELIA_MAIL_METHOD_OPEN_MAIL = "OpenMail";
        
        #endregion

        #region Public Methods

        static CmtMailAndroid()
        {
            // Runs Init the first time CmtMailAndroid is used, so m_clsMail is set before OpenMail
            // even when Init was never called directly.
            Init();
        }

        public static AndroidJavaObject m_activity;
        public static AndroidJavaClass m_clsMail;

        public static bool m_initialized = false;

        public new static void Init()
        {
            // The flag stops a second call from repeating the Java-side Init.
            if (m_initialized)
                return;

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            m_activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // The UnityPlayer class handle is disposed once the activity has been fetched;
            // m_activity keeps the activity reference.
            jc.Dispose();

            m_clsMail = new AndroidJavaClass(NORDELIA_CLASS_MAIL);
            m_clsMail.CallStatic(NORDELIA_MAIL_METHOD_INIT, m_activity);

            m_initialized = true;

            Debug.Log("NordeliaMail Initialized");
        }


        public new static void OpenMail(string recipient, string subject, string body)
        {
            // A single recipient is wrapped in a one-element array, so both overloads call the
            // Java method with the same argument types.
            string[] strRecipient = new string[1];
            strRecipient[0] = recipient;

            m_clsMail.CallStatic(NORDELIA_MAIL_METHOD_OPEN_MAIL, strRecipient, subject, body);
        }

        public new static void OpenMail(string[] recipient, string subject, string body)
        {

            m_clsMail.CallStatic(NORDELIA_MAIL_METHOD_OPEN_MAIL, recipient, subject, body);
        }

        #endregion

    }

    class CmtMailIOS : CmtMailBase
    {
        #region Constants & Readonly

        /// <summary>
        /// "__Internal" is the DllImport library name for native code linked into the iOS player
        /// itself.
        /// </summary>
        private const string MAIL_DLL = "__Internal";


        #endregion


        #region Protected Methods

        public new static void Init()
        {

        }

        #endregion

        #region Public Methods

        public new static void OpenMail(string recipient, string subject, string body)
        {
            
        }

        public new static void OpenMail(string[] recipient, string subject, string body)
        {
            
        }

        #endregion
    }

    #endregion

}
