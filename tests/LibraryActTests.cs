using System.Collections.Generic;
using System.Reflection;
using prironor.act;
using prironor.ae;
using prironor.audio;
using prironor.state;
using prironor.ui;
using prironor.utility;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>The library's actions, AE animation, state machines, audio, sound pool and mail, called as a caller would.</summary>
public class LibraryActTests
{
	private class EndLog : ImtActionListener
	{
		public List<string> Lines = new List<string>();
		public void OnEventEnd(ImtAction caller) { Lines.Add(caller.GetType().Name + " " + Time.frameCount); }
	}

	private class QueueUser : MonoBehaviour
	{
		public CmtActionQueue Queue;
		public void Awake() { Queue = CmtActionPlayer.Instance.Queue; }
	}

	[Fact]
	public void ActionPlayerRunsEachEventToItsEndBeforeTheNext()
	{
		Engine.Reset();
		CmtActionPlayer player = CmtActionPlayer.Instance;
		Animation anim = new GameObject("anim").AddComponent<Animation>();
		anim.AddClip(new AnimationClip { length = 1f }, "open");
		EndLog log = new EndLog();
		var actions = new CmtActionEvent[] { new CmtTimeEvent(0.5f), new CmtActionCommand(() => { }), new CmtActionCommand(() => { }),
			new CmtAnimationEvent(anim, "open"), new CmtActionCommand(() => { }) };
		foreach (CmtActionEvent a in actions)
		{
			a.AddListener(log);
			player.Queue.EnqueueEvent(a);
		}

		Engine.Run(2f);
		// The timer counts from frame 1 and ends at 0.5 s (frame 15); both commands run and leave
		// on the next frame, in the same pass that starts the clip; the clip's second is over on
		// frame 47 (frame 46 falls a hair short as the clock sums frame times); the last command follows.
		Assert.Equal(new[] { "CmtTimeEvent 15", "CmtActionCommand 16", "CmtActionCommand 16", "CmtAnimationEvent 47", "CmtActionCommand 48" }, log.Lines);
		Assert.True(player.Queue.IsEnd);
		Object.DestroyImmediate(player.gameObject);

		// A scene's player reached from another Awake before its own keeps its queue.
		GameObject scene = new GameObject("scene");
		scene.SetActive(false);
		QueueUser user = scene.AddComponent<QueueUser>();
		scene.AddComponent<CmtActionPlayer>();
		scene.SetActive(true);
		Assert.NotNull(user.Queue);
		Assert.Same(user.Queue, CmtActionPlayer.Instance.Queue);
		Object.DestroyImmediate(scene);
	}

	/// <summary>
	/// An AE controller on sprites of its own, its data made by AEData.Serialize: over 31 frames,
	/// sprite i goes from (0, 0) to (300 (i + 1), 150), scale 1 to 2, alpha 0 to 1, sprite index 0 to 3;
	/// the controller holds the first held of them (all when held is not given).
	/// </summary>
	private static CmtAEController NewAE(string name, int spriteNum, out GameObject[] sprites, int held = -1)
	{
		held = held < 0 ? spriteNum : held;
		AEData data = new AEData { frameNum = 31, frameRate = 30, spriteNum = spriteNum, width = 640, height = 1136, spriteData = new AESpriteData[spriteNum] };
		CmtAEController ae = new GameObject(name).AddComponent<CmtAEController>();
		ae.InitSpriteArray(held);
		sprites = new GameObject[held];
		for (int i = 0; i < spriteNum; i++)
		{
			AEFrameData[] frames = new AEFrameData[31];
			for (int f = 0; f < 31; f++)
				frames[f] = new AEFrameData { frameIdx = f, index = f / 10, position = new Vector3(10 * f * (i + 1), 5 * f, 0), scale = Vector3.one * (1 + f / 30f),
					color = new Color(1, 1, 1, f / 30f), enabled = true };
			data.spriteData[i] = new AESpriteData { index = i, frameNum = 31, parent = -1, source = "", label = "", frameData = frames };
			if (i >= held) continue;
			sprites[i] = new GameObject(name + i, typeof(SpriteRenderer));
			CmtUISpriteAnimator animator = sprites[i].AddComponent<CmtUISpriteAnimator>();
			Sprite[] art = new Sprite[4];
			for (int s = 0; s < 4; s++)
			{
				art[s] = Sprite.Create(new Texture2D(10, 10), new Rect(0, 0, 10, 10), Vector2.zero);
				art[s].name = "art" + s;
			}
			animator.SetSpriteArray(art);
		}
		ae.Init(new TextAsset(data.Serialize()));
		for (int i = 0; i < held; i++) ae.SetSprite(i, sprites[i]);
		return ae;
	}

