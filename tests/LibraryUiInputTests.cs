/*
 * Tests the library's UI input the way a caller drives it. NewScene builds a camera and an event
 * system, Element places a sized element, and Touch feeds a finger at a world point shifted by the
 * screen centre. The engine is then stepped frame by frame, and the tests check the order of the
 * events logged, the element states and the values read back. Set writes private serialized
 * fields, as the editor would.
 */
using System.Collections.Generic;
using System.Reflection;
using prironor.ui;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>The library's UI input: elements set up as a caller would, touches fed through the engine stand-in.</summary>
public class LibraryUiInputTests
{
	/// <summary>A method the cached delegate picks by name.</summary>
	private class Counter : MonoBehaviour
	{
		/// <summary>
		/// Public so the last test can read the total after the delegate on the instantiated copy
		/// has called Add.
		/// </summary>
		public int m_total;
		/// <summary>
		/// Two overloads share the name. With the delegate in Int mode and argument 3, two taps are
		/// expected to make 6, so the int overload is the one called.
		/// </summary>
		private void Add(int n) { m_total += n; }
		private void Add(string s) { m_total += s.Length; }
	}

	/// <summary>A fresh scene: an orthographic main camera showing world (x, y) at screen (x + 320, y + 568), and an event system.</summary>
	private static void NewScene()
	{
		Engine.Reset();
		// Camera.main only returns an active, enabled camera whose object is tagged "MainCamera",
		// so without this tag no camera is found.
		GameObject cam = new GameObject("camera") { tag = "MainCamera" };
		// At z -10 the camera's rays along its forward cross the elements at z 0 and -1, and a
		// nearer element has a more negative z.
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.AddComponent<Camera>().orthographicSize = 568f;
		new GameObject("events").AddComponent<CmtUIEventSystem>();
		Engine.Run(1f);
	}

	/// <summary>
	/// The inverse of the camera mapping in NewScene, so callers give world points: world (120, 60)
	/// becomes screen (440, 628).
	/// </summary>
	private static void Touch(int finger, float x, float y, TouchPhase phase)
	{
		Input.FeedTouch(finger, new Vector2(x + 320f, y + 568f), phase);
	}

	/// <summary>Down at (x, y), up a frame later.</summary>
	private static void Tap(float x, float y)
	{
		Touch(0, x, y, TouchPhase.Began);
		Touch(0, x, y, TouchPhase.Ended);
		Engine.Step();
		Engine.Step();
	}

