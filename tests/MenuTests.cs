/*
 * Drives the game through its menu with taps and keys. Each test checks which screen's sprites are
 * drawn, what the coin digits read and what the status holds. Every test starts through
 * StartAtMenu, which writes a fresh prefs file and walks from the title to the menu. Shows then
 * reads GameHost's sprite names and Digits reads its Look lines.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>Starts from a save holding 3000 coins and goes from the title to the menu.</summary>
    private static void StartAtMenu()
    {
        // A new folder on each call keeps tests from sharing saved prefs.
        string folder = Path.Combine(Path.GetTempPath(), "prefs-menu-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "playerprefs.json"), "{\"OG3Version\":1,\"OG3Coin\":3000}");
        GameHost.Start(folder);
        // The title runs for four seconds before the tap that leads to the menu.
        Engine.Run(4f);
        Program.Tap(0, -140);
        Engine.Run(3f);
    }

    private static bool Shows(string screen) { return GameHost.Sprites().Any(s => s.StartsWith(screen + ".")); }

    /// <summary>The digits drawn on the row at y, left to right.</summary>
    private static string Digits(string y)
    {
        // Keeps each number line on the row ending at y and takes the text from index 23 up to the
        // first ']', which is the digit's index. For "SkinNumber.m_TexNumber[3] (40, 428)" that
        // gives "3", and the digits join in the order Look lists them.
        return string.Concat(GameHost.Look().Where(l => l.StartsWith("SkinNumber.m_TexNumber[") && l.EndsWith(", " + y + ")"))
            .Select(l => l.Substring(23, l.IndexOf(']') - 23)));
    }

    [Fact]
    public void MenuButtonsReachTheirScreensAndComeBackToTheMenu()
    {
        StartAtMenu();
        Assert.True(Shows("flowMenu"));
        Assert.Equal("3000", Digits("428"));

        // Each tuple is a button position and the screen it should open; escape must bring the
        // menu back before the next button is tried.
        foreach (var (x, y, screen) in new[] { (80f, 15f, "flowYakata"), (-65f, -98f, "flowShop"), (120f, 335f, "flowHelp"), (120f, 125f, "flowRanking"), (-40.5f, 232.5f, "flowSelect") })
        {
            Program.Tap(x, y);
            Engine.Run(3f);
            Assert.True(Shows(screen), screen);
            Program.Key("escape");
            Engine.Run(3f);
            Assert.True(Shows("flowMenu"), "back from " + screen);
        }

        // Select is opened once more so its own back button is tested instead of the escape key.
        Program.Tap(-40.5f, 232.5f);
        Engine.Run(3f);
        Program.Tap(-180, -417.5f);
        Engine.Run(3f);
        Assert.True(Shows("flowMenu"), "back button of select");

        // Escape on the menu goes up to the title. Going back in and tapping (160, -235) also ends
        // on the title.
        Program.Key("escape");
        Engine.Run(3f);
        Assert.True(Shows("flowTitle"));
        Program.Tap(0, -140);
        Engine.Run(3f);
        Program.Tap(160, -235);
        Engine.Run(3f);
        Assert.True(Shows("flowTitle"));
    }

    [Fact]
    public void MenuLinkWallAndSoundToggle()
    {
        StartAtMenu();
        // The link, the ad wall and the sound button act on the tap itself, so no frame runs
        // between them.
        Program.Tap(255, 495);
        Assert.Equal(new[] { GameString.cPandaApp }, GameHost.Urls);

        Program.Tap(200, -375);
        Assert.Equal(Status.cSpotID[3], IMobileSdkAdsUnityPlugin.LastFullScreen);

        Program.Tap(-235, -370);
        Assert.False(Status.isSound());
        Assert.Contains("flowMenu.m_TexToggleBgmBtn[1]", GameHost.Sprites());
    }

    [Fact]
    public void SelectRefusesOptionsBeyondTheCoinsAndOkChargesTheChosenOnes()
    {
        StartAtMenu();
        Program.Tap(-40.5f, 232.5f);
        Engine.Run(3f);
        // Before any choice, no option is greyed out.
        Assert.DoesNotContain("flowSelect.m_TexDisable[0]", GameHost.Sprites());

        Program.Tap(-250, 305);     // clock, 1000
        Program.Tap(-250, 177);     // pudding, 1500
        // 3000 less 1000 and 1500 leaves 500, below the shield's 800, so this tap is refused and
        // eTimeSub stays off.
        Program.Tap(-250, 49);      // shield, 800: only 500 left
        Engine.Run(2f);
        Assert.True(Status.isOption(Status.eOption.eTime) && Status.isOption(Status.eOption.eTimeAdd));
        Assert.False(Status.isOption(Status.eOption.eTimeSub));
        var look = GameHost.Look();
        Assert.Contains("flowSelect.m_TexDisable[0] (0, 54)", look);
        Assert.Contains("flowSelect.m_TexDisable[0] (0, -74)", look);
        Assert.Equal(2, look.Count(l => l.StartsWith("flowSelect.m_TexDisable")));
        // The coin row shows what remains after the two chosen options: 500.
        Assert.Equal("500", Digits("420"));

        // The time is read right after the OK tap, before any frame runs.
        Program.Tap(0, -307.5f);
        Assert.Equal(Status.cUtageStartTime + 1f, Status.getTime());
        Engine.Run(8f);
        Assert.True(Shows("flowGame"));
        // Once the game screen shows, the saved coins stay charged at 500.
        Assert.Equal(500, Status.getCoin());
    }
}
