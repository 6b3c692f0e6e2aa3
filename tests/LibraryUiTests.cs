using System.Collections.Generic;
using System.Reflection;
using prironor.gfx;
using prironor.state;
using prironor.ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHost;

/// <summary>The library's UI display pieces, set up as the editor would and called as a caller would.</summary>
public class LibraryUiTests
{

	/// <summary>A child of a prefab holding the given engine parts and then T.</summary>
	private static T Part<T>(GameObject parent, string name, params System.Type[] parts) where T : Component
	{
		GameObject go = Engine.NewPrefab(name, parent.transform);
		foreach (System.Type t in parts) go.AddComponent(t);
		return go.AddComponent<T>();
	}

	private static Sprite[] Digits()
	{
		Sprite[] art = new Sprite[10];
		for (int i = 0; i < 10; i++)
		{
			art[i] = Sprite.Create(new Texture2D(10, 10), new Rect(0, 0, 10, 10), Vector2.zero);
			art[i].name = "d" + i;
		}
		return art;
	}

	private static CmtGfxBlendOptions Blend(eColorBlendMode mode, bool r, bool g, bool b, bool a)
	{
		return new CmtGfxBlendOptions { m_blendMode = mode, m_blendR = r, m_blendG = g, m_blendB = b, m_blendA = a };
	}

	[Fact]
	public void ElementsTakeColourByBlendModeAndMaskAndSpritesByIndex()
	{
		Engine.Reset();
		GameObject prefab = Engine.NewPrefab("box");
		CmtUISprite tinted = Part<CmtUISprite>(prefab, "tinted", typeof(SpriteRenderer));
		tinted.Color = new Color(0.5f, 1f, 1f, 1f);
		// Its SpriteRenderer comes with it, as [RequireComponent] asks.
		CmtUISpriteAnimator digit = Part<CmtUISpriteAnimator>(prefab, "digit");
		digit.SetSpriteArray(Digits());
		Set(digit, "m_spriteIndex", 2.7f);
		Part<CmtUIBlendSprite>(prefab, "blended", typeof(SpriteRenderer));
		CmtUIContainer box = prefab.AddComponent<CmtUIContainer>();
		Set(box, "m_elements", new List<CmtUIElementBase> { tinted });
		Set(box, "m_blendOptions", Blend(eColorBlendMode.Multiply, true, true, false, false));
		box = Object.Instantiate(box);

		// Multiplied into red and green only: blue and alpha keep the sprite's own.
		box.Color = new Color(0.5f, 0.5f, 0f, 0f);
		Assert.Equal(new Color(0.25f, 0.5f, 1f, 1f), box.transform.Find("tinted").GetComponent<SpriteRenderer>().color);
		Engine.Step();
		Assert.Equal("d2", box.transform.Find("digit").GetComponent<SpriteRenderer>().sprite.name);

		// A blend sprite lays each channel over its colour: here one adding to red alone.
		CmtUIBlendSprite blended = box.transform.Find("blended").GetComponent<CmtUIBlendSprite>();
		CmtUIBlendSprite.CmtUIColorChannel channel = blended.AddChannel();
		Set(channel, "m_blendOptions", Blend(eColorBlendMode.Additive, true, false, false, false));
		blended.Channels.Add(channel);
		blended.SetChannelColor(0, new Color(0.25f, 0.25f, 0.25f, 0.25f));
		blended.SetColor(new Color(0.5f, 0.5f, 0.5f, 1f));
		Assert.Equal(new Color(0.75f, 0.5f, 0.5f, 1f), blended.GetComponent<SpriteRenderer>().color);
	}

