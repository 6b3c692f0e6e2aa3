/*
 * Bridges Unity and a native Android wrapper class through AndroidJavaClass static calls, in both
 * directions. Outgoing: nested builder classes gather options, and their Start, Show, Dismiss and
 * similar methods call private static methods. These pass plain values, or a Config serialized to
 * a JSON-like string, to the native class, which is loaded lazily and cached. Incoming: on a
 * device, Awake registers the GameObject's name as the native handler, and the public listener
 * methods parse cause strings and raise the static events. The finish-context failure callback may
 * also quit the application.
 */
using UnityEngine;
using System;
using System.Linq;

public class DirectTapPluginAndroid : MonoBehaviour {

  // FullScreen
  public const int FullScreenOrientationAuto = 1;
  public const int FullScreenOrientationPortrait = 2;
  public const int FullScreenOrientationLandscape = 3;

  // Icon
  public const string IconOrientationHorizontal = "'horizontal'";
  /// <summary>
  /// Icon and banner option values include their own single quotes because ConvertToJSON appends
  /// them unchanged after the key; for example IconPositionTop produces 'iconPosition':'top'.
  /// </summary>
  public const string IconOrientationVertical = "'vertical'";
  public const string IconPositionTop = "'top'";
  public const string IconPositionBottom = "'bottom'";
  public const string IconPositionLeft = "'left'";
  public const string IconPositionRight = "'right'";
  public const string IconPositionTopLeft = "'top-left'";
  public const string IconPositionTopRight = "'top-right'";
  public const string IconPositionBottomLeft = "'bottom-left'";
  public const string IconPositionBottomRight = "'bottom-right'";

  // Banner
  public const string BannerPositionTop = "'top'";
  public const string BannerPositionBottom = "'bottom'";

  // Show error code
  public const int ShowErrorNoApplication = 0;
  public const int ShowErrorGUI = 1;
  public const int ShowNoticeAppliAllInstalled = 2;
  public const int ShowNoticeNotLoaded = 3;

  // Dissmiss cause
  public const int DismissBackButton = 0;
  /// <summary>
  /// DismissBackButton and DismissCloseButton also serve as fallback codes when a listener method
  /// cannot parse the cause string it receives.
  /// </summary>
  public const int DismissCloseButton = 1;
  public const int DismissFinishButton = 2;
  public const int DismissOutside = 3;
  public const int DismissOpenUrl = 4;
  public const int DismissDownload = 5;
  public const int DismissMethodCall = 6;

  // Banner type
  private const int TypeBanner = 3;
  /// <summary>
  /// Banner type codes stay private; callers pick one through Banner (3), LargeBanner (4) or
  /// LandscapeBanner (5), each of which passes its code to every native banner call.
  /// </summary>
  private const int TypeLargeBanner = 4;
  private const int TypeLandscapeBanner = 5;

  /// <summary>
  /// Cached handle to the native wrapper class, filled on first use of the lazy property below and
  /// then shared by every static call.
  /// </summary>
  private static AndroidJavaClass directTap = null;
  /// <summary>
  /// Consulted only by the finish-context failure callback: it receives the parsed cause and
  /// returns whether to quit; left null, the application quits.
  /// </summary>
  public static Func<int, bool> isQuitOnShowNotPossible = null;

  /// <summary>
  /// These events are raised by the listener methods below, each checked for null first, so an
  /// event with no subscribers is skipped.
  /// </summary>
  public static event Action onStartWaiting = null;
  public static event Action onShow = null;
  public static event Action<int> onShowNotPossible = null;
  public static event Action<int> onDismiss = null;

  /// <summary>
  /// Creates the AndroidJavaClass on first access and logs the load; later accesses return the
  /// cached instance.
  /// </summary>
  private static AndroidJavaClass DirectTap {
    get {
      if (directTap == null) {
        Debug.Log ("DIRECTTAP_UNITY Loading DirectTap Unity wrapper");
        directTap = new AndroidJavaClass ("com.directtap.UnityWrapper");
      }
      return directTap;
    }
  }

  private void Awake () {
    // Only on an Android device, not in the editor: the GameObject is renamed to the type name and
    // that name is registered as the native handler, which the log reports as the message target.
    // DontDestroyOnLoad keeps the object alive across scene loads so the registered name keeps
    // resolving.
    if (Application.platform == RuntimePlatform.Android && !Application.isEditor) {
      gameObject.name = GetType().ToString ();
      SetCallbackHandler (gameObject.name);
      Debug.Log ("DIRECTTAP_UNITY Wrapper sends message to " + gameObject.name);
      DontDestroyOnLoad (this);
    }
  }

