/*
 * Runs HTTP and socket requests against an in-process GameServer and checks both what the client's
 * database holds and what the server recorded. Start resets the environment, writes each
 * endpoint/command reply as a JSON file in a fresh data folder, starts the game, then starts the
 * server. Dispose stops the server and disconnects the socket so the next test can connect again.
 * FramesUntil steps frames with short sleeps until a condition holds or a real-time limit passes,
 * then asserts it. ConnectAndLogin uses FramesUntil to open the socket and finish login_get before
 * a socket test goes on.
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
	/// <summary>Requests over HTTP and the game socket against the server stand-in (stubs/GameServer), in-process.</summary>
	public class NetTests : IDisposable
	{
		GameServer.Server m_server;

		/// <summary>Starts the game, then the server on a data folder holding the given "endpoint/command" replies.</summary>
		GameServer.Server Start(params string[] files_and_json)
		{
			// files_and_json alternates name and JSON, so it needs an even count;
			// "server/get_user" becomes server/get_user.json under the data folder.
			string data = Path.Combine(TestEnv.Reset(), "server-data");
			for (int i = 0; i < files_and_json.Length; i += 2)
			{
				string file = Path.Combine(data, files_and_json[i] + ".json");
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, files_and_json[i + 1]);
			}
			TestEnv.StartGame();
			m_server = new GameServer.Server(data);
			m_server.Start();
			return m_server;
		}

		public void Dispose()
		{
			if (m_server != null) m_server.Dispose();
			NetSocket.DisConnect();
		}

		static void FramesUntil(Func<bool> done, float seconds = 3f)
		{
			float end = Time.realtimeSinceStartup + seconds;
			while (!done() && Time.realtimeSinceStartup < end) { TestEnv.Frames(1); Thread.Sleep(5); }
			// The condition is checked once more after the loop, so a timeout fails with the
			// message rather than returning quietly.
			Assert.True(done(), "condition not reached in " + seconds + "s");
		}

		static string Text(byte[] data) { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); }

		void ConnectAndLogin()
		{
			// s_socket_url holds host:port; the split gives the host and the port to parse.
			string[] addr = Const.s_socket_url.Split(':');
			NetSocket.Connect(addr[0], int.Parse(addr[1]));
			FramesUntil(NetSocket.IsConnected);
			NetReq login = new NetReq(Const.s_server_url, "login_get");
			NetSocketProtocol.AddRequest(login);
			FramesUntil(() => login.isDone);
			Assert.Equal(0, login.m_err_code);
		}

		[Fact]
		public void HttpRequestTablesReachDatabase()
		{
			// Each table in the reply is stored in Database under its name as JSON text; a string
			// value such as "hi" is stored without its quotes.
			var server = Start("server/get_user", "{\"tables\":{\"user_info\":{\"gem\":5},\"note\":\"hi\"}}");
			NetReq req = new NetReq(Const.s_server_url, "get_user");
			req.AddParam("name", "a b&c");
			// The null parameter reaches the server as an empty string, and "a b&c" arrives
			// intact, so escaping round-trips.
			req.AddParam("note", null);
			NetHttpProtocol.AddRequest(req);
			FramesUntil(() => req.isDone);

			Assert.Equal(0, req.m_err_code);
			Assert.Equal("{\"gem\":5}", Text(Database.GetTable("user_info").m_data));
			Assert.Equal("hi", Text(Database.GetTable("note").m_data));
			GameServer.Request got = server.Requests.Single(r => r.Command == "get_user");
			Assert.Equal("server", got.Endpoint);
			Assert.Equal("a b&c", got.Params["name"]);
			Assert.Equal("", got.Params["note"]);
		}

		[Fact]
		public void HttpErrorsKeepTablesOut()
		{
			var server = Start("server/refused", "{\"ret_code\":7,\"tables\":{\"user_info\":\"x\"}}");
			// A handler that returns null sends no reply, so the second request can only end
			// through its 0.5 s time-out.
			server.Handlers["silent"] = r => null;
			NetReq refused = new NetReq(Const.s_server_url, "refused", 1);
			NetReq silent = new NetReq(Const.s_server_url, "silent", 2);
			silent.m_time_out = 0.5f;
			NetHttpProtocol.AddRequest(refused);
			NetHttpProtocol.AddRequest(silent);
			FramesUntil(() => refused.isDone && silent.isDone);

			// A non-zero ret_code becomes the request's error code, and the reply's tables are not
			// stored.
			Assert.Equal(7, refused.m_err_code);
			Assert.Null(BinDatabase.GetTable("user_info"));
			Assert.Equal(NetHttpProtocol.NET_ERR, silent.m_err_code);
			Assert.True(silent.m_is_time_out);
		}

		[Fact]
		public void SocketLoginAppliesTablesAndAnnouncesThem()
		{
			Start("server/login_get", "{\"uid\":10001,\"sid\":3,\"tables\":{\"user_info\":{\"lv\":2}}}");
			int announced = 0;
			Callback<Hashtable> on_update = p => announced++;
			// The user_info table in the login reply fires the update message exactly once. The
			// listener is removed in finally so later tests do not count it.
			MsgManager.AddListener("data:action_user_info_update", on_update);
			try { ConnectAndLogin(); }
			finally { MsgManager.RemoveListener("data:action_user_info_update", on_update); }

			Assert.Equal(1, announced);
			Assert.Equal(10001, BinDatabase.UserId);
			Assert.Equal(3, BinDatabase.ServerId);
			Assert.Equal("{\"lv\":2}", Text(Database.GetTable("user_info").m_data));
		}

		[Fact]
		public void DbUpdatedPushAppliesCompressedTables()
		{
			// The pushed reply is flagged compress, and the client still stores bag as plain JSON
			// text once it arrives.
			var server = Start("push/db_updated", "{\"service_type\":2008,\"compress\":true,\"tables\":{\"bag\":[1,2,3]}}");
			ConnectAndLogin();
			server.Push(server.Load("push", "db_updated"));
			FramesUntil(() => BinDatabase.GetTable("bag") != null);
			Assert.Equal("[1,2,3]", Text(Database.GetTable("bag").m_data));
		}

		[Fact]
		public void TimedOutSocketRequestIgnoresLateReply()
		{
			var server = Start("server/slow", "{\"tables\":{\"late\":\"x\"}}");
			// The reply comes after 800 ms, well past the request's 0.3 s time-out.
			server.Handlers["slow"] = r => { Thread.Sleep(800); return server.Load("server", "slow"); };
			string[] addr = Const.s_socket_url.Split(':');
			NetSocket.Connect(addr[0], int.Parse(addr[1]));
			FramesUntil(NetSocket.IsConnected);
			NetReq req = new NetReq(Const.s_server_url, "slow");
			req.m_time_out = 0.3f;
			NetSocketProtocol.AddRequest(req);
			FramesUntil(() => req.isDone);
			Assert.Equal(NetHttpProtocol.NET_ERR, req.m_err_code);

			// Another second of frames lets the late reply arrive; the error code stays, and the
			// reply's table is not stored.
			float end = Time.realtimeSinceStartup + 1f;
			while (Time.realtimeSinceStartup < end) { TestEnv.Frames(1); Thread.Sleep(5); }
			Assert.Equal(NetHttpProtocol.NET_ERR, req.m_err_code);
			Assert.Null(BinDatabase.GetTable("late"));
		}

		[Fact]
		public void HeartbeatGoesOutAfterIdleTime()
		{
			var server = Start("server/login_get", "{\"uid\":10001,\"sid\":1}");
			ConnectAndLogin();
			// LoginOver must be set for heartbeats. With a 0.5 s interval, one beat goes out, none
			// follows in the next 0.25 s, and then a second one arrives.
			BinDatabase.LoginOver = true;
			Manager.GetManagerObj().GetComponent<NetSocketHeartbeat>().Init(0.5f);
			Func<int> beats = () => server.Requests.Count(r => r.Command == "heart_beat");
			FramesUntil(() => beats() == 1);
			float idle = Time.realtimeSinceStartup + 0.25f;
			while (Time.realtimeSinceStartup < idle) { TestEnv.Frames(1); Thread.Sleep(5); }
			Assert.Equal(1, beats());
			FramesUntil(() => beats() == 2);
			// Every heartbeat goes out with the Connection_BeginSocket service type.
			Assert.All(server.Requests.Where(r => r.Command == "heart_beat"),
				r => Assert.Equal((int)client_netio_protocol.SERVICES_TYPE.Connection_BeginSocket, r.ServiceType));
		}

		[Fact]
		public void ClientReconnectsAfterServerDropsLink()
		{
			var server = Start("server/login_get", "{\"uid\":10001,\"sid\":1}");
			ConnectAndLogin();
			BinDatabase.LoginOver = true;
			// The server closes the link; with LoginOver set, the client then reconnects by
			// itself.
			server.DropClients();
			FramesUntil(() => !NetSocket.IsConnected());
			// After reconnecting, the client fetches its data again (login_get with refresh type 1).
			FramesUntil(() => server.Requests.Any(r => r.Command == "login_get" && r.Params["rtype"] == "1"), 5f);
			Assert.True(NetSocket.IsConnected());
		}
	}
}