	/// <summary>A scene element of size w by h at (x, y, z).</summary>
	private static T Element<T>(float x, float y, float z, float w, float h) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		// Adding the RectTransform swaps out the plain Transform, so go.transform on the next line
		// is already the sized one. Its rect sits around the centre pivot: a 100-wide element
		// covers -50 to 50.
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(w, h);
		go.transform.position = new Vector3(x, y, z);
		return go.AddComponent<T>();
	}

	private static void Near(Vector2 expected, Vector2 actual)
	{
		Assert.Equal(expected.x, actual.x, 3);
		Assert.Equal(expected.y, actual.y, 3);
	}

	/// <summary>
	/// Registers every event type except INPUT. Each lambda captures its own loop value, so the
	/// list records which events fired and in what order.
	/// </summary>
	private static List<eEventType> Log(CmtUIButtonAdvanced button)
	{
		List<eEventType> log = new List<eEventType>();
		foreach (eEventType e in System.Enum.GetValues(typeof(eEventType)))
			if (e != eEventType.INPUT) button.AddInputDelegate(e, () => log.Add(e));
		return log;
	}

	[Fact]
	public void EventSystemHandsTouchesToTheNearestElementUnderThemInItsOwnSpace()
	{
		NewScene();
		CmtUIButton back = Element<CmtUIButton>(0f, 0f, 0f, 400f, 400f);
		// Scaled by 2, the front element covers world x 0 to 200 and y 0 to 100. A touch at (120,
		// 60) gives local ((120 - 100) / 2, (60 - 50) / 2) = (10, 5).
		CmtUIButton front = Element<CmtUIButton>(100f, 50f, -1f, 100f, 100f);
		front.transform.localScale = new Vector3(2f, 2f, 1f);
		// Without this flag, a finger that went down outside the back element would not press it
		// when slid on, which the DOWN check below relies on.
		Set(back, "m_bCanStartOutside", true);
		List<eEventType> backLog = Log(back), frontLog = Log(front);

		// Down on the front one, nearer the camera, at its local (10, 5).
		Touch(0, 120f, 60f, TouchPhase.Began);
		Engine.Step();
		Assert.Equal(new[] { eEventType.PRESS }, frontLog);
		Assert.Empty(backLog);
		Near(new Vector2(10f, 5f), front.GetInputPos());
		Touch(0, 120f, 60f, TouchPhase.Ended);
		Engine.Run(0.2f);

		// The mouse resting there hovers; a finger that began outside and is held onto the back one presses it.
		Assert.Equal(eUIButtonState.OVER, front.State);
		// At x -300 the finger begins outside the back element's -200 to 200 span; the move to
		// -150 brings it inside.
		Touch(1, -300f, 0f, TouchPhase.Began);
		Touch(1, -150f, 0f, TouchPhase.Moved);
		Engine.Run(0.1f);
		Assert.Equal(eUIButtonState.DOWN, back.State);
		Touch(1, -150f, 0f, TouchPhase.Ended);
		Engine.Run(0.1f);

		// Unregistered, the front one hears nothing and the touch falls through to the back one.
		CmtUIEventSystem.Instance.RemoveElement(front);
		Engine.Step();
		frontLog.Clear();
		backLog.Clear();
		Tap(120f, 60f);
		Assert.Empty(frontLog);
		Assert.Contains(eEventType.CLICK, backLog);

		// Both unregistered and handed to a controller's event system: each hears its tap.
		CmtUIEventSystem.Instance.RemoveElement(back);
		// The controller is pointed at the scene's existing event system, so the elements it adds
		// are registered there.
		CmtUIController controller = Set(new GameObject("ui").AddComponent<CmtUIController>(), "m_eventSystem", CmtUIEventSystem.Instance);
		controller.AddInteractable(front);
		controller.AddInteractable(back);
		Engine.Step();
		frontLog.Clear();
		backLog.Clear();
		Tap(120f, 60f);
		Tap(-150f, 0f);
		Assert.Contains(eEventType.CLICK, frontLog);
		Assert.Contains(eEventType.CLICK, backLog);
	}

	[Fact]
	public void InteractablePressesClicksAndHoversWithDelayedDelegates()
	{
		NewScene();
		CmtUIInteractable box = Element<CmtUIInteractable>(0f, 0f, 0f, 100f, 100f);
		List<string> log = new List<string>();
		foreach (eEventType e in new[] { eEventType.PRESS, eEventType.RELEASE, eEventType.CLICK, eEventType.OVER, eEventType.OVEROUT })
			box.AddInputDelegate(e, () => log.Add(e.ToString()));
		// A string delegate with argument "late" and a 0.5 s delay: the tap's log lacks it, and
		// after 0.6 s more it appears after OVER.
		box.AddInputDelegate(new CmtUIInputDelegate<string>(eEventType.CLICK, s => log.Add(s), "late", 0.5f));

		Tap(10f, 10f);
		Assert.Equal(new[] { "PRESS", "CLICK", "RELEASE" }, log);
		Engine.Run(0.6f);
		Assert.Equal(new[] { "PRESS", "CLICK", "RELEASE", "OVER", "late" }, log);

		// A tap elsewhere leaves the mouse there, which ends the hover.
		log.Clear();
		// x 200 is outside the box's -50 to 50, so the mouse left there is off the box.
		Tap(200f, 10f);
		Engine.Step();
		Assert.Equal(new[] { "OVEROUT" }, log);

		// Pressed, slid off and lifted outside: released without a click.
		log.Clear();
		Touch(0, 0f, 0f, TouchPhase.Began);
		Engine.Step();
		Touch(0, 200f, 0f, TouchPhase.Moved);
		Engine.Step();
		Touch(0, 200f, 0f, TouchPhase.Ended);
		Engine.Step();
		Assert.Equal(new[] { "PRESS", "RELEASE" }, log);
	}

	[Fact]
	public void ButtonReportsTapLongPressAndStateTransitionsAndIgnoresInputWhenDisabled()
	{
		NewScene();
		CmtUIButton button = Element<CmtUIButton>(0f, 0f, 0f, 100f, 100f);
		SpriteRenderer look = button.gameObject.AddComponent<SpriteRenderer>();
		Sprite pressed = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		CmtUIButtonState down = new CmtUIButtonState { State = eUIButtonState.DOWN };
		// The DOWN state swaps the renderer's sprite; the test expects the pressed sprite still
		// shown after the tap's two frames.
		down.AddTransition(new CmtUITransition { Type = eUITransitionType.SPRITE, SpriteRenderer = look, Sprite = pressed });
		button.AddState(down);
		List<eEventType> log = Log(button);

		Tap(0f, 0f);
		Assert.Equal(new[] { eEventType.PRESS, eEventType.SELECT_END, eEventType.CLICK, eEventType.TAP, eEventType.RELEASE }, log);
		Assert.Same(pressed, look.sprite);

		// Held past the long-press time: a long press and a click, no tap.
		Engine.Run(1f);
		log.Clear();
		Touch(0, 0f, 0f, TouchPhase.Began);
		Engine.Run(1.2f);
		Assert.Equal(new[] { eEventType.PRESS, eEventType.LONGPRESS }, log);
		Touch(0, 0f, 0f, TouchPhase.Ended);
		Engine.Step();
		Assert.Contains(eEventType.CLICK, log);
		Assert.DoesNotContain(eEventType.TAP, log);

		// Slid along past the tap's limit but still on it: a click, no tap.
		Engine.Run(1f);
		log.Clear();
		Touch(0, 0f, 0f, TouchPhase.Began);
		// 45 units stays inside the box's half-width of 50, yet the test expects it to be too far
		// for a tap.
		Touch(0, 45f, 0f, TouchPhase.Moved);
		Engine.Run(0.1f);
		Touch(0, 45f, 0f, TouchPhase.Ended);
		Engine.Step();
		Assert.Contains(eEventType.CLICK, log);
		Assert.DoesNotContain(eEventType.TAP, log);

		// Slid off: cancelled. Disabled: nothing.
		log.Clear();
		Touch(0, 0f, 0f, TouchPhase.Began);
		Touch(0, 300f, 0f, TouchPhase.Moved);
		Engine.Run(0.1f);
		Assert.Equal(new[] { eEventType.PRESS, eEventType.CANCEL, eEventType.RELEASE }, log);
		Touch(0, 300f, 0f, TouchPhase.Ended);
		Engine.Step();
		log.Clear();
		button.SetState(eUIButtonState.DISABLED);
		Tap(0f, 0f);
		Assert.Empty(log);
	}

	private static CmtUIToggleButton.CmtUIToggleState Side(eUIToggleState state, Color to)
	{
		// Blue to the side's colour over 0.2 s; the tests wait 0.3 s so the end colour has been
		// reached.
		CmtUITransition tint = new CmtUITransition { Type = eUITransitionType.COLOR, ColorStart = Color.blue, ColorEnd = to, Duration = 0.2f };
		return Set(Set(new CmtUIToggleButton.CmtUIToggleState(), "m_state", state), "m_transitions", new List<CmtUITransition> { tint });
	}

	[Fact]
	public void ToggleFlipsOnEachClickAndPlaysThatSidesTransitions()
	{
		NewScene();
		CmtUIToggleButton toggle = Element<CmtUIToggleButton>(0f, 0f, 0f, 100f, 100f);
		Set(toggle, "m_UIToggleState", new[] { Side(eUIToggleState.OFF, Color.white), Side(eUIToggleState.ON, Color.red) });

		Tap(0f, 0f);
		Engine.Run(0.3f);
		Assert.Equal(eUIToggleState.ON, toggle.ToggleState);
		Assert.Equal(Color.red, toggle.Color);
		Tap(0f, 0f);
		Engine.Run(0.3f);
		Assert.Equal(eUIToggleState.OFF, toggle.ToggleState);
		Assert.Equal(Color.white, toggle.Color);
	}

	[Fact]
	public void PadReportsItsDragAndAVelocityThatDecaysAfterReleaseAndMultiPadItsZoom()
	{
		NewScene();
		CmtUIPad pad = Element<CmtUIPad>(0f, 0f, 0f, 300f, 300f);
		Set(pad, "m_veloDampTime", 0.5f);
		Touch(0, 0f, 0f, TouchPhase.Began);
		Touch(0, 30f, 0f, TouchPhase.Moved);
		Touch(0, 60f, 0f, TouchPhase.Moved);
		// Two moves over 0.1 s, three frames at 30 per second. The last frame moved 30 units, and
		// 30 × 30 = 900 units per second.
		Engine.Run(0.1f);
		// 30 units a frame at 30 frames a second.
		Near(new Vector2(60f, 0f), pad.GetVecDrag());
		Assert.Equal(60f, pad.GetDragDist(), 3);
		Assert.Equal(900f, pad.GetDragVelo().x, 1);
		Touch(0, 60f, 0f, TouchPhase.Ended);
		Engine.Step();
		float released = pad.GetDragVelo().x;
		Engine.Run(0.5f);
		// After 0.5 s of damping, the speed must have fallen to at most half its value at release
		// without reaching zero.
		Assert.InRange(pad.GetDragVelo().x, 1f, released / 2f);

		// Two fingers 40 apart, one moved 20 further: the centre follows and the spread grows by 20.
		pad.gameObject.SetActive(false);
		CmtUIMultiPad multi = Element<CmtUIMultiPad>(0f, 0f, 0f, 300f, 300f);
		Touch(0, -20f, 0f, TouchPhase.Began);
		Touch(1, 20f, 0f, TouchPhase.Began);
		Engine.Step();
		Touch(1, 40f, 0f, TouchPhase.Moved);
		Engine.Step();
		// The centre goes from 0 to (-20 + 40) / 2 = 10, and the spread from 40 to 60.
		Near(new Vector2(10f, 0f), multi.GetInputPos());
		Assert.Equal(20f, multi.GetZoomVelo(), 3);
		// Lifted: the zoom goes on at under the mean of the last frames' speeds (0, 20, 20), slowing.
		Set(multi, "m_veloDampTime", 0.5f);
		Touch(1, 60f, 0f, TouchPhase.Moved);
		Engine.Step();
		Touch(0, -20f, 0f, TouchPhase.Ended);
		Touch(1, 60f, 0f, TouchPhase.Ended);
		Engine.Step();
		// Spreads of 40, 60 and 80 over the last frames give speeds 0, 20 and 20, with a mean of
		// 40 / 3 ≈ 13.3. The damped value must lie between 10 and that mean.
		Assert.InRange(multi.GetSmoothZoomVelo(), 10f, 40f / 3f);
		Assert.Equal(multi.GetSmoothZoomVelo(), multi.GetZoomVelo());
	}

	[Fact]
	public void ScrollbarHandleDraggedToTheMiddleReadsHalf()
	{
		NewScene();
		GameObject prefab = Engine.NewPrefab("bar");
		prefab.AddComponent<RectTransform>().sizeDelta = new Vector2(200f, 20f);
		GameObject handle = Engine.NewPrefab("handle", prefab.transform);
		handle.AddComponent<RectTransform>().sizeDelta = new Vector2(20f, 20f);
		CmtUIScrollbar bar = prefab.AddComponent<CmtUIScrollbar>();
		Set(Set(bar, "m_handle", handle.AddComponent<CmtUIDraggable>()), "m_direction", CmtUIScrollbar.eDirection.LEFT_RIGHT);
		// Callbacks and touches act on the copy, not on the prefab it came from.
		bar = Object.Instantiate(bar);
		List<float> values = new List<float>();
		bar.SetValueChangedCallback(values.Add);

		bar.SetValue(1f);
		// Value 1 puts the handle at the right end, half the bar's 200 width, so value 0 is at
		// -100.
		Assert.Equal(100f, bar.transform.Find("handle").localPosition.x);
		bar.SetValue(0f);
		Touch(0, -100f, 0f, TouchPhase.Began);
		Touch(0, -40f, 0f, TouchPhase.Moved);
		Touch(0, 0f, 0f, TouchPhase.Moved);
		Touch(0, 0f, 0f, TouchPhase.Ended);
		Engine.Run(0.2f);
		// The handle is dragged from -100 to 0, half of the 200 span, so both the read value and
		// the last callback are 0.5.
		Assert.Equal(0.5f, bar.GetValue(0f), 3);
		Assert.Equal(0.5f, values[values.Count - 1], 3);
	}

	[Fact]
	public void DelegatesCallAMethodPickedByNameOrAnActionWithTheEvent()
	{
		NewScene();
		GameObject prefab = Engine.NewPrefab("button");
		prefab.AddComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
		CmtUICachedDelegate byName = new CmtUICachedDelegate(null, null);
		Set(Set(Set(Set(byName, "m_target", prefab.AddComponent<Counter>()), "m_methodName", "Add"), "m_mode", CmtUICachedDelegate.eMode.Int), "m_intArgument", 3);
		CmtUIInputDelegate click = Set(Set(new CmtUIInputDelegate(), "m_eventType", eEventType.CLICK), "m_cachedDelegate", byName);
		// The cached delegate targets the prefab's Counter, yet the count is read from the copy's
		// Counter. The test therefore expects the target to follow the copy.
		CmtUIButton button = Object.Instantiate(Set(prefab.AddComponent<CmtUIButton>(), "m_inputDelegates", new List<CmtUIInputDelegate> { click }));
		Counter counter = button.GetComponent<Counter>();
		List<SmtUIInputEvent> events = new List<SmtUIInputEvent>();
		// The default event passed here is expected to reach the callback filled in, with type TAP
		// and the button's object as its source.
		button.AddInputDelegate<SmtUIInputEvent>(eEventType.TAP, events.Add, default(SmtUIInputEvent));

		Tap(0f, 0f);
		Tap(0f, 0f);
		Assert.Equal(6, counter.m_total);
		Assert.Equal(2, events.Count);
		Assert.Equal(eEventType.TAP, events[0].EventType);
		Assert.Same(button.gameObject, events[0].Source);
	}
}
