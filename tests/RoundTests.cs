using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Plays a run through start's commands, reading the lineup and the field from what is shown.</summary>
public static class Round
{
	private static readonly Regex cLine = new Regex(@"^(\S+)\[(\d+)\] \((-?[\d.]+), (-?[\d.]+)\)");

	/// <summary>The shown sprites of one texture field: texture id and layout position.</summary>
	public static List<(int id, float x, float y)> Shown(string tex)
	{
		return GameHost.Look().Select(l => cLine.Match(l)).Where(m => m.Success && m.Groups[1].Value == tex)
			.Select(m => (int.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value), float.Parse(m.Groups[4].Value))).ToList();
	}

	/// <summary>The digits shown on the row y between x0 and x1, left to right.</summary>
	public static string Number(float y, float x0 = -999f, float x1 = 999f)
	{
		return string.Concat(Shown("SkinNumber.m_TexNumber").Where(d => d.y == y && d.x >= x0 && d.x <= x1).OrderBy(d => d.x).Select(d => d.id));
	}

	/// <summary>A save folder holding the given values, as a player who has played before.</summary>
	public static string Save(Dictionary<string, int> values)
	{
		string folder = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
		PlayerPrefs.Folder = folder;
		PlayerPrefs.SetInt("OG3Version", 1);
		foreach (var v in values) PlayerPrefs.SetInt(v.Key, v.Value);
		PlayerPrefs.Save();
		return folder;
	}

	/// <summary>From the title to a run: start, the menu's option select, the given option boxes, OK.</summary>
	public static void Enter(params Status.eOption[] options)
	{
		Engine.Run(4f);
		Program.Tap(0, -140);
		Engine.Run(3f);
		Program.Tap(-40, 232);
		Engine.Run(3f);
		foreach (Status.eOption o in options) Program.Tap(-250, 305 - 128 * (int)o);
		Program.Tap(0, -307.5f);
	}

	/// <summary>True once the lineup shows and the curtain is open on the field.</summary>
	public static bool Live() { return Shown("Join.m_TexOG3").Count > 0 && Shown("Curtain.m_TexCurtain").Count == 0; }

	/// <summary>Waits for the field to go live; the lineup: top row left to right, then the bottom row.</summary>
	public static List<int> Lineup()
	{
		for (int i = 0; i < 600 && !Live(); i++) Engine.Step();
		return Shown("Join.m_TexOG3").OrderByDescending(s => s.y).ThenBy(s => s.x).Select(s => s.id).ToList();
	}

	/// <summary>Taps the character on the field.</summary>
	public static void Tap(int id)
	{
		var c = Shown("flowGame.m_TexOG3").First(s => s.id == id);
		Program.Tap(c.x, c.y);
	}

	/// <summary>Taps the whole lineup in order.</summary>
	public static List<int> Clear()
	{
		List<int> lineup = Lineup();
		foreach (int id in lineup) Tap(id);
		return lineup;
	}

	/// <summary>Runs frames until the condition holds, at most the given seconds; whether it held.</summary>
	public static bool Until(Func<bool> done, float seconds = 40f)
	{
		for (int i = 0; i < seconds * 30 && !done(); i++) Engine.Step();
		return done();
	}
}

public class RoundTests
{
	[Fact]
	public void TheRoundShowsItsTextThenTheLineupAndTheSameCharactersOnTheField()
	{
		GameHost.Start();
		Round.Enter();
		Round.Until(() => GameHost.Sprites().Contains("flowJoin.m_TexText[0]"));
		int frames = 0;
		for (; Round.Shown("Join.m_TexOG3").Count == 0 && frames < 300; frames++) Engine.Step();
		// 2 s, plus the 0.55 s blur.
		Assert.InRange(frames, 2.55f * 30, 2.7f * 30);
		Assert.Equal("20", Round.Number(145));
		Assert.Contains("Join.m_TexTimerBase[0]", GameHost.Sprites());

		List<int> lineup = Round.Lineup();
		Assert.DoesNotContain("flowJoin.m_TexText[0]", GameHost.Sprites());
		Assert.Equal(Enumerable.Range(0, 3).Select(Status.getUtageOG3), lineup);
		Assert.Equal(new[] { "1", "2", "3" }, Round.Shown("SkinNumber.m_TexNumber").Where(d => d.y == 455).OrderBy(d => d.x).Select(d => d.id.ToString()));
		var field = Round.Shown("flowGame.m_TexOG3");
		Assert.Equal(lineup.OrderBy(i => i), field.Select(c => c.id).OrderBy(i => i));
		foreach (var a in field)
			foreach (var b in field.Where(b => b.id != a.id))
				Assert.True(Math.Pow(a.x - b.x, 2) + Math.Pow(a.y - b.y, 2) >= 123 * 123);
		Assert.Equal("1", Round.Number(523, 100f));
	}

