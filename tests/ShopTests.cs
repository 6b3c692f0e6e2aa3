/*
 * Each shop test builds a save by starting the game once on a new folder and writing chosen values
 * over what it stored. It then starts again on that save and walks from the title to the menu to
 * the shop by tapping fixed screen points. Coins and item levels are checked through Status, and
 * the drawn sprites through the lines of GameHost.Look. SaveWith has to run before ToMenu, since
 * ToMenu starts the game again on the folder SaveWith returns. The last test sets up the shop's
 * number prefabs on their own to see how they redraw.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>A save folder as the game leaves it, with the given values written over it.</summary>
    internal static string SaveWith(params (string key, int value)[] values)
    {
        string folder = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
        GameHost.Start(folder);
        // The short run lets the game write its own first-run values into the folder; the given
        // values then overwrite them.
        Engine.Run(0.1f);
        foreach (var (key, value) in values) PlayerPrefs.SetInt(key, value);
        // The values are written out here, so the next GameHost.Start on this folder reads them.
        PlayerPrefs.Save();
        return folder;
    }

    /// <summary>Starts the game on the save and goes from the title to the menu.</summary>
    internal static void ToMenu(string folder)
    {
        GameHost.Start(folder);
        Engine.Run(3f);
        Program.Tap(0, -140);
        Engine.Run(3f);
        Assert.Contains("flowMenu.m_TexTitle[0]", GameHost.Sprites());
    }

    private static void ToShop(string folder)
    {
        ToMenu(folder);
        // This tap on the menu leads to the shop, and the 3 s run covers the change of screen.
        Program.Tap(-65, -98);
        Engine.Run(3f);
    }

    [Fact]
    public void BuyingALevelSpendsTheCoinsAndTheLevelStaysAfterARestart()
    {
        // 6000 coins buy the clock's first level, leaving the 1000 checked below, but not its next
        // price of 15000. ItemLevel1 is the pudding's level, as the next test's check on ePudding
        // shows.
        string folder = SaveWith(("OG3Coin", 6000), ("ItemLevel1", 2));
        ToShop(folder);
        // the pudding's last level costs six digits, the last one in line with the other prices'
        Assert.Equal("150000", Round.Number(57.5f));
        Assert.Contains("SkinNumber.m_TexNumber[0] (237, 57.5)", GameHost.Look());
        Program.Tap(65, 242.5f);
        Engine.Run(2f);
        Assert.Equal(1000, Status.getCoin());
        Assert.Equal(1, Status.getItemLevel(Status.eItem.eClock));
        // the clock's next price (15000) on its row, the level shown as 2
        Assert.Contains("SkinNumber.m_TexNumber[1] (105, 242.5)", GameHost.Look());
        Assert.Contains("SkinNumber.m_TexNumber[2] (248.1, 347.5)", GameHost.Look());

        // Going back to the menu, saving and starting again shows that the coins and level come
        // from the save folder and not only from memory.
        Program.Key("escape");
        Engine.Run(3f);
        Assert.Contains("flowMenu.m_TexTitle[0]", GameHost.Sprites());
        PlayerPrefs.Save();
        GameHost.Start(folder);
        Engine.Run(0.1f);
        Assert.Equal(1000, Status.getCoin());
        Assert.Equal(1, Status.getItemLevel(Status.eItem.eClock));
    }

    [Fact]
    public void ATooDearItemIsCoveredAndAMaxedItemShowsItsMaxedButtonAndBothRefuse()
    {
        ToShop(SaveWith(("OG3Coin", 6000), ("ItemLevel1", 3)));
        var shown = GameHost.Look();
        // At level 3 the pudding row shows LevelBtn[1] in place of the usual button. The clock row
        // is not covered while 6000 coins cover its price.
        Assert.Contains("flowShop.m_TexLevelBtn[1] (65, 57.5)", shown);
        Assert.DoesNotContain("flowShop.m_TexBtnFade[0] (65, 242.5)", shown);
        // Buying the clock drops the coins to 1000, and the shield row at -127.5 gets its cover.
        Program.Tap(65, 242.5f);
        Assert.Contains("flowShop.m_TexBtnFade[0] (65, -127.5)", GameHost.Look());

        Program.Tap(65, -127.5f);
        Program.Tap(65, 57.5f);
        Engine.Run(2f);
        // Neither the covered shield tap nor the maxed pudding tap changes anything: the coins
        // stay at 1000 and both levels are unchanged.
        Assert.Equal(1000, Status.getCoin());
        Assert.Equal(0, Status.getItemLevel(Status.eItem.eShield));
        Assert.Equal(3, Status.getItemLevel(Status.eItem.ePudding));
    }

    [Fact]
    public void ANumberThatLosesDigitsHidesThePlacesItNoLongerUses()
    {
        Flow flow = GameHost.Start();
        Engine.Run(0.1f);
        // The prefab copies are set up by hand, with three places and right alignment, so that
        // only their own drawing is tested.
        SkinNumber skin = UnityEngine.Object.Instantiate(flow.m_FlowShop.m_ObjSkinNumber);
        skin.setDigit(3);
        skin.setDigitRight(true);
        skin.setPosition(new Vector2(0, 500));
        skin.setNumber(123, true);
        SmallNumber small = UnityEngine.Object.Instantiate(flow.m_FlowShop.m_ObjSmallNumber);
        small.setDigit(3);
        small.setPosition(new Vector2(0, 400));
        // 12.5 is drawn as the digits 1, 2, 5; a 3.7 is drawn as 3, 7.
        small.setNumber(12.5f, true);
        // One frame lets both numbers lay out their sprites before they are read back.
        Engine.Step();
        Assert.Equal("123", Round.Number(500));
        Assert.Equal("125", string.Concat(Round.Shown("SmallNumber.m_TexNumber").Where(d => d.y == 400).OrderBy(d => d.x).Select(d => d.id)));

        skin.setNumber(5, true);
        small.setNumber(3.7f, true);
        Engine.Step();
        // When 123 becomes 5, only one digit stays shown; the two unused places are hidden and not
        // drawn as zeros.
        Assert.Equal("5", Round.Number(500));
        Assert.Equal("37", string.Concat(Round.Shown("SmallNumber.m_TexNumber").Where(d => d.y == 400).OrderBy(d => d.x).Select(d => d.id)));
    }
}
