/*
 * Wraps a native Android class through cached AndroidJavaClass static calls. Public static methods
 * forward start, full-screen, finish-screen and prelude requests with plain arguments. The prelude
 * options are serialized by PreludeConfig into a JSON-like string. On a device, Awake registers
 * this GameObject's type name as the callback handler. The native side then reports back through
 * the public listener methods, which log, parse the cause string and raise the static events. The
 * finish-context failure callback may also quit the application.
 */
using UnityEngine;
using System;
using System.Linq;

public class ExchangerPluginAndroid : MonoBehaviour {

  // Orientation
  public const int OrientationAuto = 1;
  public const int OrientationPortrait = 2;
  public const int OrientationLandscape = 3;

  // Show error code
  public const int ShowErrorNoApplication = 0;
  public const int ShowErrorGUI = 1;

  public const int ShowNoticeAppliAllInstalled = 2;
  public const int ShowNoticeNotLoaded = 3;

  // Dismiss cause
  public const int DismissBackButton = 0;
  public const int DismissCloseButton = 1;
  public const int DismissFinishButton = 2;
  public const int DismissOutside = 3;
  public const int DismissOpenUrl = 4;
  public const int DismissDownload = 5;
  public const int DismissMethodCall = 6;

  private static AndroidJavaClass exchanger = null;

  public static Func<int, bool> isQuitOnShowNotPossible = null;
  public static event Action onStartWaiting = null;
  public static event Action onShow = null;
  public static event Action<int> onShowNotPossible = null;
  public static event Action<int> onDismiss = null;

  /// <summary>
  /// Loads the native class on first use and caches it in the static field; every static call goes
  /// through here.
  /// </summary>
  private static AndroidJavaClass Exchanger {
    get {
      if (exchanger == null) {
        Debug.Log ("EXCHANGER_UNITY Loading Exchanger Unity wrapper");
        exchanger = new AndroidJavaClass ("com.metaps.UnityWrapper");
      }
      return exchanger;
    }
  }

  private void Awake () {
    // Runs only on a device, not in the editor. It renames the GameObject to the type name and
    // registers it with the native side as the callback target. DontDestroyOnLoad keeps it alive
    // across scene loads.
    if (Application.platform == RuntimePlatform.Android && !Application.isEditor) {
      gameObject.name = GetType().ToString ();
      SetCallbackHandler (gameObject.name);
      Debug.Log ("EXCHANGER_UNITY Wrapper sends message to " + gameObject.name);
      DontDestroyOnLoad (this);
    }
  }

  private static void SetCallbackHandler (string handlerName) {
    Exchanger.CallStatic ("setHandlerName", handlerName);
  }

  /** SERVING static CALL **/

  public static void Start (string applicationCode, int orientation, bool testMode) {
    // orientation is passed as a raw integer, one of the Orientation constants by intent, and is
    // not checked here.
    Exchanger.CallStatic ("start", applicationCode, orientation, testMode);
  }

  public static void ShowFullScreen (bool useListener, bool noWait) {
    Exchanger.CallStatic ("showFullScreen", useListener, noWait);
  }

  public static void DismissFullScreen () {
    Exchanger.CallStatic ("dismissFullScreen");
  }

  public static void ShowFinishScreen (bool useListener, bool noWait) {
    Exchanger.CallStatic ("showFinishScreen", useListener, noWait);
  }

  public static void DismissFinishScreen () {
    Exchanger.CallStatic ("dismissFinishScreen");
  }

  /// <summary>
  /// A null config sends a null JSON argument rather than an empty object.
  /// </summary>
  public static void ShowPrelude (bool useListener, PreludeConfig config) {
    string jsonizedConfig = null;
    if (config != null) {
      jsonizedConfig = config.ConvertToJSON ();
    }
    Exchanger.CallStatic ("showPrelude", useListener, jsonizedConfig);
  }

  public static void DismissPrelude () {
    Exchanger.CallStatic ("dismissPrelude");
  }

  /** CALL Back From Native **/

  public void ExchangerListenerOnStartWaiting () {
    Debug.Log ("EXCHANGER_UNITY Wrapper called onStartWaiting");
    if (onStartWaiting != null) {
      onStartWaiting ();
    }
  }

  public void ExchangerListenerOnShow () {
    Debug.Log ("EXCHANGER_UNITY Wrapper called onShow");
    if (onShow != null) {
      onShow ();
    }
  }