	[Fact]
	public void TransitionsTweenColourAndPositionToTheirEndsAndSwapTheSpriteAtTheEnd()
	{
		Engine.Reset();
		GameObject prefab = Engine.NewPrefab("fade");
		SpriteRenderer renderer = prefab.AddComponent<SpriteRenderer>();
		prefab.AddComponent<CmtUISprite>().Color = Color.green;
		Sprite done = Digits()[9];
		var transitions = new List<CmtUITransition>
		{
			new CmtUITransition { Type = eUITransitionType.COLOR, ColorStart = Color.white, ColorEnd = Color.red, Duration = 1f, TargetObject = prefab },
			new CmtUITransition { Type = eUITransitionType.POSITION, Function = eUITransitionFunction.SQUARE, ToEnd = true,
				PositionEnd = new Vector3(100f, 0f, 0f), Duration = 1f, TargetObject = prefab },
			new CmtUITransition { Type = eUITransitionType.SPRITE, Sprite = done, SpriteRenderer = renderer, Duration = 0.5f },
		};
		CmtUITransitionComponent player = prefab.AddComponent<CmtUITransitionComponent>();
		Set(Set(player, "m_transitionList", transitions), "m_playOnEnable", true);
		GameObject fade = Object.Instantiate(player).gameObject;

		Engine.Run(0.5f);
		// Half way: colour half way from the green it showed, the squared position a quarter of the way.
		Assert.Equal(0.5f, fade.GetComponent<SpriteRenderer>().color.r, 3);
		Assert.Equal(0.5f, fade.GetComponent<SpriteRenderer>().color.g, 3);
		Assert.Equal(25f, fade.transform.localPosition.x, 1);
		Engine.Run(0.6f);
		Assert.Equal(Color.red, fade.GetComponent<SpriteRenderer>().color);
		Assert.Equal(new Vector3(100f, 0f, 0f), fade.transform.localPosition);
		Assert.Same(done, fade.GetComponent<SpriteRenderer>().sprite);
	}

	private static CmtUIPanel NewPanel(GameObject parent, string name, CmtUIPanel.eState init, Vector3 at)
	{
		CmtUIPanel panel = Part<CmtUIPanel>(parent, name);
		panel.transform.localPosition = at;
		Set(panel, "m_initState", init);
		panel.SetShowTransition(new CmtUITransition { Type = eUITransitionType.POSITION, ToEnd = true, PositionEnd = Vector3.zero, Duration = 0.5f });
		panel.SetHideTransition(new CmtUITransition { Type = eUITransitionType.POSITION, PositionDelta = new Vector3(0f, -200f, 0f), Duration = 0.5f });
		return panel;
	}

	[Fact]
	public void PanelManagerHidesOnePanelAndShowsTheOtherThroughTheirTransitions()
	{
		Engine.Reset();
		GameObject prefab = Engine.NewPrefab("panels");
		CmtUIPanel menu = NewPanel(prefab, "menu", CmtUIPanel.eState.SHOW, new Vector3(50f, 0f, 0f));
		CmtUIPanel options = NewPanel(prefab, "options", CmtUIPanel.eState.HIDE, new Vector3(0f, -200f, 0f));
		CmtUIPanelManager manager = prefab.AddComponent<CmtUIPanelManager>();
		Set(manager, "m_panelList", new List<CmtUIPanel> { menu, options });
		manager = Object.Instantiate(manager);
		menu = manager.transform.Find("menu").GetComponent<CmtUIPanel>();
		options = manager.transform.Find("options").GetComponent<CmtUIPanel>();
		Assert.False(options.gameObject.activeSelf);

		manager.SetState(1);
		Assert.Equal(CmtUIPanel.eState.TO_HIDE, menu.State);
		Assert.True(options.IsShowing());
		Engine.Run(0.6f);
		// The hide slides down from where the panel stood.
		Assert.Equal(CmtUIPanel.eState.HIDE, menu.State);
		Assert.False(menu.gameObject.activeSelf);
		Assert.Equal(new Vector3(50f, -200f, 0f), menu.transform.localPosition);
		Assert.Equal(CmtUIPanel.eState.SHOW, options.State);
		Assert.Equal(Vector3.zero, options.transform.localPosition);

		menu.Toggle();
		Engine.Run(0.6f);
		Assert.Equal(CmtUIPanel.eState.SHOW, menu.State);
		// Their hide transitions are equal but each its own: hidden at once, both slide away.
		manager.HideAll();
		Engine.Run(0.6f);
		Assert.Equal(CmtUIPanel.eState.HIDE, options.State);
		Assert.Equal(new Vector3(0f, -200f, 0f), menu.transform.localPosition);
		Assert.Equal(new Vector3(0f, -200f, 0f), options.transform.localPosition);
	}

	private static CmtUIState NewState(int id, CmtUITransition tween, int target, eStateConditionType condition, string name)
	{
		CmtUIState state = Set(Set(new CmtUIState(), "m_id", id), "m_uiTransitions", new List<CmtUITransition>());
		if (tween != null) state.AddTransition(tween);
		CmtStateCondition c = Set(Set(new CmtStateCondition(), "m_type", condition), "m_name", name);
		state.Transitions.Add(Set(Set(new CmtStateTransition(), "m_targetStateId", target), "m_conditions", new List<CmtStateCondition> { c }));
		return state;
	}