  /// <summary>
  /// Passes the handler name to the native setHandlerName method; Awake is its only caller.
  /// </summary>
  private static void SetCallbackHandler (string handlerName) {
    DirectTap.CallStatic ("setHandlerName", handlerName);
  }

  /** BEGIN DIRECTLY USE OF static **/

  private static void Start (string applicationCode, Config config, bool testMode) {
    // A null config is sent as a null JSON argument, while a config with nothing set serializes to
    // an empty string instead.
    string jsonizedConfig = null;
    if (config != null) {
      jsonizedConfig = config.ConvertToJSON ();
    }
    DirectTap.CallStatic ("start", applicationCode, jsonizedConfig, testMode);
  }

  private static void ShowFullScreen (bool useListener, bool noWait) {
    DirectTap.CallStatic ("showFullScreen", useListener, noWait);
  }

  private static void ShowFinishScreen (bool useListener, bool noWait) {
    DirectTap.CallStatic ("showFinishScreen", useListener, noWait);
  }

  /// <summary>
  /// One native dismiss serves both screens: FullScreen.Dismiss passes false and
  /// FinishScreen.Dismiss passes true.
  /// </summary>
  private static void DismissFullScreen (bool onFinish) {
    DirectTap.CallStatic ("dismissFullScreen", onFinish);
  }

  private static void ShowIcon (Config config) {
    string jsonizedConfig = null;
    if (config != null) {
      jsonizedConfig = config.ConvertToJSON ();
    }
    DirectTap.CallStatic ("showIcon", jsonizedConfig);
  }

  private static void DismissIcon () {
    DirectTap.CallStatic ("dismissIcon");
  }

  private static void MakeIconVisible (bool visible) {
    DirectTap.CallStatic ("makeIconVisible", visible);
  }

  private static void ChangeIconPosition (string iconPosition) {
    DirectTap.CallStatic ("changeIconPosition", iconPosition);
  }

  private static void RefreshIcon () {
    DirectTap.CallStatic ("refreshIcon");
  }

  /// <summary>
  /// typeBanner is one of the private type codes 3, 4 or 5 supplied by the banner subclasses; the
  /// config JSON goes alongside it.
  /// </summary>
  private static void ShowBanner (int typeBanner, Config config) {
    string jsonizedConfig = null;
    if (config != null) {
      jsonizedConfig = config.ConvertToJSON ();
    }
    DirectTap.CallStatic ("showBanner", typeBanner, jsonizedConfig);
  }

  private static void DismissBanner (int typeBanner) {
    DirectTap.CallStatic ("dismissBanner", typeBanner);
  }

  private static void MakeBannerVisible (int typeBanner, bool visible) {
    DirectTap.CallStatic ("makeBannerVisible", typeBanner, visible);
  }

  private static void ChangeBannerPosition (int typeBanner, string bannerPosition) {
    DirectTap.CallStatic ("changeBannerPosition", typeBanner, bannerPosition);
  }

  private static void RefreshBanner (int typeBanner) {
    DirectTap.CallStatic ("refreshBanner", typeBanner);
  }

  /** END DIRECTLY USE OF static **/

  /** CALLBACK CALLED BELOW BY NATIVE **/

  public void DirectTapListenerOnStartWaiting () {
    if (onStartWaiting != null) {
      onStartWaiting ();
    }
  }

  public void DirectTapListenerOnShow () {
    if (onShow != null) {
      onShow ();
    }
  }

  /// <summary>
  /// Finish-context failure: raises onShowNotPossible like the plain variant, then decides whether
  /// to quit. quit starts true. The app therefore quits when no decider is set, when the cause does
  /// not parse, or when the decider throws. Only a decider returning false keeps the app running.
  /// Example: cause "3" passes 3 to both the event and the decider.
  /// </summary>
  public void DirectTapListenerOnShowNotPossibleOnFinish (string cause) {
    Debug.Log ("DIRECTTAP_UNITY Wrapper called onShowNotPossible in finish context : cause [" + cause + "]");
    if (onShowNotPossible != null) {
      int value;
      // A cause that is not an integer string is logged and reported as DismissBackButton (0).
      try {
        value = Convert.ToInt32 (cause);
      } catch (Exception) {
        Debug.Log ("DIRECTTAP_UNITY Wrapper sends an incorrect cause [" + cause + "]");
        value = DismissBackButton;
      }
      onShowNotPossible (value);
    }
    bool quit = true;
    if (isQuitOnShowNotPossible != null) {
      try {
        // The cause is parsed again here, separately from the event branch above, so the decider
        // runs even when nothing subscribes to onShowNotPossible.
        quit = isQuitOnShowNotPossible (Convert.ToInt32 (cause));
      } catch (Exception) {
        Debug.Log ("DIRECTTAP_UNITY Wrapper sends an incorrect cause [" + cause + "]");
      }
    }
    if (quit) {
      Application.Quit ();
    }
  }

