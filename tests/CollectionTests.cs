/*
 * Checks the collection screen from a save written by ShopTests.SaveWith: ToCollection reaches the
 * menu with that save, taps (80, 15) and waits three seconds. WindowOpen looks for any
 * character-name sprite. Positions are matched against the host's listing as "name[index] (x, y)".
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CollectionTests
{
    private static void ToCollection(string folder)
    {
        ShopTests.ToMenu(folder);
        Program.Tap(80, 15);
        Engine.Run(3f);
    }

    private static bool WindowOpen() { return GameHost.Sprites().Any(s => s.StartsWith("flowYakata.m_TexOG3Name[")); }

    [Fact]
    public void PagesTurnAndAnOpenCharactersWindowLevelsItUp()
    {
        // Starting at 50000 coins with character 1 at level 3, levelling it to 4 leaves 44000, so
        // that step costs 6000.
        ToCollection(ShopTests.SaveWith(("OG3Coin", 50000), ("OG3Open1", 1), ("OG3Open13", 1), ("OG3Level1", 3)));
        var shown = GameHost.Look();
        Assert.Contains("flowYakata.m_TexOG3[1] (-68.3, 247)", shown);
        Assert.Contains("flowYakata.m_TexOG3[52] (-195, 247)", shown);

        // The tap at (287.5, -25) turns forward a page, putting character 13 where 1 was; a swipe
        // 300 to the right turns back.
        Program.Tap(287.5f, -25);
        Assert.Contains("flowYakata.m_TexOG3[13] (-68.3, 247)", GameHost.Look());
        Program.Swipe(0, 30, 300, 30);
        Assert.Contains("flowYakata.m_TexOG3[1] (-68.3, 247)", GameHost.Look());

        Program.Tap(-68.3f, 247);
        shown = GameHost.Look();
        Assert.Contains("flowYakata.m_TexOG3Name[1] (50, 140)", shown);
        Assert.Contains("flowYakata.m_TexOG3[1] (-180, -20)", shown);
        Assert.Contains("SkinNumber.m_TexNumber[4] (249, 70)", shown);
        Program.Tap(100, -100);
        Engine.Run(3f);
        Assert.Equal(44000, Status.getCoin());
        Assert.Equal(4, Status.getOG3Level(1));
        Assert.Contains("SkinNumber.m_TexNumber[5] (249, 70)", GameHost.Look());

        Program.Key("escape");
        Assert.False(WindowOpen());
        Program.Key("escape");
        Engine.Run(3f);
        Assert.Contains("flowMenu.m_TexTitle[0]", GameHost.Sprites());
    }

    [Fact]
    public void ALockedCharacterDoesNotOpenOnAFullPageNorOnTheLastPage()
    {
        ToCollection(ShopTests.SaveWith(("OG3Coin", 50000), ("OG3Open49", 1)));
        Program.Tap(185, 247);
        Assert.False(WindowOpen());

        // From the first page the tap at (-287.5, -25) lands on the last page, where only 52 and
        // the unlocked 49 are checked.
        Program.Tap(-287.5f, -25);
        Assert.Contains("flowYakata.m_TexOG3[52] (-195, 27)", GameHost.Look());
        Program.Tap(-195, 27);
        Assert.False(WindowOpen());
        Program.Tap(-68.3f, 27);
        Assert.Contains("flowYakata.m_TexOG3Name[49]", GameHost.Sprites());
    }
}
