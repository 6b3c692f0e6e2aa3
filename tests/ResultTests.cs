/*
 * Plays whole rounds through Round and GameHost, then checks the box screen after five clears and
 * the results screen after one. A box opens either a new character or, once every character is
 * open, a thousand coins. The result tests read the count-up numbers, high-score marks, saved
 * tables and share links, and follow the path back to the menu. One test restarts from the same
 * prefs folder to show that coins and tables were saved.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultTests
{
	/// <summary>Clears five rounds and waits for the three closed boxes.</summary>
	private static void ClearFiveRounds()
	{
		Round.Enter();
		for (int i = 0; i < 5; i++) Round.Clear();
		// A box is tapped only after three sprites with id 52 are drawn.
		Round.Until(() => Round.Shown("Open.m_TexOpenChara").Count(b => b.id == 52) == 3);
	}

	[Fact]
	public void AfterFiveClearedRoundsABoxOpensANewCharacterAndATapStartsTheNextRound()
	{
		GameHost.Start();
		ClearFiveRounds();
		Assert.Equal(5, Status.getUtage());
		Program.Tap(-170, 20);
		// The opened character is read from the status. It must be drawn where the box was tapped,
		// marked new and saved under OG3Open plus its id.
		int id = Status.getOpenCharacter(0);
		Assert.Contains((id, -170f, 20f), Round.Shown("Open.m_TexOpenChara"));
		Assert.Contains("Open.m_TexNew[0]", GameHost.Sprites());
		Assert.Contains("Open.m_TexOpenText[1]", GameHost.Sprites());
		Assert.True(Status.isOpenOG3(id));
		Assert.Equal(1, PlayerPrefs.GetInt("OG3Open" + id));

		// A tap within the first second does not close it.
		Program.Tap(0, 0);
		Assert.Contains("Open.m_TexNew[0]", GameHost.Sprites());
		// Once a second has passed the same tap closes the screen, and the lineup of four returns.
		// The round number then reads 6, one past the five cleared.
		Engine.Run(1f);
		Program.Tap(0, 0);
		Assert.Empty(Round.Shown("Open.m_TexOpenChara"));
		Assert.Equal(4, Round.Lineup().Count);
		Assert.Equal("6", Round.Number(523, 100f));
	}

	[Fact]
	public void ABoxHoldingAnOpenCharacterGivesAThousandCoinsAndTheScreenClosesByItself()
	{
		var save = new Dictionary<string, int>();
		// With every character marked open, no box can hold a new one.
		for (int i = 0; i < Status.cOG3Num; i++) save["OG3Open" + i] = 1;
		GameHost.Start(Round.Save(save));
		ClearFiveRounds();
		int coins = Status.getGameCoin();
		Program.Tap(170, 20);
		// A box with an open character adds 1000 game coins, and no New mark is shown.
		Assert.Equal(coins + 1000, Status.getGameCoin());
		Assert.Contains("Open.m_TexOpenText[2]", GameHost.Sprites());
		Assert.Contains("Open.m_TexClover[0]", GameHost.Sprites());
		Assert.DoesNotContain("Open.m_TexNew[0]", GameHost.Sprites());

		// Left alone, the screen closes within 4.5 seconds.
		Engine.Run(4.5f);
		Assert.Empty(Round.Shown("Open.m_TexOpenChara"));
		Assert.Equal(4, Round.Lineup().Count);
	}

	[Fact]
	public void TheResultsCountUpSaveTheRecordsAndCoinsShareAndLeadBackToTheMenu()
	{
		// A fresh temp folder, used again below for the restart.
		string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prefs-" + System.Guid.NewGuid().ToString("N"));
		GameHost.Start(folder);
		Round.Enter();
		Round.Clear();
		Round.Lineup();
		Round.Until(() => GameHost.Sprites().Contains("flowResult.m_TexWinTitle[0]"));
		// The result rows count up. The row at y 130 is awaited until it reads 3, and the row at y
		// 310 then reads 1.
		Round.Until(() => Round.Number(130) == "3");
		Assert.Equal("1", Round.Number(310));
		// A tap while the coins count up shows their end value at once.
		Round.Until(() => Round.Number(-50) != "0");
		Assert.InRange(int.Parse(Round.Number(-50)), 1, 299);
		Program.Tap(0, 0);
		Assert.Equal("300", Round.Number(-50));

		Round.Until(() => GameHost.Sprites().Contains("flowResult.m_TexBtn[1]"));
		// The coins beat the first place (10); the touches and the stage only equal it (3 and 1).
		Assert.Equal(new[] { 40f }, Round.Shown("flowResult.m_TexHiScoreS").Select(m => m.y));
		Assert.Contains("flowResult.m_TexHiScore[0]", GameHost.Sprites());
		// The 300 coins take first place in the score table, ahead of the 10 and 5.
		Assert.Equal(new[] { 300, 10, 5 }, Enumerable.Range(0, 3).Select(Status.getHiScore));
		Assert.Equal(new[] { 3, 3, 2 }, Enumerable.Range(0, 3).Select(Status.getHiTouch));
		Assert.Equal(300, Status.getCoin());
		Assert.Equal(300, Status.getTotalScore());
		// The results screen shows a full-screen ad from the second additional spot id.
		Assert.Equal(Status.cSpotID_add[1], IMobileSdkAdsUnityPlugin.LastFullScreen);

		// The left and right buttons open the share links in that order. The first URL carries the
		// escaped message with 300, and the second carries the escaped description with 300.
		Program.Tap(-250, -420);
		Program.Tap(250, -420);
		Assert.Equal(2, GameHost.Urls.Count);
		Assert.StartsWith(GameString.cTWAddr + "?text=" + WWW.EscapeURL(GameString.cTWMessage + "300" + GameString.cTWMessage2), GameHost.Urls[0]);
		Assert.Contains("&description=" + WWW.EscapeURL(GameString.cFB_Description + "300"), GameHost.Urls[1]);

		// The middle button returns to the menu, where the coin row shows the 300 earned.
		Program.Tap(0, -420);
		Round.Until(() => GameHost.Sprites().Contains("flowMenu.m_TexTitle[0]"));
		Assert.Equal("300", Round.Number(428));

		// Saved: a restart finds the coins and the tables.
		PlayerPrefs.Save();
		// A restart on the same folder, followed by the same title-to-menu steps, must find the
		// coins and tables as saved.
		GameHost.Start(folder);
		Engine.Run(4f);
		Program.Tap(0, -140);
		Engine.Run(3f);
		Assert.Equal("300", Round.Number(428));
		Assert.Equal(300, Status.getHiScore(0));
		Assert.Equal(3, Status.getHiTouch(0));
	}

	[Fact]
	public void ARunThatBeatsNoRecordShowsNoMarksAndKeepsTheTables()
	{
		// Every saved first place lies above what one cleared round gave in the test before, so
		// nothing is beaten.
		GameHost.Start(Round.Save(new Dictionary<string, int> { { "OG3HiScore0", 900 }, { "OG3HiScore1", 800 }, { "OG3HiScore2", 700 }, { "OG3HiTouch0", 9 }, { "HiStage0", 5 } }));
		Round.Enter();
		Round.Clear();
		Round.Lineup();
		Assert.True(Round.Until(() => GameHost.Sprites().Contains("flowResult.m_TexBtn[1]")));
		Assert.Equal("300", Round.Number(-50));
		Assert.Empty(Round.Shown("flowResult.m_TexHiScoreS"));
		Assert.DoesNotContain("flowResult.m_TexHiScore[0]", GameHost.Sprites());
		Assert.Equal(new[] { 900, 800, 700 }, Enumerable.Range(0, 3).Select(Status.getHiScore));
		// No coins were saved, so the run's 300 are all the player holds.
		Assert.Equal(300, Status.getCoin());
	}
}
