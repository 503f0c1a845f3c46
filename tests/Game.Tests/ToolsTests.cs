/*
 * Covers analytics events, operate logs, UDP datagrams, platform fallbacks, push registration and
 * debug helpers. Tests that need the network call StartWithServer, which starts a default
 * in-process GameServer before the game. Dispose tears down the server and socket only when one
 * was started. Logs swaps Console.Out for a StringWriter around an action and restores it even
 * when the action throws, so tests can assert on Debug output as text. FramesUntil steps frames
 * until a condition holds or a real-time limit passes, then asserts it.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Analytics, logs to the server stand-in, platform bridges and debug tools.</summary>
	public class ToolsTests : IDisposable
	{
		GameServer.Server m_server;

		public void Dispose()
		{
			// Tests that never call StartWithServer leave m_server null and have no socket to
			// close.
			if (m_server == null) return;
			m_server.Dispose();
			NetSocket.DisConnect();
		}

		GameServer.Server StartWithServer()
		{
			TestEnv.Reset();
			m_server = new GameServer.Server();
			m_server.Start();
			TestEnv.StartGame();
			return m_server;
		}

		static void FramesUntil(Func<bool> done, float seconds = 3f)
		{
			float end = Time.realtimeSinceStartup + seconds;
			while (!done() && Time.realtimeSinceStartup < end) { TestEnv.Frames(1); Thread.Sleep(5); }
			Assert.True(done(), "condition not reached in " + seconds + "s");
		}

		/// <summary>What the calls log (Debug writes to standard output).</summary>
		static string Logs(Action action)
		{
			TextWriter old = Console.Out;
			StringWriter writer = new StringWriter();
			Console.SetOut(writer);
			try { action(); }
			finally { Console.SetOut(old); }
			return writer.ToString();
		}

		[Fact]
		public void DailyOpenEventGoesOutOncePerDay()
		{
			string data = TestEnv.Reset();
			// On a fresh data folder, the first call logs no DAILY_FIRST_OPEN, yet DailyFirstLogin
			// is true afterwards.
			string install = Logs(MATStat.TrackDailyFirstOpen);
			Assert.True(MATStat.DailyFirstLogin());
			Assert.DoesNotContain("DAILY_FIRST_OPEN", install);

			// A track_info.txt whose first line is yesterday's UTC long date makes the next call
			// send the event; a second call on the same day sends nothing.
			File.WriteAllText(Path.Combine(data, "track_info.txt"), DateTime.UtcNow.AddDays(-1).ToLongDateString() + "\n");
			string first = Logs(MATStat.TrackDailyFirstOpen);
			Assert.True(MATStat.DailyFirstLogin());
			string second = Logs(MATStat.TrackDailyFirstOpen);
			Assert.False(MATStat.DailyFirstLogin());

			Assert.Contains("[AppsFlyer] TrackAction DAILY_FIRST_OPEN", first);
			Assert.Contains("track fb event:DAILY_FIRST_OPEN", first);
			Assert.DoesNotContain("DAILY_FIRST_OPEN", second);
			// The call rewrites the file's first line to today's UTC long date.
			Assert.Equal(DateTime.UtcNow.ToLongDateString(), File.ReadAllLines(Path.Combine(data, "track_info.txt"))[0]);
		}

		[Fact]
		public void OperateLogsReachServer()
		{
			var server = StartWithServer();
			string[] addr = Const.s_socket_url.Split(':');
			NetSocket.Connect(addr[0], int.Parse(addr[1]));
			FramesUntil(NetSocket.IsConnected);

			LogUtil.OperateLog("direct log");
			// One log is sent directly and one by message. Both reach the server as operate_log
			// with the text in key0, in no fixed order, so the values are sorted before comparing.
			MsgManager.Broadcast("system:action_send_operate_log", new Hashtable { { "log_content", "message log" } });
			Func<string[]> logs = () => server.Requests.Where(r => r.Command == "operate_log").Select(r => r.Params["key0"]).ToArray();
			FramesUntil(() => logs().Length == 2);
			Assert.Equal(new[] { "direct log", "message log" }, logs().OrderBy(s => s).ToArray());
		}

		[Fact]
		public void UdpDatagramsCarryDeviceFields()
		{
			var server = StartWithServer();
			UDPSender.sendMessage("udp full");
			UDPSender.sendMessageOnlyDeviceid("udp short");
			string did = SystemInfo.deviceUniqueIdentifier;
			// The two datagrams can arrive in either order, so the wait checks for both.
			FramesUntil(() => server.Datagrams.Any(d => d.StartsWith("udp short")) && server.Datagrams.Any(d => d.StartsWith("udp full")));

			string full = server.Datagrams.First(d => d.StartsWith("udp full"));
			// The full form adds did, ts, uid, platform and advs fields separated by "|", while
			// the short form carries only did.
			Assert.StartsWith("udp full|did=" + did + "|ts=", full);
			Assert.Contains("|uid=0|platform=" + Util.GetPlatform() + "|advs=" + Const.CLIENT_AD_VERSION, full);
			Assert.Equal("udp short|did=" + did, server.Datagrams.First(d => d.StartsWith("udp short")));
		}

		[Fact]
		public void UdpSendingGoesOnAfterFailedDatagram()
		{
			var server = StartWithServer();
			// A datagram over the UDP size limit fails in the send callback.
			UDPSender.sendMessage(new string('x', 70000));
			// The second datagram still arrives, so one failed send does not stop later ones.
			UDPSender.sendMessage("udp after");
			FramesUntil(() => server.Datagrams.Any(d => d.StartsWith("udp after")));
		}

		[Fact]
		public void AndroidCallsFallBackWithoutGooglePlayServices()
		{
			TestEnv.Reset();
			// Without the services, the ad id falls back to the device id, the enabled check is
			// false, and the conversion call is only logged, without an exception.
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, AndroidSetting.GetIdfa());
			Assert.False(AndroidSetting.IsGooglePlayServiceEnabled());
			string logs = Logs(() => ExportFunction.GoogleConversionTracking("id", "label", "0.99", true));
			Assert.Contains("[Java] _GoogleConversionTracking", logs);
			Assert.DoesNotContain("AndroidJavaException", logs);
		}

		[Fact]
		public void GameCenterCallsEndUnauthenticated()
		{
			TestEnv.Reset();
			// Login ends unauthenticated: IsLogInDone is true even though authentication failed,
			// and the later achievement and score calls fail too.
			string login = Logs(() => CGameCenter.LogIn());
			Assert.True(CGameCenter.IsLogInDone());
			Assert.Contains("Authenticate fail", login);
			Assert.False(Social.localUser.authenticated);
			Assert.False(CGameCenter.OpenAchievement());
			Assert.Contains("report score fail", Logs(() => CGameCenter.ReportScore(10)));
		}

		[Fact]
		public void PushRegistrationHandsOverTheToken()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			string given = null, got = null;
			Action<string> record = id => given = id;
			// The recorder is removed in finally so the static event does not keep it for later
			// tests.
			Prime31.GoogleCloudMessagingManager.registrationSucceededEvent += record;
			try { NotificationUtil.ServerNotification(token => got = token); }
			finally { Prime31.GoogleCloudMessagingManager.registrationSucceededEvent -= record; }
			// After two frames registration has completed, and the token passed to the callback
			// equals the one the event carried.
			TestEnv.Frames(2);
			Assert.False(string.IsNullOrEmpty(given));
			Assert.Equal(given, got);
		}

		[Fact]
		public void DebugSwitchesAnswerFromTheirFiles()
		{
			TestEnv.Reset();
			// The answers come from the repository's debug config files: login_get is listed and
			// heart_beat is not.
			Assert.True(DebugCommand.IsDebugCommand("login_get"));
			Assert.False(DebugCommand.IsDebugCommand("heart_beat"));
			Assert.True(DebugJson.LoadLocalJson("account_user_node"));
			Assert.False(DebugJson.LoadLocalJson("op_new_maintain"));
			// Before AddDebugTable only account_user_node is listed; after it, op_new_maintain
			// loads too.
			Assert.Equal(new[] { "account_user_node" }, DebugJson.GetDebugTableList().ToArray());
			DebugJson.AddDebugTable("op_new_maintain");
			Assert.True(DebugJson.LoadLocalJson("op_new_maintain"));

			// A config that is not a table counts no command, and is read again on the next call.
			typeof(DebugCommand).GetField("m_local_table_set", System.Reflection.BindingFlags.NonPublic |
				System.Reflection.BindingFlags.Static).SetValue(null, null);
			string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "Assets/Resources/Config"));
			File.WriteAllText(Path.Combine(root, "Assets/Resources/Config/DebugCommand.json"), "[1]");
			Directory.SetCurrentDirectory(root);
			try { Assert.False(DebugCommand.IsDebugCommand("login_get")); }
			finally { Directory.SetCurrentDirectory(TestEnv.Root); }
			// Back in the repository root, the real config is read again and login_get counts once
			// more.
			Assert.True(DebugCommand.IsDebugCommand("login_get"));
		}

		[Fact]
		public void DebugInfoShowsInactiveDrawCallsOutsideRelease()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			Assert.False(Const.IS_RELEASE);
			// NGUI's panels fill the draw call lists as they render; nothing renders here, so the test does.
			Func<string, UIDrawCall> call = name => new GameObject(name).AddComponent<UIDrawCall>();
			UIDrawCall.activeList.Add(call("shown"));
			foreach (string name in new[] { "shown", "hidden", "hidden", "idle" }) UIDrawCall.inactiveList.Add(call(name));
			try
			{
				GameObject debug = new GameObject("debug");
				debug.AddComponent<DebugInfo>();
				TestEnv.Frames(2);
				// A name also active is skipped, a repeated one is shown once, rows follow the list index.
				Assert.Equal(new[] { "hidden", "idle" }, GUI.Drawn.Select(d => d.text).ToArray());
				// Rows start at 3/20 of the screen height plus 45 and step 45 per list index:
				// "hidden" at index 1 sits at top+45, and "idle" at index 3 at top+135.
				int top = Screen.height * 3 / 20 + 45;
				Assert.Equal(new[] { top + 45f, top + 135f }, GUI.Drawn.Select(d => d.rect.y).ToArray());

				UnityEngine.Object.DestroyImmediate(debug);
				Const.IS_RELEASE = true;
				// With IS_RELEASE true, the new component compares equal to null at once, so it is
				// already destroyed and draws nothing.
				Assert.True(new GameObject("release").AddComponent<DebugInfo>() == null);
				TestEnv.Frames(1);
				Assert.Empty(GUI.Drawn);
			}
			finally
			{
				Const.IS_RELEASE = false;
				// The draw call lists are static; clearing them keeps these objects out of later
				// tests.
				UIDrawCall.activeList.Clear();
				UIDrawCall.inactiveList.Clear();
			}
		}

		[Fact]
		public void LuaTestMenuParsesItemBinData()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			new GameObject("menu").AddComponent<LuaTest>();
			// Each press is followed by a frame in which the menu handles it; the parsed item is
			// logged as "+++++++" followed by its JSON.
			Facebook.Unity.Example.MenuBase.Press("Init Bin Data");
			TestEnv.Frames(1);
			Facebook.Unity.Example.MenuBase.Press("Bin Data");
			Assert.Contains("+++++++{\"id\":1}", Logs(() => TestEnv.Frames(1)));
		}

		[Fact]
		public void TestLuaClientRunsMainLua()
		{
			TestEnv.Reset();
			TestLuaClient client = new GameObject("lua").AddComponent<TestLuaClient>();
			// Adding the component makes it LuaClient.Instance, and the main state defines a Main
			// function, whose handle is disposed after the check.
			Assert.Same(client, LuaClient.Instance);
			LuaInterface.LuaFunction main = LuaClient.GetMainState().GetFunction("Main");
			Assert.NotNull(main);
			main.Dispose();
		}
	}
}