	[Fact]
	public void UiStateSwitchesOnATriggerPlaysItsTransitionAndReturnsWhenItEnds()
	{
		Engine.Reset();
		GameObject prefab = Engine.NewPrefab("states");
		CmtUISprite lamp = Part<CmtUISprite>(prefab, "lamp", typeof(SpriteRenderer));
		CmtUIStateController states = prefab.AddComponent<CmtUIStateController>();
		CmtUITransition glow = new CmtUITransition { Type = eUITransitionType.COLOR, ColorStart = Color.white, ColorEnd = Color.red, Duration = 0.5f, TargetObject = lamp.gameObject, FromStart = true };
		Set(states, "m_stateList", new List<CmtUIState> { NewState(0, null, 1, eStateConditionType.TRIGGER, "on"), NewState(1, glow, 0, eStateConditionType.STATE_END, "") });
		states = Object.Instantiate(states);
		SpriteRenderer light = states.transform.Find("lamp").GetComponent<SpriteRenderer>();
		states.SwitchState(0);

		Engine.Run(0.2f);
		Assert.Equal(Color.white, light.color);
		states.SetTrigger("on");
		Engine.Run(0.25f);
		Assert.InRange(light.color.g, 0.3f, 0.7f);
		// Once the glow has ended the state goes back and stays, the trigger used up; a new one glows again.
		Engine.Run(1f);
		Assert.Equal(Color.red, light.color);
		states.SetTrigger("on");
		Engine.Step();
		Assert.Equal(Color.white, light.color);
		// The next state after the glowing one, reached by trigger, is the first: the glow stops.
		states.NextState();
		Engine.Run(1f);
		Assert.Equal(Color.white, light.color);
	}

	[Fact]
	public void GaugeShowsItsValueByScaleOrByTilingAQuadWithColourAndLabel()
	{
		Engine.Reset();
		GameObject prefab = Engine.NewPrefab("hp");
		CmtUISprite bar = Part<CmtUISprite>(prefab, "bar", typeof(SpriteRenderer));
		CmtUIText label = Part<CmtUIText>(prefab, "label", typeof(TextMesh));
		CmtUIGauge gauge = prefab.AddComponent<CmtUIGauge>();
		Set(gauge, "m_maxValue", 250f);
		Set(gauge, "m_scaleTarget", bar.gameObject);
		Set(gauge, "m_uiSprite", bar);
		Set(gauge, "m_uiText", label);
		Set(gauge, "m_smoothing", true);
		Set(gauge, "m_smoothSpeed", 1f);
		Set(Set(Set(gauge, "m_colorInterpolation", CmtUIGauge.eColorLerp.SIMPLE), "m_colorMin", Color.red), "m_colorMax", Color.green);
		gauge = Object.Instantiate(gauge);

		gauge.SetValue(125f);
		Engine.Run(0.25f);
		// Smoothed at one bar a second: a quarter of the way after a quarter second.
		Assert.InRange(gauge.transform.Find("bar").localScale.x, 0.2f, 0.3f);
		Engine.Run(0.5f);
		Assert.Equal(0.5f, gauge.transform.Find("bar").localScale.x);
		Assert.Equal(new Color(0.5f, 0.5f, 0f, 1f), gauge.transform.Find("bar").GetComponent<SpriteRenderer>().color);
		Assert.Equal("125/250", gauge.transform.Find("label").GetComponent<TextMesh>().text);
		// With a scale factor only the bar's length takes it, frame after frame.
		Set(gauge, "m_scaleFactor", 0.5f);
		gauge.SetValue(250f);
		Engine.Run(1f);
		Assert.Equal(new Vector3(0.5f, 1f, 1f), gauge.transform.Find("bar").localScale);

		// By tiling: three quarters of a 64-wide tile.
		prefab = Engine.NewPrefab("mp");
		CmtQuadRepeater quad = Part<CmtQuadRepeater>(prefab, "quad", typeof(MeshFilter), typeof(MeshRenderer));
		gauge = prefab.AddComponent<CmtUIGauge>();
		Set(Set(Set(gauge, "m_maxValue", 1f), "m_scaleTarget", quad.gameObject), "m_resizeMode", CmtUIGauge.eResizeMode.UV);
		gauge = Object.Instantiate(gauge);
		gauge.SetNormalizedDisplayValue(0.75f);
		Assert.Equal(48f, gauge.transform.Find("quad").GetComponent<MeshFilter>().mesh.bounds.size.x, 3);
		// Tiling a target with no quad: nothing to tile, the value still kept.
		prefab = Engine.NewPrefab("sp");
		gauge = prefab.AddComponent<CmtUIGauge>();
		Set(Set(Set(gauge, "m_maxValue", 1f), "m_scaleTarget", Engine.NewPrefab("plain", prefab.transform)), "m_resizeMode", CmtUIGauge.eResizeMode.UV);
		gauge = Object.Instantiate(gauge);
		gauge.SetNormalizedDisplayValue(0.5f);
		Assert.Equal(0.5f, gauge.GetDisplayValue());
	}

