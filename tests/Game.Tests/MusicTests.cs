/*
 * Drives MusicManager after a full game start. Start resets the environment, starts the game,
 * loads the music data and runs game time at four times real speed, so a 1 s clip ends in about a
 * quarter second of wall time. Wait steps frames until a span of game time ends or a condition
 * holds, and stops after five real seconds so a stalled condition cannot hang the run. Source
 * reads the newest AudioSource recorded for a clip name. Sources counts every AudioSource under
 * the manager object, which shows whether finished or stopped sounds leave a component behind.
 */
using System.Collections;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// MusicManager as Manager.Init starts it, with the background list and switches that AudioModel
	// sets up (Lua content calls AudioModel.Init/InitMusicData and sends the switch messages).
	// Clips are the blank 1 s placeholders under Assets/Resources/Music; game time runs 4x faster.
	public class MusicTests : System.IDisposable
	{
		// Leaves no live game behind (its Lua state, the 4x time) for the tests that follow.
		public void Dispose() { TestEnv.Reset(); }

		static void Start()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			AudioModel.InitMusicData();
			Time.timeScale = 4f;
		}

		// Frames until the game time has passed or done holds (bounded in real time too).
		static void Wait(float seconds, System.Func<bool> done = null)
		{
			float end = Time.time + seconds;
			Stopwatch watch = Stopwatch.StartNew();
			// The loop stops at whichever comes first: game time past end, done true, or 5000 ms
			// of real time. Wait never asserts, so each caller checks the outcome itself.
			while (Time.time < end && (done == null || !done()) && watch.ElapsedMilliseconds < 5000) { Thread.Sleep(2); TestEnv.Frames(1); }
		}

		static AudioSource Source(string music)
		{
			var list = MusicManager.GetPlayingDic()[music];
			// The last element of the name's list is the most recently added source.
			return list[list.Count - 1];
		}

		static int Sources() { return Manager.GetManagerObj().GetComponentsInChildren<AudioSource>().Length; }

		[Fact]
		public void PlayedSoundIsCleanedUpWhenFinished_MissingClipPlaysNothing()
		{
			Start();
			// Playing "a_normal_click" creates a source keyed "Click_Common", so the name passed
			// to Play and the key read back differ.
			Assert.True(MusicManager.Play("a_normal_click"));
			AudioSource source = Source("Click_Common");
			Assert.True(source.isPlaying);
			Assert.False(MusicManager.IsLoop("Click_Common"));
			// Two game seconds cover the 1 s clip; the wait ends sooner once no AudioSource is
			// left.
			Wait(2f, () => Sources() == 0);
			Assert.False(MusicManager.IsPlaying("Click_Common"));
			Assert.Equal(0, Sources());

			// A name with no clip makes Play return false and adds no source.
			Assert.False(MusicManager.Play(Enum_Music.m_war_win.ToString()));
			Assert.Equal(0, Sources());
		}

		[Fact]
		public void LoopedSoundPlaysUntilStopped()
		{
			Start();
			// The fourth argument is what makes IsLoop true below; a second Play of the same name
			// returns true but still leaves one source.
			MusicManager.Play("Click_Menu", false, 1f, true);
			Assert.True(MusicManager.Play("Click_Menu"));
			Assert.Equal(1, Sources());
			// 1.5 s of game time outlasts the 1 s clip, so a source still playing shows it loops.
			Wait(1.5f);
			Assert.True(MusicManager.IsLoop("Click_Menu"));
			Assert.True(Source("Click_Menu").isPlaying);
			MusicManager.Stop("Click_Menu");
			// One frame after Stop is enough for the source component to be gone.
			TestEnv.Frames(1);
			Assert.False(MusicManager.IsPlaying("Click_Menu"));
			Assert.Equal(0, Sources());
		}

		[Fact]
		public void EleventhClipEvictsLeastRecentlyUsedNotPlaying()
		{
			Start();
			// main_scene1 loops while nine one-shot names play, ten clips in all. The wait lets
			// the nine end, so only main_scene1 stays in the playing dictionary.
			MusicManager.Play("main_scene1", false, 1f, true);
			AudioClip playing = Source("main_scene1").clip;
			string[] names = { "main_scene2", "o_comming_attack", "start_music", "world_scene", "dragon_scene",
				"Click_Gems", "Click_Menu", "Click_Map", "Click_VIP" };
			AudioClip[] clips = new AudioClip[names.Length];
			for (int i = 0; i < names.Length; i++) { MusicManager.Play(names[i]); clips[i] = Source(names[i]).clip; }
			Wait(2f, () => MusicManager.GetPlayingDic().Count == 1);

			// This eleventh name makes one cached clip leave. main_scene1 keeps its clip because
			// it is playing, and o_comming_attack gets back the same clip object. main_scene2, the
			// oldest name not playing, gets a new clip.
			MusicManager.Play("a_normal_click");
			MusicManager.Play("main_scene1", true);
			Assert.Same(playing, Source("main_scene1").clip);
			MusicManager.Play("o_comming_attack");
			Assert.Same(clips[1], Source("o_comming_attack").clip);
			MusicManager.Play("main_scene2");
			Assert.NotSame(clips[0], Source("main_scene2").clip);
		}

		[Fact]
		public void SwitchesFromMessagesAndSettings()
		{
			Start();
			// AudioModel.Init is what makes the switch messages broadcast below change volumes.
			AudioModel.Init();
			MusicManager.Play("main_scene1", false, 1f, true);
			MusicManager.Play("Click_Menu", false, 1f, true);

			// Turning the background switch off mutes only the looping background; the looping
			// click keeps volume 1.
			MsgManager.Broadcast("music:action_background_switch_update", new Hashtable { { "turn_on", false } });
			Assert.Equal(0f, MusicManager.GetMusicVolume("main_scene1"));
			Assert.Equal(1f, MusicManager.GetMusicVolume("Click_Menu"));
			MsgManager.Broadcast("music:action_background_switch_update", new Hashtable { { "turn_on", true } });
			Assert.Equal(1f, MusicManager.GetMusicVolume("main_scene1"));

			// Turning the sound switch off mutes effects, including one started afterwards, while
			// the background stays at 1.
			MsgManager.Broadcast("music:action_sound_switch_update", new Hashtable { { "turn_on", false } });
			Assert.Equal(0f, MusicManager.GetMusicVolume("Click_Menu"));
			Assert.Equal(1f, MusicManager.GetMusicVolume("main_scene1"));
			MusicManager.Play("Click_Map");
			Assert.Equal(0f, MusicManager.GetMusicVolume("Click_Map"));

			// InitMusicData reads the saved settings: with music off and sound on, a new
			// background starts muted and a new effect at full volume.
			ConfigUtil.ModifyField(ConfigType.MusicOn, new JSONObject(false));
			ConfigUtil.ModifyField(ConfigType.SoundOn, new JSONObject(true));
			AudioModel.InitMusicData();
			MusicManager.Play("main_scene2", false, 1f, true);
			MusicManager.Play("Click_VIP");
			Assert.Equal(0f, MusicManager.GetMusicVolume("main_scene2"));
			Assert.Equal(1f, MusicManager.GetMusicVolume("Click_VIP"));
		}

		[Fact]
		public void DelayedBackgroundChangeFadesOutThenIn()
		{
			Start();
			MusicManager.Play("main_scene1", false, 1f, true);
			// With both durations at 1 s, after 0.5 s the old track is part-way down and the new
			// one has not started; by 1.3 s the new one is part-way up.
			MusicManager.DelayChangeBGM("main_scene2", 1f, 1f);
			Wait(0.5f);
			Assert.InRange(MusicManager.GetMusicVolume("main_scene1"), 0.01f, 0.99f);
			Assert.False(MusicManager.IsPlaying("main_scene2"));
			Wait(0.8f);
			Assert.InRange(MusicManager.GetMusicVolume("main_scene2"), 0.05f, 0.9f);
			// After the fade-in ends, the old track is silent and GetCurPlayingBGM names the new
			// one.
			Wait(4f, () => MusicManager.GetMusicVolume("main_scene2") >= 1f);
			Assert.True(MusicManager.GetMusicVolume("main_scene1") <= 0f);
			Assert.True(MusicManager.GetMusicVolume("main_scene2") >= 1f);
			Assert.Equal("main_scene2", MusicManager.GetCurPlayingBGM());
		}

		[Fact]
		public void ProminentSoundDucksBackgroundUntilItEnds()
		{
			Start();
			// Real time here: a slow frame at 4x could step past the 1 s clip before the duck is seen.
			Time.timeScale = 1f;
			MusicManager.Play("main_scene1", false, 1f, true);
			MusicManager.StartPlayProminentMusic("a_normal_click", 0.2f, 0.2f);
			// The wait ends as soon as main_scene1 reaches 0, before the 1 s click can end.
			Wait(0.9f, () => MusicManager.GetMusicVolume("main_scene1") <= 0f);
			Assert.True(MusicManager.GetMusicVolume("main_scene1") <= 0f);
			Assert.True(MusicManager.IsPlaying("Click_Common"));
			Wait(3f, () => MusicManager.GetMusicVolume("main_scene1") >= 1f);
			Assert.False(MusicManager.IsPlaying("Click_Common"));
			Assert.True(MusicManager.GetMusicVolume("main_scene1") >= 1f);
		}

		[Fact]
		public void ProminentSoundWithMusicOffOrNoClipStillGivesTheBackgroundBack()
		{
			Start();
			MusicManager.Play("main_scene1", false, 1f, true);
			// In the first three prominent calls, music is switched off or the clip does not
			// exist. After the last call ducks the background, it must still come back to volume
			// 1.
			MusicManager.SetBackgoundSwitch(false);
			MusicManager.StartPlayProminentMusic("a_normal_click", 0.2f, 0.2f);
			MusicManager.SetBackgoundSwitch(true);
			MusicManager.StartPlayProminentMusic(Enum_Music.m_war_win.ToString(), 0.2f, 0.2f);
			MusicManager.StartPlayProminentMusic("a_normal_click", 0.2f, 0.2f);
			Wait(1f, () => MusicManager.GetMusicVolume("main_scene1") <= 0f);
			Wait(4f, () => MusicManager.GetMusicVolume("main_scene1") >= 1f);
			Assert.True(MusicManager.GetMusicVolume("main_scene1") >= 1f);
		}
	}
}