  /// <summary>
  /// Same parsing and fallback as the finish variant, but it never quits.
  /// </summary>
  public void DirectTapListenerOnShowNotPossible (string cause) {
    if (onShowNotPossible != null) {
      int value;
      try {
        value = Convert.ToInt32 (cause);
      } catch (Exception) {
        Debug.Log ("DIRECTTAP_UNITY Wrapper sends an incorrect cause [" + cause + "]");
        value = DismissBackButton;
      }
      onShowNotPossible (value);
    }
  }

  public void DirectTapListenerOnDismiss (string cause) {
    if (onDismiss != null) {
      int value;
      try {
        value = Convert.ToInt32 (cause);
      } catch (Exception) {
        Debug.Log ("DIRECTTAP_UNITY Wrapper sends an incorrect cause [" + cause + "]");
        // Unparseable dismiss causes fall back to DismissCloseButton (1), unlike the show-failure
        // callbacks, which use 0.
        value = DismissCloseButton;
      }
      onDismiss (value);
    }
  }

  /** START OF CONFIGURATION CLASSES **/

  public class Starter {
    /// <summary>
    /// Starter gathers start options. Its setters write into one Config or the test flag and return
    /// this so calls chain. Start sends the application code, the serialized Config and the test
    /// flag to the native start method. Example: new Starter(code).SetIconSize(50).Start() sends
    /// {'iconSize':50}.
    /// </summary>
    private string applicationCode;
    private bool testMode;
    /// <summary>
    /// All Config fields begin at 0, null or false, which ConvertToJSON treats as unset and omits.
    /// </summary>
    private Config configuration = new Config ();

    public Starter (string applicationCode) {
      this.applicationCode = applicationCode;
    }

    public Starter SetFullScreenOrientation (int fullScreenOrientation) {
      this.configuration.fullScreenOrientation = fullScreenOrientation;
      return this;
    }

    public Starter SetIconOrientation (string iconOrientation) {
      this.configuration.iconOrientation = iconOrientation;
      return this;
    }

    public Starter SetIconPosition (string iconPosition) {
      this.configuration.iconPosition = iconPosition;
      return this;
    }

    public Starter SetIconSize (int iconSize) {
      this.configuration.iconSize = iconSize;
      return this;
    }

    public Starter SetIconNumber (int iconNumber) {
      this.configuration.iconNumber = iconNumber;
      return this;
    }

    public Starter SetTestMode (bool testMode) {
      this.testMode = testMode;
      return this;
    }

    public void Start () {
      DirectTapPluginAndroid.Start (this.applicationCode, this.configuration, this.testMode);
    }
  }

  /// <summary>
  /// FullScreen and FinishScreen hold only the two flags that Show forwards; their Dismiss methods
  /// are static and need no instance.
  /// </summary>
  public class FullScreen {
    private bool useListener;
    private bool noWait;

    public FullScreen () {
    }

    public FullScreen SetUseListener (bool useListener) {
      this.useListener = useListener;
      return this;
    }

    public FullScreen SetNoWait (bool noWait) {
      this.noWait = noWait;
      return this;
    }

    public void Show () {
      DirectTapPluginAndroid.ShowFullScreen (this.useListener, this.noWait);
    }

    public static void Dismiss () {
      DirectTapPluginAndroid.DismissFullScreen (false);
    }
  }

  public class FinishScreen {
    private bool useListener;
    private bool noWait;

    public FinishScreen () {
    }

    public FinishScreen SetUseListener (bool useListener) {
      this.useListener = useListener;
      return this;
    }

    public FinishScreen SetNoWait (bool noWait) {
      this.noWait = noWait;
      return this;
    }

    public void Show () {
      DirectTapPluginAndroid.ShowFinishScreen (this.useListener, this.noWait);
    }

    public static void Dismiss () {
      DirectTapPluginAndroid.DismissFullScreen (true);
    }
  }

