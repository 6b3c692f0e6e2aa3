/*
 * These tests cover the title screen: the logo before it, the start, quit, sound and ads buttons,
 * the escape key's order of windows, and moving progress from one save to another by its code. A
 * test with no save of its own starts on a new temporary folder, then waits 3 s for the title. It
 * drives the screen by tapping fixed points and checks the sprite names it sees, while text fields
 * are read back from the "input" lines of GameHost.Look. Restart writes PlayerPrefs out before
 * starting again on the same folder, which lets values be checked across runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void StartShowsTheTitleScreenAfterTheLogo()
    {
        GameHost.Start();
        // The logo is up at 0.2 s. After a further 3 s it is gone and the title's parts are shown.
        Engine.Run(0.2f);
        Assert.Contains("Flow.m_TexLogo[0]", GameHost.Sprites());

        Engine.Run(3f);
        var shown = GameHost.Sprites();
        Assert.DoesNotContain("Flow.m_TexLogo[0]", shown);
        foreach (string s in new[] { "flowTitle.m_TexTitle[0]", "flowTitle.m_TexBtn[0]", "flowTitle.m_TexBtn[1]", "flowTitle.m_TexBtn[2]",
                     "flowTitle.m_TexBtn[3]", "flowTitle.m_TexToggleBgmBtn[0]", "flowTitle.m_TexCopyright[0]" })
            Assert.Contains(s, shown);
    }

    /// <summary>
    /// This only builds a unique folder path; nothing is written there until the game saves.
    /// </summary>
    private static string NewSave() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N")); }

    /// <summary>Starts the game from the given save and waits for the title.</summary>
    private static void Title(string save = null)
    {
        // With no save given, a new folder is used, so the game starts as for a first-time player.
        GameHost.Start(save ?? NewSave());
        Engine.Run(3f);
    }

    /// <summary>Ends the program as start does at the end of its input (the save written out) and starts it again.</summary>
    private static void Restart(string save)
    {
        // Saving first lets the next start on this folder read the values set in this run.
        PlayerPrefs.Save();
        Title(save);
    }

    /// <summary>
    /// Takes a line such as `input ID: "xyz"` and returns xyz. It returns null when no field of
    /// that name is shown.
    /// </summary>
    private static string Field(string name)
    {
        string line = GameHost.Look().FirstOrDefault(l => l.StartsWith("input " + name + ": "));
        return line == null ? null : line.Substring(line.IndexOf('"')).Trim('"');
    }

    [Fact]
    public void StartButtonClosesTheCurtainAndOpensTheMenu()
    {
        Title();
        Program.Tap(0, -140);
        Engine.Run(3f);
        Assert.Contains("flowMenu.m_TexTitle[0]", GameHost.Sprites());
        Assert.DoesNotContain("flowTitle.m_TexTitle[0]", GameHost.Sprites());
    }

    [Fact]
    public void QuitNoClosesTheWindowAndYesSavesAndEnds()
    {
        string save = NewSave();
        Title(save);
        // (0,-255) opens the quit window. In that window, (100,-35) is No and (-100,-35) is Yes.
        Program.Tap(0, -255);
        Assert.Contains("flowTitle.m_TexQuit[0]", GameHost.Sprites());
        Program.Tap(100, -35);
        Assert.DoesNotContain("flowTitle.m_TexQuit[0]", GameHost.Sprites());
        Assert.False(Engine.QuitRequested);

        // The level is raised after the No. The later start, with no PlayerPrefs.Save here, then
        // finds it only if Yes wrote the save itself.
        Status.addItemLevel(Status.eItem.eBook);
        Program.Tap(0, -255);
        Program.Tap(-100, -35);
        Assert.True(Engine.QuitRequested);
        GameHost.Start(save);
        Assert.Equal(1, Status.getItemLevel(Status.eItem.eBook));
    }

    [Fact]
    public void EscapeClosesTheTopmostWindowElseOpensTheQuitWindow()
    {
        Title();
        // (195,-380) opens the ID window with its input field. Confirming typed text opens a check
        // window on top of it, so escape closes the check window first, then the ID window. With
        // nothing open, escape opens the quit window, and a further escape closes it without
        // quitting.
        Program.Tap(195, -380);
        Program.Type("InputField", "abc");
        Program.Tap(-100, -310);
        Assert.Contains("flowTitle.m_TexCheck[0]", GameHost.Sprites());
        Program.Key("escape");
        Assert.DoesNotContain("flowTitle.m_TexCheck[0]", GameHost.Sprites());
        Assert.Contains("flowTitle.m_TexId[0]", GameHost.Sprites());
        Program.Key("escape");
        Assert.DoesNotContain("flowTitle.m_TexId[0]", GameHost.Sprites());
        Program.Key("escape");
        Assert.Contains("flowTitle.m_TexQuit[0]", GameHost.Sprites());
        Program.Key("escape");
        Assert.DoesNotContain("flowTitle.m_TexQuit[0]", GameHost.Sprites());
        Assert.False(Engine.QuitRequested);
    }

    [Fact]
    public void SoundToggleMutesEverySourceAndIsKeptAfterARestart()
    {
        string save = NewSave();
        Title(save);
        // The sources are read from the SoundManager object. After the restart they are looked up
        // again on the new game's SoundManager.
        AudioSource[] sources = GameObject.Find("SoundManager").GetComponent<Sound>().m_AudioSrc;
        Program.Tap(-240, -15);
        Assert.Contains("flowTitle.m_TexToggleBgmBtn[1]", GameHost.Sprites());
        Assert.All(sources, s => Assert.True(s.mute));

        Restart(save);
        Assert.Contains("flowTitle.m_TexToggleBgmBtn[1]", GameHost.Sprites());
        Program.Tap(-240, -15);
        Assert.Contains("flowTitle.m_TexToggleBgmBtn[0]", GameHost.Sprites());
        Assert.All(GameObject.Find("SoundManager").GetComponent<Sound>().m_AudioSrc, s => Assert.False(s.mute));
    }

    [Fact]
    public void RecommendedAppsButtonShowsTheAdsWall()
    {
        Title();
        Program.Tap(210, -15);
        Assert.Equal(Status.cSpotID[3], IMobileSdkAdsUnityPlugin.LastFullScreen);
    }

    [Fact]
    public void TransferRejectsAShortForeignOrTamperedCodeAndCancelClearsTheField()
    {
        Title();
        Program.Tap(195, -380);
        string own = Field("ID");
        Assert.Equal(Status.GetID(), own);
        char last = own[own.Length - 1];
        // The three codes are a short string, the own ID with its first character replaced by '#',
        // and the own ID with its last character changed to 'd', or to '0' if it already was 'd'.
        // Each one gets the reject window, and closing it leaves the typed text in the field.
        foreach (string code in new[] { "abc", "#" + own.Substring(1), own.Substring(0, own.Length - 1) + (last == 'd' ? '0' : 'd') })
        {
            Program.Type("InputField", code);
            Program.Tap(-100, -310);
            Assert.Contains("flowTitle.m_TexCheck[0]", GameHost.Sprites());
            Program.Tap(0, -50);
            Assert.DoesNotContain("flowTitle.m_TexCheck[0]", GameHost.Sprites());
            Assert.Equal(code, Field("InputField"));
        }
        // Cancel closes the window, so no input field is listed. Opening the window again shows
        // the field empty.
        Program.Tap(100, -310);
        Assert.Null(Field("InputField"));
        Program.Tap(195, -380);
        Assert.Equal("", Field("InputField"));
    }

    [Fact]
    public void TransferCodeOfAnotherSaveBringsItsProgressAndReturnsToTheTitle()
    {
        string other = NewSave();
        Title(other);
        // Changing several kinds of progress and then restarting writes them into the other save.
        // The ID read after the restart is that save's code.
        Status.addItemLevel(Status.eItem.ePudding);
        Status.setHiScore(9000, 321, 7);
        Status.addCoin(1234);
        Status.addOG3Level(50);
        Status.openOG3(50);
        Restart(other);
        string code = Status.GetID();

        string save = NewSave();
        Title(save);
        Program.Tap(195, -380);
        Program.Type("InputField", code);
        Program.Tap(-100, -310);
        // Check[1] asks whether to take the code. (100,-50) declines back to the ID window; the
        // second try accepts, and after Check[2] the game starts over from the logo to the title.
        Assert.Contains("flowTitle.m_TexCheck[1]", GameHost.Sprites());
        Program.Tap(100, -50);
        Assert.Contains("flowTitle.m_TexId[0]", GameHost.Sprites());
        Program.Tap(-100, -310);
        Program.Tap(-100, -50);
        Assert.Contains("flowTitle.m_TexCheck[2]", GameHost.Sprites());
        Program.Tap(0, -50);
        Engine.Run(0.2f);
        Assert.Contains("Flow.m_TexLogo[0]", GameHost.Sprites());
        Engine.Run(4f);
        Assert.Contains("flowTitle.m_TexTitle[0]", GameHost.Sprites());

        // After the restart, the new folder holds the other save's ID and each of the values set
        // on it.
        Restart(save);
        Assert.Equal(code, Status.GetID());
        Assert.Equal(1, Status.getItemLevel(Status.eItem.ePudding));
        Assert.Equal(321, Status.getHiTouch(0));
        Assert.Equal(1234, Status.getCoin());
        Assert.True(Status.isOpenOG3(50));
        Assert.Equal(1, Status.getOG3Level(50));
    }
}
