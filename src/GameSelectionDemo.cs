/*
 * Test screen that calls the game selection bridge's Init in Start and draws one button, a tenth
 * of the screen high, whose click calls ShowWall.
 */
using UnityEngine;				// KIT用 UnityEngineを参照する

// テスト用のゲームゲームセレクション表示画面
public class GameSelectionDemo : MonoBehaviour {
    // ボタンの高さ
    protected float m_buttonHeight;

    public void Start() {
        // ボタンの高さを画面の1/10に合わせる
        m_buttonHeight = Screen.height / 10f;
        // ゲームセレクション初期化
        GameSelectionNordelia.Init();
    }

    void Update() {

    }

    // 画面に描画
    public void OnGUI() {
        GUI.skin.button.fontSize = 20;

        // showGameSelectionWallボタン :  ゲームセレクションを表示するボタン
        if (GUILayout.Button("Show Game Selection Wall", GUILayout.Height(m_buttonHeight))) {
            GameSelectionNordelia.ShowWall();
        }
    }
}
