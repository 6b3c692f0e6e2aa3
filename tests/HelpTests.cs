/*
 * Drives the help screen opened from the menu: taps on the side arrows and a swipe turn its four
 * pages and wrap around at both ends, and escape returns to the menu.
 */
using UnityEngine;
using Xunit;

public class HelpTests
{
    [Fact]
    public void FourPagesTurnAndWrapAndEscapeReturnsToTheMenu()
    {
        ShopTests.ToMenu(ShopTests.SaveWith());
        Program.Tap(120, 335);
        Engine.Run(3f);
        var shown = GameHost.Look();
        Assert.Contains("flowHelp.m_TexHelp[0] (0, 0)", shown);
        Assert.Contains("SkinNumber.m_TexNumber[1] (-165, 430)", shown);
        Assert.Contains("SkinNumber.m_TexNumber[4] (-90, 430)", shown);

        // The left arrow on page one wraps to page four, and the page number at (-165, 430)
        // changes from 1 to 4.
        Program.Tap(-287.5f, -25);
        shown = GameHost.Look();
        Assert.Contains("flowHelp.m_TexHelp[3] (0, 0)", shown);
        Assert.Contains("SkinNumber.m_TexNumber[4] (-165, 430)", shown);
        Program.Swipe(40, 0, -200, 0);
        Assert.Contains("flowHelp.m_TexHelp[0] (0, 0)", GameHost.Look());
        Program.Tap(287.5f, -25);
        Assert.Contains("flowHelp.m_TexHelp[1] (0, 0)", GameHost.Look());

        Program.Key("escape");
        Engine.Run(3f);
        Assert.Contains("flowMenu.m_TexTitle[0]", GameHost.Sprites());
    }
}
