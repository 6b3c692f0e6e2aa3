/*
 * Static bridge to a native Android game selection interface. Init, on Android only, creates the
 * interface class and passes it Unity's current activity; ShowWall then calls its show method.
 * Init must run first, because ShowWall on Android uses the static handle that Init sets.
 */
using UnityEngine;				// Unity用 UnityEngineを参照する

// Androidのゲームセレクションネイティブ連携
public class GameSelectionNordelia {
    // ゲームセレクションAndroidのjar
    protected static AndroidJavaClass gameSelection;

    // GameSelectionコンストラクタ
    public GameSelectionNordelia() {
    }

    /**
     * ゲームセレクション初期化
     */
    public static void Init() {
        // Off Android, Init returns before touching the native classes, leaving the handle null.
        if (Application.platform != RuntimePlatform.Android) {
            return;
        }
        // クラスネームをもとに変数を作る
        gameSelection = new AndroidJavaClass("jp.co.cabeat.gameselection.unity.GameSelectionUnityInterface");

        // Activityを取ってくるメソッドを呼ぶ
        AndroidJavaClass unity_Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity_Player.GetStatic<AndroidJavaObject>("currentActivity");

        // ゲームセレクションの初期化サービス呼び出し
        gameSelection.CallStatic("gameSelectionInitialize", currentActivity);
    }

    /**
     * ゲームセレクション表示
     */
    public static void ShowWall() {
        // Androidであれば
        if (Application.platform == RuntimePlatform.Android) {
            gameSelection.CallStatic("showGameSelectionWall");
        // iOSであれば
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
        }
    }
}