	[Fact]
	public void NumbersShowDigitSpritesWithoutLeadingZerosAndDecimals()
	{
		Engine.Reset();
		GameObject prefab = Engine.NewPrefab("score");
		Transform root = Engine.NewPrefab("digits", prefab.transform).transform;
		var digits = new CmtUISpriteAnimator[4];
		var decimals = new CmtUISpriteAnimator[2];
		for (int i = 0; i < 6; i++)
		{
			CmtUISpriteAnimator d = Part<CmtUISpriteAnimator>(root.gameObject, "d" + i, typeof(SpriteRenderer));
			d.SetSpriteArray(Digits());
			if (i < 4) digits[i] = d; else decimals[i - 4] = d;
		}
		CmtUIDecimalNumber number = prefab.AddComponent<CmtUIDecimalNumber>();
		Set(Set(Set(number, "m_uiSpriteDigit", digits), "m_uiSpriteDecimal", decimals), "m_alignRoot", root);
		Set(number, "m_textAlign", eTextAlign.CENTER);
		number = Object.Instantiate(number);
		Transform shown = number.transform.Find("digits");
		string Shown(int i) { Transform d = shown.Find("d" + i); return d.gameObject.activeSelf ? d.GetComponent<SpriteRenderer>().sprite.name : "-"; }

		number.SetValue(1205);
		Assert.Equal(new[] { "d1", "d2", "d0", "d5" }, new[] { Shown(3), Shown(2), Shown(1), Shown(0) });
		number.SetValue(42);
		Assert.Equal(new[] { "-", "-", "d4", "d2" }, new[] { Shown(3), Shown(2), Shown(1), Shown(0) });
		// Two hidden digits of 10 units, centred.
		Assert.Equal(-10f, shown.localPosition.x);
		// Left aligned: moved by both.
		Set(number, "m_textAlign", eTextAlign.LEFT);
		number.SetValue(42);
		Assert.Equal(-20f, shown.localPosition.x);

		number.SetDecimal(12.1m);
		Assert.Equal(new[] { "d1", "-" }, new[] { Shown(4), Shown(5) });
		number.SetDecimal(12.34m);
		Assert.Equal(new[] { "d3", "d4" }, new[] { Shown(4), Shown(5) });
		// A negative value's own decimals; the A key in play changes nothing.
		number.SetDecimal(-3.25m);
		Assert.Equal(new[] { "d2", "d5" }, new[] { Shown(4), Shown(5) });
		Input.FeedKey(KeyCode.A, true);
		Engine.Step();
		Assert.Equal(new[] { "d2", "d5" }, new[] { Shown(4), Shown(5) });
	}

	[Fact]
	public void TextReachesEachKindOfTextRenderer()
	{
		Engine.Reset();
		TextMesh mesh = new GameObject("mesh").AddComponent<TextMesh>();
		mesh.characterSize = 2f;
		mesh.lineSpacing = 1.5f;
		Text ui = new GameObject("ui").AddComponent<Text>();
		ui.fontSize = 20;
		SpriteText ez = new GameObject("ez").AddComponent<SpriteText>();
		UILabel label = new GameObject("label").AddComponent<UILabel>();
		label.relativeSize = new Vector2(3f, 4f);
		var texts = new List<CmtUIText>();
		foreach (Component c in new Component[] { mesh, ui, ez, label })
		{
			CmtUIText text = c.gameObject.AddComponent<CmtUIText>();
			text.Text = "hi " + c.name;
			text.Color = Color.red;
			texts.Add(text);
		}

		Assert.Equal(("hi mesh", Color.red), (mesh.text, mesh.color));
		Assert.Equal(("hi ui", Color.red), (ui.text, ui.color));
		Assert.Equal(("hi ez", Color.red), (ez.Text, ez.Color));
		Assert.Equal(("hi label", Color.red), (label.text, label.color));
		Assert.Equal(new[] { 2f, 20f, 0f, 4f }, texts.ConvertAll(t => t.CharacterSize));
		Assert.Equal(1.5f, texts[0].LineSpacing);
	}

