/*
 * Drives the game through the host and checks which ad spots it lists and which calls reach the
 * Android bridge. Ads keeps the host's listing lines that begin "ad ", and ToMenu starts a fresh
 * game and settles it past one tap. The tests advance time with Engine.Run or Engine.Step and feed
 * input through Program or GUILayout. They read shared static state (Engine.QuitRequested,
 * AndroidJavaObject.Calls, the plugin events), so a test that changes that state puts it back in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AdTests
{
    /// <summary>
    /// Lines keep the listing's order, so an assertion compares both which spots show and the order
    /// they come in.
    /// </summary>
    private static List<string> Ads() { return GameHost.Look().Where(l => l.StartsWith("ad ")).ToList(); }

    /// <summary>
    /// Three seconds pass before the tap at (0, -140) and three after it, so the screen it leads to
    /// has settled before a test looks.
    /// </summary>
    private static void ToMenu()
    {
        GameHost.Start();
        Engine.Run(3f);
        Program.Tap(0, -140);
        Engine.Run(3f);
    }

    [Fact]
    public void StartSetsUpTheSpotsAndShowsTheStartMovieOnTheWayToTheTitle()
    {
        // The spots are checked right after Start, before any frame runs: two are only registered
        // and four are started.
        GameHost.Start();
        foreach (string spot in new[] { "SPOT_ID_BANNER", "SPOT_ID_ICON" })
            Assert.True(IMobileSdkAdsUnityPlugin.IsRegistered(spot), spot);
        foreach (string spot in new[] { "SPOT_ID_INTERSTITIAL", "SPOT_ID_POPUP", "SPOT_ID_ADD_POPUP", "SPOT_ID_ADD_INTERSTITIAL" })
            Assert.True(IMobileSdkAdsUnityPlugin.IsStarted(spot), spot);
        // At 0.2 seconds nothing is listed yet; three seconds later exactly the banner and the
        // last full-screen spot ADD_POPUP are listed, in that order.
        Engine.Run(0.2f);
        Assert.Empty(Ads());

        Engine.Run(3f);
        Assert.Equal(new[] { "ad SPOT_ID_BANNER", "ad last full screen SPOT_ID_ADD_POPUP" }, Ads());
    }

    [Fact]
    public void TheBannerShowsOnSettledScreensAndTheIconOnlyOnTheMenu()
    {
        ToMenu();
        // Take(2) compares only the first two lines, so whatever the menu lists after them does
        // not matter.
        Assert.Equal(new[] { "ad SPOT_ID_BANNER", "ad SPOT_ID_ICON" }, Ads().Take(2));

        Program.Tap(120, 335);    // help
        // No time runs after the tap, so any "ad" line other than an "ad last" line would mean the
        // banner or icon was still up mid-change.
        Assert.DoesNotContain(Ads(), l => !l.StartsWith("ad last"));
        Engine.Run(3f);
        Assert.Equal("ad SPOT_ID_BANNER", Ads()[0]);
        Assert.DoesNotContain("ad SPOT_ID_ICON", Ads());
    }

    [Fact]
    public void LeavingTheMenuShowsTheInterstitialOrThePopupAndTheResultsTheEndOfRunSpot()
    {
        ToMenu();
        // Help, then the ranking often enough that a trip leaving the wall as the last spot would show.
        foreach (var (x, y) in new[] { (120f, 335f) }.Concat(Enumerable.Repeat((120f, 125f), 16)))
        {
            // Cleared before each tap so the assertion sees only the spot shown on this trip and
            // not one left from an earlier trip; there are 17 trips, one to help and sixteen to
            // the ranking.
            IMobileSdkAdsUnityPlugin.LastFullScreen = null;
            Program.Tap(x, y);
            Engine.Run(3f);
            Assert.Contains(IMobileSdkAdsUnityPlugin.LastFullScreen, new[] { "SPOT_ID_INTERSTITIAL", "SPOT_ID_POPUP" });
            Program.Key("escape");
            Engine.Run(3f);
        }
        Program.Tap(-40.5f, 232.5f);    // select
        Engine.Run(3f);
        Program.Tap(0, -307.5f);    // OK: a round, lost when the time runs out
        // Seventy seconds lets the round run out and the results settle before the final listing
        // is compared.
        Engine.Run(70f);
        Assert.Equal(new[] { "ad SPOT_ID_BANNER", "ad last full screen SPOT_ID_ADD_INTERSTITIAL" }, Ads());
    }

    [Fact]
    public void TheBridgesReachTheAndroidBridgeOnAndroidOnly()
    {
        GameHost.Start();
        // Cleared after Start, so only the calls made by the bridges below are counted.
        AndroidJavaObject.Calls.Clear();
        GameObject tap = new GameObject("ads");
        tap.AddComponent<DirectTapPluginAndroid>();
        new DirectTapPluginAndroid.Starter("APP").SetIconNumber(2).Start();
        GameObject exchanger = new GameObject("ads");
        exchanger.AddComponent<ExchangerPluginAndroid>();
        ExchangerPluginAndroid.ShowPrelude(true, new ExchangerPluginAndroid.PreludeConfig());
        GameSelectionNordelia.Init();
        GameSelectionNordelia.ShowWall();
        // On Android each component renames its object from "ads" to its own class name.
        Assert.Equal(new[] { "DirectTapPluginAndroid", "ExchangerPluginAndroid" }, new[] { tap.name, exchanger.name });
        Assert.Equal(new[] { "com.directtap.UnityWrapper.setHandlerName", "com.directtap.UnityWrapper.start",
            "com.metaps.UnityWrapper.setHandlerName", "com.metaps.UnityWrapper.showPrelude",
            "jp.co.cabeat.gameselection.unity.GameSelectionUnityInterface.gameSelectionInitialize",
            "jp.co.cabeat.gameselection.unity.GameSelectionUnityInterface.showGameSelectionWall" }, AndroidJavaObject.Calls);

        AndroidJavaObject.Calls.Clear();
        // With the platform switched, neither component renames its object and no call reaches
        // AndroidJavaObject.
        Application.platform = RuntimePlatform.IPhonePlayer;
        GameObject off = new GameObject("ads");
        off.AddComponent<DirectTapPluginAndroid>();
        off.AddComponent<ExchangerPluginAndroid>();
        GameSelectionNordelia.ShowWall();
        Assert.Equal("ads", off.name);
        Assert.Empty(AndroidJavaObject.Calls);
    }

    [Fact]
    public void TheSdkCallbacksReachTheListenersAndAFinishFailureQuitsUnlessTold()
    {
        GameHost.Start();
        new GameObject("a").AddComponent<DirectTapPluginAndroid>();
        new GameObject("b").AddComponent<ExchangerPluginAndroid>();
        var got = new List<string>();
        Action tapShow = () => got.Add("tap show"), exShow = () => got.Add("ex show");
        Action<int> tapDismiss = c => got.Add("tap dismiss " + c), exNotPossible = c => got.Add("ex not possible " + c);
        DirectTapPluginAndroid.onShow += tapShow;
        DirectTapPluginAndroid.onDismiss += tapDismiss;
        ExchangerPluginAndroid.onShow += exShow;
        ExchangerPluginAndroid.onShowNotPossible += exNotPossible;
        // Quits for any code but 3, so the exchanger's "3" below does not quit, while the same "3"
        // sent to DirectTap does, since this delegate is not consulted there.
        ExchangerPluginAndroid.isQuitOnShowNotPossible = c => c != 3;
        try
        {
            GameObject.Find("DirectTapPluginAndroid").SendMessage("DirectTapListenerOnShow");
            GameObject.Find("DirectTapPluginAndroid").SendMessage("DirectTapListenerOnDismiss", "4");
            GameObject.Find("DirectTapPluginAndroid").SendMessage("DirectTapListenerOnDismiss", "?");
            GameObject.Find("ExchangerPluginAndroid").SendMessage("ExchangerListenerOnShow");
            GameObject.Find("ExchangerPluginAndroid").SendMessage("ExchangerListenerOnShowNotPossibleOnFinish", "3");
            // The dismiss sent with "?" reaches the listener as 1.
            Assert.Equal(new[] { "tap show", "tap dismiss 4", "tap dismiss 1", "ex show", "ex not possible 3" }, got);
            Assert.False(Engine.QuitRequested);

            GameObject.Find("DirectTapPluginAndroid").SendMessage("DirectTapListenerOnShowNotPossibleOnFinish", "3");
            Assert.True(Engine.QuitRequested);
        }
        finally
        {
            // The events are static, so the handlers are removed here even when an assertion
            // fails; otherwise they would fire in later tests.
            DirectTapPluginAndroid.onShow -= tapShow;
            DirectTapPluginAndroid.onDismiss -= tapDismiss;
            ExchangerPluginAndroid.onShow -= exShow;
            ExchangerPluginAndroid.onShowNotPossible -= exNotPossible;
            ExchangerPluginAndroid.isQuitOnShowNotPossible = null;
        }
    }

    [Fact]
    public void TheDemoButtonShowsTheGameSelectionWall()
    {
        GameHost.Start();
        new GameObject("demo").AddComponent<GameSelectionDemo>();
        // One frame runs before the calls are cleared, so what the demo sends on its first frame
        // is not counted; the fed press is then seen on the next Step.
        Engine.Step();
        AndroidJavaObject.Calls.Clear();
        GUILayout.FeedPress("Show Game Selection Wall");
        Engine.Step();
        Assert.Equal(new[] { "jp.co.cabeat.gameselection.unity.GameSelectionUnityInterface.showGameSelectionWall" }, AndroidJavaObject.Calls);
    }
}