  /// <summary>
  /// Icon builds a Config holding icon options and the refresh interval for the native showIcon
  /// call; its static helpers call the native icon methods directly, without an instance.
  /// </summary>
  public class Icon {
    private Config configuration = new Config ();

    public Icon () {
    }

    public Icon SetIconOrientation (string iconOrientation) {
      this.configuration.iconOrientation = iconOrientation;
      return this;
    }

    public Icon SetIconPosition (string iconPosition) {
      this.configuration.iconPosition = iconPosition;
      return this;
    }

    public Icon SetIconSize (int iconSize) {
      this.configuration.iconSize = iconSize;
      return this;
    }

    public Icon SetIconNumber (int iconNumber) {
      this.configuration.iconNumber = iconNumber;
      return this;
    }

    public Icon SetRefreshTimeInterval (long refreshTimeInterval) {
      this.configuration.refreshTimeInterval = refreshTimeInterval;
      return this;
    }

    public void Show () {
      DirectTapPluginAndroid.ShowIcon (this.configuration);
    }

    public static void Dismiss () {
      DirectTapPluginAndroid.DismissIcon ();
    }

    public static void MakeVisible (bool visible) {
      DirectTapPluginAndroid.MakeIconVisible (visible);
    }

    public static void ChangePosition (string iconPosition) {
      DirectTapPluginAndroid.ChangeIconPosition (iconPosition);
    }

    public static void Refresh () {
      DirectTapPluginAndroid.RefreshIcon ();
    }
  }

  /// <summary>
  /// BannerBase keeps the type code and a banner Config; the initializer value TypeBanner is always
  /// replaced by the constructor argument.
  /// </summary>
  public abstract class BannerBase {
    private Config configuration = new Config ();
    private int typeBanner = TypeBanner;

    public BannerBase (int typeBanner) {
      this.typeBanner = typeBanner;
    }

    /// <summary>
    /// Setters return BannerBase, so a chain ends at Show on the base type, which still uses the
    /// subclass's stored type code.
    /// </summary>
    public BannerBase SetBannerFitScreenWidth (bool bannerFitScreenWidth) {
      this.configuration.bannerFitScreenWidth = bannerFitScreenWidth;
      return this;
    }

    public BannerBase SetBannerPosition (string bannerPosition) {
      this.configuration.bannerPosition = bannerPosition;
      return this;
    }

    public BannerBase SetRefreshTimeInterval (long refreshTimeInterval) {
      this.configuration.refreshTimeInterval = refreshTimeInterval;
      return this;
    }

    public void Show () {
      DirectTapPluginAndroid.ShowBanner (this.typeBanner, this.configuration);
    }
  }

  /// <summary>
  /// Each subclass fixes a type code in its constructor and repeats the static Dismiss,
  /// MakeVisible, ChangePosition and Refresh helpers with that code.
  /// </summary>
  public class Banner : BannerBase {

    public Banner () : base (TypeBanner) {
    }

    public static void Dismiss () {
      DirectTapPluginAndroid.DismissBanner (TypeBanner);
    }

    public static void MakeVisible (bool visible) {
      DirectTapPluginAndroid.MakeBannerVisible (TypeBanner, visible);
    }

    public static void ChangePosition (string bannerPosition) {
      DirectTapPluginAndroid.ChangeBannerPosition (TypeBanner, bannerPosition);
    }

    public static void Refresh () {
      DirectTapPluginAndroid.RefreshBanner (TypeBanner);
    }
  }

  public class LargeBanner : BannerBase {

    public LargeBanner () : base (TypeLargeBanner) {
    }

    public static void Dismiss () {
      DirectTapPluginAndroid.DismissBanner (TypeLargeBanner);
    }

    public static void MakeVisible (bool visible) {
      DirectTapPluginAndroid.MakeBannerVisible (TypeLargeBanner, visible);
    }

    public static void ChangePosition (string bannerPosition) {
      DirectTapPluginAndroid.ChangeBannerPosition (TypeLargeBanner, bannerPosition);
    }

    public static void Refresh () {
      DirectTapPluginAndroid.RefreshBanner (TypeLargeBanner);
    }
  }

  public class LandscapeBanner : BannerBase {

    public LandscapeBanner () : base (TypeLandscapeBanner) {
    }

    public static void Dismiss () {
      DirectTapPluginAndroid.DismissBanner (TypeLandscapeBanner);
    }

