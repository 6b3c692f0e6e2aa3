/*
 * Keeps the text and link strings for sharing a game result as public static fields on a component
 * that has no behavior of its own. Callers read them by class name without needing an instance.
 * The fields are neither const nor readonly, so any code may also reassign them at run time.
 */
using UnityEngine;

public class GameString : MonoBehaviour
{
	// cTW
	public static string cTWAddr				= "http://twitter.com/intent/tweet";
	public static string cTWMessage 			= "今回の結果→";
	/// <summary>
	/// The embedded \n breaks this text onto a second line wherever it is shown.
	/// </summary>
	public static string cTWMessage2			= "タプ\nアプリ『パンダのたぷたぷdeタッチ』";
	public static string cTWMessage3			= " #パンダのたぷたぷ";

	// cFB
	public static string cFBAddr				= "https://www.facebook.com/dialog/feed";	// FB動作アドレス
	public static string cFBAppID				= "YOUR_FB_APP_ID";							// FB アプリケーションID
	public static string cFBRedirect			= "http://www.facebook.com";				// redirect先
	public static string cFB_Caption			= "パンダのたぷたぷで遊ぼう";				// アプリの名前
	public static string cFB_Name				= "パンダのたぷたぷ公式サイト";				// 公式サイトの名前
	public static string cFB_Description		= "今回の結果→";							// 説明文
	/// <summary>
	/// Like the matching share text, this one carries a \n followed by a full-width space, so its
	/// second line starts indented.
	/// </summary>
	public static string cFB_Description2		= "タプ\n　アプリ『パンダのタプタプdeタッチ』好評配信中";	// 説明文
	public static string cFB_Picture			= "http://www.publisher.example/tapu/icon/icon.png";					// 写真

	public static string cOG3_URL_Android		= "https://play.google.com/store/apps/details?id=com.example.OG3";
	public static string cOG3_URL_iPhone		= "https://itunes.apple.com/jp/app/ojisannoutage/id735864202";
	public static string cOG3_URL				= "https://play.google.com/store/apps/details?id=com.example.PandaTaputapu&hl=ja";
	public static string cPandaApp				= "http://click.example/click/?id=0";
	public static string cOG3_ICON_URL_Android	= "https://play.google.com/store/apps/details?id=com.example.OG3_Shin";
	public static string cOG3_ICON_URL_iPhone	= "https://itunes.apple.com/jp/app/ojisannoutage-xin-nian-hui/id785966939";
}