	[Fact]
	public void ConsolePrintsPooledLinesWithTypewriterTimingAndTheyExpire()
	{
		Engine.Reset();
		GameObject line = Engine.NewPrefab("line");
		CmtUIText text = Part<CmtUIText>(line, "text", typeof(TextMesh));
		text.GetComponent<TextMesh>().characterSize = 20f;
		CmtUIConsoleText consoleText = line.AddComponent<CmtUIConsoleText>();
		Set(Set(consoleText, "m_uiText", text), "m_bAutoHide", true);
		Set(consoleText, "m_hideTransition", new CmtUITransition { Type = eUITransitionType.COLOR, ColorStart = Color.white, ColorEnd = Color.clear, Duration = 0.2f });
		GameObject prefab = Engine.NewPrefab("console");
		CmtUIConsole console = prefab.AddComponent<CmtUIConsole>();
		console.m_textPrefab = consoleText;
		console.m_maxMessages = 5;
		console.m_printSpeed = 50f;
		console.m_showTime = 1f;
		console.m_maxWidth = 10;
		console = Object.Instantiate(console);
		string Line(int i) { return console.transform.GetChild(i).Find("text").GetComponent<TextMesh>().text; }

		console.PrintText("hello");
		Engine.Step();
		// Typed on the call and in the frame: two frames at 50 characters a second, the cursor after them.
		Assert.Equal("hel|", Line(0));
		Engine.Run(0.5f);
		Assert.Equal("hello", Line(0));
		console.PrintText("hello world");
		Engine.Run(0.3f);
		// Broken at ten with the marker; the older line moved up by the new one's two lines of 20.
		Assert.Equal(2, console.transform.childCount);
		Assert.Equal("hello wor$ld", Line(1));
		Assert.Equal(40f, console.transform.GetChild(0).localPosition.y);

		// Each hides a second after it was printed and its hide transition has played; the pool takes it back.
		Engine.Run(0.5f);
		Assert.Equal(1, console.transform.childCount);
		Assert.Equal("hello wor$ld", Line(0));
		Engine.Run(0.6f);
		Assert.Equal(0, console.transform.childCount);

		// Printing down the screen: the older line moves down for the newer one's lines, and back when it goes.
		Set(console, "m_direction", CmtUIConsole.eDirection.DOWN);
		console.PrintText("hello");
		console.PrintText("hello world");
		Engine.Run(0.3f);
		Assert.Equal(-40f, console.transform.GetChild(0).localPosition.y);
		console.ClearLine(1);
		Assert.Equal(0f, console.transform.GetChild(0).localPosition.y);
		// Clearing the console frees only its own lines, not the one since handed out again from its pool.
		GameObject other = CmtObjectManager.Create(line);
		console.ClearConsole();
		Assert.True(other.activeSelf);

		// A line shown for no set time stays once printed, though it hides by itself.
		CmtUIConsoleText lone = Object.Instantiate(consoleText);
		lone.SetText("hi");
		lone.SetPrintSpeed(50f);
		lone.SetMaxWidth(10);
		lone.Show();
		Engine.Run(0.5f);
		Assert.True(lone.IsShow());
		Object.DestroyImmediate(CmtObjectManager.Instance.gameObject);
	}

	[Fact]
	public void LayoutFitsTheCameraWhenItsAspectChangesAndScalesToTheParentRect()
	{
		Engine.Reset();
		Camera camera = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
		camera.aspect = 0.5f;
		GameObject prefab = Engine.NewPrefab("ui");
		Set(prefab.AddComponent<CmtUIAutoResize>(), "m_scaleMode", CmtUIAutoResize.eMode.fit);
		GameObject ui = Object.Instantiate(prefab);
		// 320 x 640 in a view 10 tall and 5 wide.
		Assert.Equal(10f / 640f, ui.transform.localScale.y);
		camera.aspect = 0.25f;
		Engine.Step();
		// Narrower than the content: the width rules.
		Assert.Equal(new Vector3(2.5f / 320f, 2.5f / 320f, 1f), ui.transform.localScale);

		RectTransform parent = new GameObject("frame").AddComponent<RectTransform>();
		parent.sizeDelta = new Vector2(200f, 50f);
		GameObject child = new GameObject("content");
		child.transform.SetParent(parent, false);
		child.AddComponent<RectTransform>();
		child.AddComponent<CmtUIScaleToParent>();
		Engine.Step();
		Assert.Equal(new Vector2(2f, 0.5f), (Vector2)child.transform.localScale);
	}
}