  /// <summary>
  /// Parse failures are logged and reported as DismissBackButton (0), so a subscriber sees them the
  /// same as a real cause of 0.
  /// </summary>
  public void ExchangerListenerOnShowNotPossible (string cause) {
    Debug.Log ("EXCHANGER_UNITY Wrapper called onShowNotPossible : cause [" + cause + "]");
    if (onShowNotPossible != null) {
      int value;
      try {
        value = Convert.ToInt32 (cause);
      } catch (Exception) {
        Debug.Log ("EXCHANGER_UNITY Wrapper sends an incorrect cause [" + cause + "]");
        value = DismissBackButton;
      }
      onShowNotPossible (value);
    }
  }

  /// <summary>
  /// After raising onShowNotPossible, this quits unless isQuitOnShowNotPossible is set and returns
  /// false for the parsed cause. A parse failure or an exception from the callback leaves quit
  /// true. Example: cause "x" with a callback set still quits.
  /// </summary>
  public void ExchangerListenerOnShowNotPossibleOnFinish (string cause) {
    Debug.Log ("EXCHANGER_UNITY Wrapper called onShowNotPossible in finish context : cause [" + cause + "]");
    if (onShowNotPossible != null) {
      int value;
      try {
        value = Convert.ToInt32 (cause);
      } catch (Exception) {
        Debug.Log ("EXCHANGER_UNITY Wrapper sends an incorrect cause [" + cause + "]");
        value = DismissBackButton;
      }
      onShowNotPossible (value);
    }
    bool quit = true;
    if (isQuitOnShowNotPossible != null) {
      try {
        quit = isQuitOnShowNotPossible (Convert.ToInt32 (cause));
      } catch (Exception) {
        Debug.Log ("EXCHANGER_UNITY Wrapper sends an incorrect cause [" + cause + "]");
      }
    }
    if (quit) {
      Application.Quit ();
    }
  }

  public void ExchangerListenerOnDismiss (string cause) {
    Debug.Log ("EXCHANGER_UNITY Wrapper called onDismiss : cause [" + cause + "]");
    if (onDismiss != null) {
      int value;
      try {
        value = Convert.ToInt32 (cause);
      } catch (Exception) {
        Debug.Log ("EXCHANGER_UNITY Wrapper sends an incorrect cause [" + cause + "]");
        // Dismiss causes that fail to parse fall back to DismissCloseButton (1).
        value = ExchangerPluginAndroid.DismissCloseButton;
      }
      onDismiss (value);
    }
  }

  /** Configuration Class for Methods **/

  public class PreludeConfig {
    private const string JsonKeyOrientation = "'orientation'";
    private const string JsonKeyPosition = "'position'";
    private const string JsonKeyIconSize = "'size'";
    private const string JsonKeyIconNumber = "'number'";

    public const string OrientationHorizontal = "'horizontal'";
    public const string OrientationVertical = "'vertical'";
    public const string PositionTop = "'top'";
    public const string PositionBottom = "'bottom'";
    public const string PositionLeft = "'left'";
    public const string PositionRight = "'right'";
    public const string PositionTopLeft = "'top-left'";
    public const string PositionTopRight = "'top-right'";
    public const string PositionBottomLeft = "'bottom-left'";
    public const string PositionBottomRight = "'bottom-right'";
    /// <summary>
    /// Orientation and Position default to empty strings, not null, so ConvertToJSON always passes
    /// its outer test and returns at least {} for a fresh config.
    /// </summary>
    public string Orientation = string.Empty;
    public string Position = string.Empty;
    public int IconNumber = 0;
    public int IconSize = 0;

    /// <summary>
    /// Builds single-quoted key/value pairs. Values are kept only if they match a constant or are
    /// non-zero. A comma is added once the string holds more than the opening brace. Example:
    /// Position PositionTop and IconSize 40 give {'position':'top', 'size':40}.
    /// </summary>
    public string ConvertToJSON () {
      string json = string.Empty;
      if (Orientation != null
          || Position != null || IconNumber != 0 || IconSize != 0) {
        json += "{";
        if (Orientation != null
            && (Orientation.Equals (OrientationHorizontal) || Orientation.Equals (OrientationVertical))) {
          json += "'orientation':" + Orientation;
        }
        if (Position != null) {
          var positions = new string[] {
            PositionTop, PositionBottom, PositionLeft, PositionRight, PositionTopLeft, PositionTopRight, PositionBottomLeft, PositionBottomRight
          };
          if (positions.Contains (Position)) {
            json += (json.Length > 1 ? ", " : string.Empty) + "'position':" + Position;
          }
        }
        if (IconNumber != 0) {
          json += (json.Length > 1 ? ", " : string.Empty) + "'number':" + IconNumber;
        }
        if (IconSize != 0) {
          json += (json.Length > 1 ? ", " : string.Empty) + "'size':" + IconSize;
        }
        json += "}";
      }
      return json;
    }
  }
}