    public static void MakeVisible (bool visible) {
      DirectTapPluginAndroid.MakeBannerVisible (TypeLandscapeBanner, visible);
    }

    public static void ChangePosition (string bannerPosition) {
      DirectTapPluginAndroid.ChangeBannerPosition (TypeLandscapeBanner, bannerPosition);
    }

    public static void Refresh () {
      DirectTapPluginAndroid.RefreshBanner (TypeLandscapeBanner);
    }
  }

  /** Configration for the plugin **/
  protected class Config {
    protected const string JsonKeyFullScreenOrientation = "'fullscreenOrientation'";
    protected const string JsonKeyIconOrientation = "'iconOrientation'";
    protected const string JsonKeyIconPosition = "'iconPosition'";
    protected const string JsonKeyIconSize = "'iconSize'";
    protected const string JsonKeyIconNumber = "'iconNumber'";
    protected const string JsonKeyBannerPosition = "'bannerPosition'";
    protected const string JsonKeyBannerFitScreenWidth = "'bannerFitScreenWidth'";
    protected const string JsonKeyRefreshTimeInterval = "'refreshTimeInterval'";

    /// <summary>
    /// Config holds the options of every builder; each builder sets only its own fields and leaves
    /// the rest unset.
    /// </summary>
    public int fullScreenOrientation;
    public string iconOrientation;
    public string iconPosition;
    public int iconNumber;
    public int iconSize;
    public string bannerPosition;
    public bool bannerFitScreenWidth;
    public long refreshTimeInterval;

    public Config () {
    }

    /// <summary>
    /// Builds a JSON-like string with single-quoted keys by concatenation. Returns an empty string
    /// when every field is unset; otherwise wraps the accepted entries in braces.
    /// </summary>
    public string ConvertToJSON () {
      string json = string.Empty;
      if (fullScreenOrientation != 0
          || iconOrientation != null || iconPosition != null || iconNumber != 0 || iconSize != 0
          || bannerPosition != null || bannerFitScreenWidth || refreshTimeInterval != 0) {
        json += "{";
        // Orientation is written only for codes 1 to 3; any other non-zero value passes the outer
        // test yet adds nothing, giving {} when it is the only field set.
        if (fullScreenOrientation == FullScreenOrientationAuto
            || fullScreenOrientation == FullScreenOrientationPortrait
            || fullScreenOrientation == FullScreenOrientationLandscape) {
          json += "'fullscreenOrientation':" + fullScreenOrientation;
        }
        if (iconOrientation != null
            && (iconOrientation.Equals (IconOrientationHorizontal) || iconOrientation.Equals (IconOrientationVertical))) {
          // json.Length > 1 holds once anything follows the opening brace, so only the first entry
          // lacks a leading comma; orientation 2 with iconSize 50 yields
          // {'fullscreenOrientation':2, 'iconSize':50}.
          json += (json.Length > 1 ? ", " : string.Empty) + "'iconOrientation':" + iconOrientation;
        }
        if (iconPosition != null) {
          var iconPositions = new string[] {
            IconPositionTop, IconPositionBottom, IconPositionLeft, IconPositionRight,
            IconPositionTopLeft, IconPositionTopRight, IconPositionBottomLeft, IconPositionBottomRight
          };
          // Positions outside the eight constants are dropped; Linq Contains compares them with
          // ordinal string equality.
          if (iconPositions.Contains (iconPosition)) {
            json += (json.Length > 1 ? ", " : string.Empty) + "'iconPosition':" + iconPosition;
          }
        }
        if (iconNumber != 0) {
          json += (json.Length > 1 ? ", " : string.Empty) + "'iconNumber':" + iconNumber;
        }
        if (iconSize != 0) {
          json += (json.Length > 1 ? ", " : string.Empty) + "'iconSize':" + iconSize;
        }
        if (bannerPosition != null) {
          // bannerPosition is appended as given, with no list check, so it must already carry its
          // quotes.
          json += (json.Length > 1 ? ", " : string.Empty) + "'bannerPosition':" + bannerPosition;
        }
        if (bannerFitScreenWidth) {
          // The flag is written as the quoted string 'true', and false is omitted rather than
          // written.
          json += (json.Length > 1 ? ", " : string.Empty) + "'bannerFitScreenWidth':'true'";
        }
        if (refreshTimeInterval != 0) {
          json += (json.Length > 1 ? ", " : string.Empty) + "'refreshTimeInterval':" + refreshTimeInterval;
        }
        json += "}";
      }
      return json;
    }
  }
}
