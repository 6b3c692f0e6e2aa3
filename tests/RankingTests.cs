/*
 * Saves a score of 900, a total of 4321, a stage of 12 and touches of 345. The test then checks
 * that the ranking screen's two pages draw those digits on their rows. It also checks that a swipe
 * returns to page one and that the back button leads to the menu.
 */
using UnityEngine;
using Xunit;

public class RankingTests
{
    [Fact]
    public void PagesShowTheSavedTablesAndBackReturnsToTheMenu()
    {
        ShopTests.ToMenu(ShopTests.SaveWith(("OG3HiScore0", 900), ("OG3TotalScore", 4321), ("HiStage0", 12), ("OG3HiTouch0", 345)));
        Program.Tap(120, 125);
        Engine.Run(3f);
        var shown = GameHost.Look();
        Assert.Contains("flowRanking.m_TexTitle[0] (0, 490)", shown);
        // On page one, the first two digits of 900 sit on row 320 and two digits of 4321 sit on
        // row -281.
        foreach (string s in new[] { "[9] (108.4, 320)", "[0] (187.6, 320)", "[4] (98, -281)", "[1] (216.8, -281)" })
            Assert.Contains("SkinNumber.m_TexNumber" + s, shown);

        Program.Tap(287.5f, -25);
        shown = GameHost.Look();
        Assert.Contains("flowRanking.m_TexTitle[1] (0, 490)", shown);
        foreach (string s in new[] { "[1] (29.6, 320)", "[2] (69.2, 320)", "[3] (29.6, 245)", "[5] (108.8, 245)" })
            Assert.Contains("SkinNumber.m_TexNumber" + s, shown);
        Program.Swipe(200, 0, -200, 0);
        Assert.Contains("flowRanking.m_TexTitle[0] (0, 490)", GameHost.Look());

        Program.Tap(0, -417.5f);
        Engine.Run(3f);
        Assert.Contains("flowMenu.m_TexTitle[0]", GameHost.Sprites());
    }
}
