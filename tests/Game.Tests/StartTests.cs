/*
 * Checks the game's start and reload paths end to end through TestEnv.StartGame and frames. The
 * first test presets flags that the start must overwrite and counts the first menu message in a
 * static counter. It then checks the constants read from config, the settings file written to the
 * data folder, the components on the manager object and the UI root. Reload is checked both by
 * message and by application pause, each time against the old manager object, and a broken game
 * config is shown to throw from Const.SetContent.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The start as player/ runs it: GameMain on "Game" -> Const.SetContent -> ConfigUtil.Init ->
	// Manager.Init -> the reload listener -> the first broadcast.
	public class StartTests
	{
		static int s_first_open;

		[Fact]
		public void StartReadsConfigWritesSettingsAndBroadcastsFirstMessage()
		{
			string data = TestEnv.Reset();
			// Both flags are set opposite to what the start yields, so the asserts below show the
			// start wrote them.
			Const.GAME_INIT_FINISH = false;
			Const.LOG_CLOSE = true;
			s_first_open = 0;
			MsgManager.AddListener("AMeau:action_open", new Callback(delegate { s_first_open++; }));

			TestEnv.StartGame();

			Assert.False(Const.IS_RELEASE);
			Assert.False(Const.LOG_CLOSE);
			Assert.Equal(1.0f, Const.CLIENT_VERSION);
			Assert.Equal("201708161026", Const.APP_ID);
			Assert.Equal(1, s_first_open);
			Assert.True(Const.GAME_INIT_FINISH);
			// Every ConfigType name must be a field of the saved settings file, so the start
			// writes every enum member.
			JSONObject settings = new JSONObject(File.ReadAllText(Path.Combine(data, "aoe_config.json")));
			foreach (ConfigType type in Enum.GetValues(typeof(ConfigType)))
				Assert.True(settings.HasField(type.ToString()), type.ToString());
			GameObject helper = Manager.GetManagerObj();
			Assert.NotNull(helper.GetComponent<NetHttpHelper>());
			Assert.NotNull(helper.GetComponent<AssetUpdateHelper>());
			Assert.NotNull(helper.GetComponent<MusicManager>());
			Assert.NotNull(GameObject.Find("UI_root"));

			// A device whose culture writes decimals with a comma reads and sends the same version.
			CultureInfo culture = CultureInfo.CurrentCulture;
			// fr-FR writes decimals with a comma; the version must still read as 1.0 and go out as
			// "1.0".
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			try
			{
				Const.SetContent();
				Assert.Equal(1.0f, Const.CLIENT_VERSION);
				Assert.Contains("&vs=1.0&", new NetReq(Const.s_server_url, "login_get").ToUrl());
			}
			finally { CultureInfo.CurrentCulture = culture; }
		}

		[Fact]
		public void ReloadByMessageRestartsManagersWithOneListener()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			GameObject first_helper = Manager.GetManagerObj();

			MsgManager.Broadcast("system:reload");
			TestEnv.Frames(3);
			// A destroyed Unity object compares as false, so this checks that the first manager
			// object is gone.
			Assert.False(first_helper);
			Assert.NotNull(Manager.GetManagerObj());
			Assert.NotNull(GameObject.Find("UI_root"));
			// After the reload, "Game" no longer has a LuaManager, and system:reload has one
			// handler rather than one per start.
			Assert.Null(GameObject.Find("Game").GetComponent<LuaManager>());
			Assert.Equal(1, ReloadListeners());
		}

		static int ReloadListeners()
		{
			// Reads Messenger's private event table by reflection to count the handlers under
			// system:reload.
			var table = (IDictionary)typeof(Messenger).GetField("s_event_table",
				System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			return ((ICollection)table["system:reload"]).Count;
		}

		[Fact]
		public void ReloadAfterLongPauseOnly()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			GameObject helper = Manager.GetManagerObj();

			// A short pause and resume keeps the same manager object.
			PlayerLoop.SendApplicationPause(true);
			PlayerLoop.SendApplicationPause(false);
			TestEnv.Frames(2);
			Assert.Same(helper, Manager.GetManagerObj());

			int interval = Const.RELOAD_INTERVAL;
			// With RELOAD_INTERVAL at -1, any pause counts as long enough, so the resume reloads;
			// the old value is restored even if the frames throw.
			Const.RELOAD_INTERVAL = -1;
			try
			{
				PlayerLoop.SendApplicationPause(true);
				PlayerLoop.SendApplicationPause(false);
				TestEnv.Frames(2);
			}
			finally { Const.RELOAD_INTERVAL = interval; }
			Assert.False(helper);
			Assert.NotNull(Manager.GetManagerObj());
		}

		[Fact]
		public void BrokenGameConfigStopsTheStart()
		{
			TestEnv.Reset();
			string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "Assets/Resources/Config"));
			Directory.CreateDirectory(Path.Combine(root, "Assets/StreamingAssets/config"));
			File.WriteAllText(Path.Combine(root, "Assets/Resources/Config/game_config.json"),
				"{\"common\":{\"META_VERSION\":\"0\"},\"android_test\":{\"IS_RELEASE\":true}}");
			// The text file selects the android_test section of game_config.json.
			File.WriteAllText(Path.Combine(root, "Assets/StreamingAssets/config/game_config.txt"), "android_test");
			Directory.SetCurrentDirectory(root);
			try
			{
				// CLIENT_VERSION is missing from "common": SetContent throws after the build flags are read.
				Assert.ThrowsAny<Exception>(() => Const.SetContent());
				Assert.True(Const.IS_RELEASE);
			}
			finally
			{
				// Restores what SetContent changed, so later tests run with IS_RELEASE false from
				// the repository root.
				Const.IS_RELEASE = false;
				Directory.SetCurrentDirectory(TestEnv.Root);
			}
		}
	}
}