	[Fact]
	public void AEClipPutsItsSpritesWhereItsDataSays()
	{
		Engine.Reset();
		// Data for three sprites on a controller holding two: the third is skipped.
		CmtAEController ae = NewAE("ae", 3, out GameObject[] sprites, 2);
		ae.Tween = true;
		ae.Play();

		Engine.Run(0.5f);
		for (int i = 0; i < 2; i++)
		{
			Transform t = sprites[i].transform;
			Assert.Equal(150f * (i + 1), t.localPosition.x, 1);
			Assert.Equal(-75f, t.localPosition.y, 1);
			Assert.Equal(1.5f, t.localScale.x, 2);
			Assert.Equal(0.5f, sprites[i].GetComponent<SpriteRenderer>().color.a, 2);
			Assert.Equal("art1", sprites[i].GetComponent<SpriteRenderer>().sprite.name);
		}
		Assert.True(ae.IsPlaying());

		Engine.Run(0.6f);
		Assert.False(ae.IsPlaying());
		Assert.Equal(new Vector3(600f, -150f, 0f), sprites[1].transform.localPosition);
		Assert.Equal(2f, sprites[1].transform.localScale.x, 3);
		Assert.Equal("art3", sprites[1].GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(1f, sprites[1].GetComponent<SpriteRenderer>().color.a);

		// Given a fourth sprite, which the data lacks, it still plays the first two.
		ae.InitSpriteArray(4);
		for (int i = 0; i < 4; i++) ae.SetSprite(i, i < 2 ? sprites[i] : new GameObject("more" + i));
		ae.Play();
		Engine.Run(0.5f);
		Assert.Equal(150f, sprites[0].transform.localPosition.x, 1);
	}

	[Fact]
	public void AELoopsWrapWithinTheirFrames()
	{
		Engine.Reset();
		CmtAEController ae = NewAE("ae", 1, out GameObject[] sprites);
		ae.Tween = true;
		ae.Loop = true;
		ae.ReversePlay();
		Engine.Run(1.5f);
		// Back from frame 30 to 0, then from 30 again to 15.
		Assert.InRange(sprites[0].transform.localPosition.x, 140f, 160f);

		ae.Stop();
		ae.SetFrameStartEnd(5, 20);
		ae.Play();
		Engine.Run(0.8f);
		// 15 frames from 5 to 20, then from 5 again to 14.
		Assert.InRange(sprites[0].transform.localPosition.x, 130f, 150f);
	}

	private static CmtAEState NewState(int id, CmtAEController ae, int target, eStateConditionType condition, string name)
	{
		CmtAEState state = Set(Set(Set(new CmtAEState(), "m_id", id), "m_aeList", new[] { ae }), "m_stateAEEntry", new List<CmtAEStateEntry>());
		CmtStateCondition c = Set(Set(new CmtStateCondition(), "m_type", condition), "m_name", name);
		state.Transitions.Add(Set(Set(new CmtStateTransition(), "m_targetStateId", target), "m_conditions", new List<CmtStateCondition> { c }));
		return state;
	}

	[Fact]
	public void AEStateMachineMovesOnATriggerAndBackWhenTheStateEnds()
	{
		Engine.Reset();
		CmtAEController ae0 = NewAE("idle", 1, out _), ae1 = NewAE("open", 1, out _);
		GameObject go = new GameObject("states");
		go.SetActive(false);
		CmtAEStateController sm = go.AddComponent<CmtAEStateController>();
		Set(sm, "m_listState", new List<CmtAEState> { NewState(0, ae0, 1, eStateConditionType.TRIGGER, "open"), NewState(1, ae1, 0, eStateConditionType.STATE_END, "") });
		go.SetActive(true);
		sm.SwitchState(0);

		Engine.Run(0.1f);
		Assert.Equal(0, sm.AEStateCurrent.Id);
		sm.SetTrigger("open");
		Engine.Step();
		Assert.Equal(1, sm.AEStateCurrent.Id);
		Assert.True(ae1.IsPlaying());
		Assert.False(ae0.IsPlaying() || ae0.Visible);

		// The open clip lasts a second; then the state has ended, and the trigger is used up.
		Engine.Run(1.1f);
		Assert.Equal(0, sm.AEStateCurrent.Id);
		Assert.True(ae0.IsPlaying());
	}

	[Fact]
	public void TwoDSoundsPlayInFreeSlotsAndStop()
	{
		Engine.Reset();
		AudioClip clip = AudioClip.Create("se", 44100, 1, 44100, false);
		int slot = CmtAudioManager.Play2D(clip);
		Assert.Equal(0, slot);
		Assert.True(CmtAudioManager.IsPlaying(slot));
		Assert.Equal(-1, CmtAudioManager.Play2D(clip));

		CmtAudioManager.SetVolume(0.5f);
		CmtAudioManager.Set2DVolume(0.8f);
		Assert.Equal(0.4f, CmtAudioManager.GetAudioSource2D(slot).volume, 3);
		CmtAudioManager.SetMute(true);
		Assert.Equal(0f, CmtAudioManager.GetAudioSource2D(slot).volume);

		Assert.Equal(-1, CmtAudioManager.Stop2D(slot));
		Assert.False(CmtAudioManager.IsPlaying(slot));

		// A failed positional play's -1 stops nothing; a second manager destroyed leaves the first.
		Assert.Equal(0, CmtAudioManager.Play(clip, Vector3.zero));
		CmtAudioManager.Stop(CmtAudioManager.Play(clip, Vector3.zero));
		Object.DestroyImmediate(new GameObject("again").AddComponent<CmtAudioManager>().gameObject);
		CmtAudioManager.SetMute(false);
		Assert.NotEqual(0f, CmtAudioManager.GetAudioSource2D(slot).volume);
		Object.DestroyImmediate(CmtAudioManager.Instance().gameObject);
	}

	[Fact]
	public void SoundPoolAndMailGoThroughTheAndroidBridge()
	{
		Application.platform = RuntimePlatform.Android;
		AndroidJavaObject.Calls.Clear();
		CmtSoundPool.Init();
		int id = CmtSoundPool.Load("se.ogg");
		CmtSoundPool.Play(id);
		CmtSoundPool.Unload(id);
		CmtSoundPool.Term();

		CmtMail.Init();
		CmtMail.OpenMail("support@example.com", "subject", "body");
		string pool = "com.studiozan.android.audio.NordeliaSoundPool.", mail = "com.elvilor.android.utility.NordeliaMail.";
		Assert.Equal(new[] { pool + "Init", pool + "Load", pool + "Play", pool + "Unload", pool + "Term", mail + "Init", mail + "OpenMail" }, AndroidJavaObject.Calls);

		// Off Android the mail does not go through the Android bridge.
		Application.platform = RuntimePlatform.IPhonePlayer;
		AndroidJavaObject.Calls.Clear();
		CmtMail.OpenMail("support@example.com", "subject", "body");
		Application.platform = RuntimePlatform.Android;
		Assert.Empty(AndroidJavaObject.Calls);
	}
}