	[Fact]
	public void TappingTheLineupInOrderClearsTheRoundAndTheNextStarts()
	{
		GameHost.Start();
		Round.Enter();
		List<int> lineup = Round.Lineup();
		float time = Status.getTime();
		Round.Tap(lineup[0]);
		// 0.1 s for a right tap, less the four frames the tap takes.
		Assert.Equal(time + 0.1f - 4 / 30f, Status.getTime(), 3);
		Assert.Contains("flowGame.m_TexAnswer[0]", GameHost.Sprites());
		Assert.Equal("100", Round.Number(Round.Shown("flowGame.m_TexClover").Single().y));
		Assert.DoesNotContain(lineup[0], Round.Shown("Join.m_TexOG3").Select(s => s.id));
		Assert.Equal("100", Round.Number(523, -200f, 0f));

		Round.Tap(lineup[1]);
		Round.Tap(lineup[2]);
		Assert.True(Round.Until(() => GameHost.Sprites().Contains("Join.m_TexResultText[0]")));
		Assert.Equal(300, Status.getGameCoin());
		Assert.Equal(1, Status.getUtage());

		List<int> next = Round.Lineup();
		Assert.Equal(3, next.Count);
		Assert.Equal("2", Round.Number(523, 100f));
		Assert.Equal("300", Round.Number(523, -200f, 0f));
	}

	[Fact]
	public void AWrongTapTakesTwoSecondsAndShowsTheWrongMark()
	{
		GameHost.Start();
		Round.Enter();
		List<int> lineup = Round.Lineup();
		float time = Status.getTime();
		Round.Tap(lineup[1]);
		Assert.Equal(time - 2f - 4 / 30f, Status.getTime(), 3);
		Assert.Contains("flowGame.m_TexAnswer[1]", GameHost.Sprites());
		Assert.Equal(lineup, Round.Lineup());
		Assert.Equal(0, Status.getGameCoin());
	}

	[Fact]
	public void WhenTheTimeRunsOutTheCharactersFlyOffAndTheResultsOpen()
	{
		GameHost.Start();
		Round.Enter();
		Round.Clear();
		Round.Lineup();
		Round.Until(() => Status.getEnd() == Status.eUtageEnd.eMiss);
		Assert.Equal(0f, Status.getTime());
		var field = Round.Shown("flowGame.m_TexOG3").ToDictionary(c => c.id);
		Engine.Run(0.5f);
		var off = Round.Shown("flowGame.m_TexOG3");
		Assert.Equal(3, off.Count);
		Assert.All(off, c => Assert.True(Math.Pow(c.x - field[c.id].x, 2) + Math.Pow(c.y - field[c.id].y, 2) > 500 * 500));
		Engine.Run(0.6f);
		Assert.Empty(Round.Shown("flowGame.m_TexOG3"));
		Assert.True(Round.Until(() => GameHost.Sprites().Contains("Join.m_TexResultText[1]")));
		Assert.True(Round.Until(() => GameHost.Sprites().Contains("flowResult.m_TexWinTitle[0]")));
		Assert.Equal(300, Status.getGameCoin());
		Assert.Equal(1, Status.getUtage());
	}

	[Fact]
	public void PauseStopsTheTimeUnderACoverAndResumeStartsItAgain()
	{
		GameHost.Start();
		Round.Enter();
		Round.Lineup();
		Program.Tap(280, 520);
		float time = Status.getTime();
		Engine.Run(3f);
		Assert.Equal(time, Status.getTime());
		Assert.Contains("flowGame.m_TexStop[0]", GameHost.Sprites());
		Assert.Equal(2, Round.Shown("Curtain.m_TexCurtain").Count);

		Program.Tap(0, -190);
		Assert.DoesNotContain("flowGame.m_TexStop[0]", GameHost.Sprites());
		time = Status.getTime();
		Engine.Run(1f);
		Assert.Equal(time - 1f, Status.getTime(), 3);
	}

	[Fact]
	public void TheOptionsChangeTheTimesAndOpenCharactersPayTheirPoints()
	{
		var save = new Dictionary<string, int> { { "OG3Coin", 10000 } };
		for (int i = 0; i < Status.cOG3Num; i++) save["OG3Open" + i] = 1;
		GameHost.Start(Round.Save(save));
		Round.Enter(Status.eOption.eTime, Status.eOption.eTimeAdd, Status.eOption.eTimeSub, Status.eOption.eLongDisp);
		Round.Until(() => GameHost.Sprites().Contains("flowJoin.m_TexText[0]"));
		// The clock's second on top of the 20, before the field is live.
		Assert.Equal(21f, Status.getTime());
		int frames = 0;
		for (; Round.Shown("Join.m_TexOG3").Count == 0 && frames < 300; frames++) Engine.Step();
		// The book's 1.8 s instead of 2 s, plus the 0.55 s blur.
		Assert.InRange(frames, 2.35f * 30, 2.5f * 30);
		Assert.Equal(10000 - 1000 - 1500 - 800 - 800, Status.getCoin());

		List<int> lineup = Round.Lineup();
		float time = Status.getTime();
		Round.Tap(lineup[1]);
		Assert.Equal(time - 1.9f - 4 / 30f, Status.getTime(), 3);
		time = Status.getTime();
		Round.Tap(lineup[0]);
		Assert.Equal(time + 0.2f - 4 / 30f, Status.getTime(), 3);
		Round.Tap(lineup[1]);
		Round.Tap(lineup[2]);
		Round.Until(() => Status.getEnd() == Status.eUtageEnd.eClear);
		Assert.Equal(3 * 120, Status.getGameCoin());
	}
}
