/*
 * Tests for the maintenance window, which opens when the op_new_maintain table is stored and
 * announced. The table arrives either from a local test server answering a getdata request, or
 * from Arrive, which stores it and then broadcasts the update. The helpers find the window under
 * WindowManager.s_root, read the visibility and labels of its children, and step frames until a
 * condition holds. Status 2 shows the must-update tab and status 3 the normal tab. The window pool
 * and the camera layers are also checked at their limits. Each test starts from TestEnv.Reset, and
 * the static flags, Time.timeScale and Console.Out are set back after use.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Windows as plugins: "data:action_op_new_maintain_update" -> MaintainCtl -> "Maintain:action_open" ->
	// BaseController.HandleAction -> WindowManager.GetPluginTrans (prefab, pool) -> WindowBaseCtl/ViewBase
	// (camera, layer, depth) -> MaintainView; clicks through UICamera.Notify -> OnClickHandle.
	public class WindowTests
	{
		static string Table(int status, string info, string url = "")
		{
			// Builds one op_new_maintain row as JSON text with begin and end times fixed at 0;
			// info and url are spliced in as they are.
			return "{\"status\":" + status + ",\"begin_time\":0,\"end_time\":0,\"app_url\":\"" + url + "\",\"maintain_info\":\"" + info + "\"}";
		}

		/// <summary>The table arriving as a reply would: stored, then announced.</summary>
		static void Arrive(int status, string info, string url = "")
		{
			// The table must be stored before the broadcast, because the broadcast carries only an
			// empty Hashtable and the listener has to find the data in BinDatabase.
			BinDatabase.AddTable("op_new_maintain", 0, Encoding.UTF8.GetBytes(Table(status, info, url)));
			MsgManager.Broadcast(MsgHelper.Action("data", "action_op_new_maintain_update"), new Hashtable());
		}

		static Transform Window()
		{
			// Returns null while the window has never been created, which is what the in-game test
			// relies on.
			return WindowManager.s_root.Find("Maintain_uiwindow");
		}

		static bool Shown(string name)
		{
			return Util.GetTrans(Window(), name).gameObject.activeSelf;
		}

		static string Text(string name)
		{
			return Util.GetTrans(Window(), name).GetComponent<UILabel>().text;
		}

		static void Until(Func<bool> done, double seconds = 5)
		{
			// The timeout is measured in real time, so a higher Time.timeScale lets more game time
			// pass within it.
			Stopwatch clock = Stopwatch.StartNew();
			while (!done() && clock.Elapsed.TotalSeconds < seconds) TestEnv.Frames(1);
			// Checks done once more, so a timeout fails the test and a condition met on the last
			// frame still passes.
			Assert.True(done());
		}

		[Fact]
		public void Status2FromServerOpensMustUpdateTabAndPollsUntilItEnds()
		{
			string dir = Path.Combine(TestEnv.Reset(), "server");
			Directory.CreateDirectory(Path.Combine(dir, "static"));
			string reply = Path.Combine(dir, "static", "getdata.json");
			// The reply file the server returns for getdata carries status 2, so the first answer
			// already opens the window.
			File.WriteAllText(reply, "{\"tables\":{\"op_new_maintain\":" + Table(2, "Update now") + "}}");
			using (Server server = new Server(dir))
			{
				server.Start();
				GameObject game = TestEnv.StartGame();
				NetSocket.Connect("127.0.0.1", 26001);
				NetReq req = new NetReq(Const.s_static_url, "getdata", 16);
				req.AddParam("key0", "new_maintain");
				// Sends the same kind of request that the window's poll later repeats, which is
				// what asked counts.
				NetSocketProtocol.AddRequest(req);

				Until(() => WindowManager.GetAtive("Maintain"));
				Assert.True(Shown("must_update_tab"));
				Assert.False(Shown("recommend_update_tab"));
				Assert.False(Shown("normal_tab"));
				Assert.Equal("Update now", Text("updating_desc"));
				Assert.Equal(LoginModel.GetLoginAccountLabel(16022), Text("title_lb"));
				// Guards against a lookup that returns empty text, which would also pass the
				// equality check above.
				Assert.NotEqual(string.Empty, Text("title_lb"));

				// The poll asks the static server again while the status stays 2.
				Func<int> asked = () => server.Requests.Count(r => r.Command == "getdata" && r.Params["key0"] == "new_maintain");
				Time.timeScale = 20;
				float opened = Time.time;
				// Three requests means the first one plus at least two polls.
				Until(() => asked() >= 3);
				// The three requests must span at least 10 seconds of game time; at timeScale 20
				// that takes about half a second of real time.
				Assert.True(Time.time - opened >= 10);
				Assert.True(WindowManager.GetAtive("Maintain"));

				// Once the server no longer says 2, the next check reloads the game.
				// Written aside and moved in, so the server never reads a half-written file.
				File.WriteAllText(reply + ".tmp", "{\"tables\":{\"op_new_maintain\":" + Table(0, "") + "}}");
				File.Move(reply + ".tmp", reply, true);
				GameObject helper = Manager.GetManagerObj();
				// A destroyed Unity object compares as false, so this waits until the reload has
				// destroyed the old manager object.
				Until(() => !helper);
				Time.timeScale = 1;
				// After the reload a new manager object exists and the window is gone.
				Assert.NotNull(Manager.GetManagerObj());
				Assert.False(WindowManager.GetAtive("Maintain"));
			}
		}

		[Fact]
		public void Status3ShowsNormalTabAndOkOpensStoreUrl()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			Arrive(3, "Back soon", "market://details?id=game");
			TestEnv.Frames(2);

			Assert.True(WindowManager.GetAtive("Maintain"));
			Assert.True(Shown("normal_tab"));
			Assert.False(Shown("must_update_tab"));
			Assert.Equal("Back soon", Text("normal_desc"));
			Assert.Equal(LoginModel.GetLoginAccountLabel(16023), Text("Label"));

			TextWriter stdout = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				UICamera.Notify(Util.GetTrans(Window(), "ok_btn").gameObject, "OnClick", null);
				TestEnv.Frames(2);
			}
			finally { Console.SetOut(stdout); }
			// In the test environment, opening the URL shows up as this line on the console.
			Assert.Contains("Application.OpenURL: market://details?id=game", log.ToString());
			Assert.True(WindowManager.GetAtive("Maintain"));
		}

		[Fact]
		public void OkClickClosesWindowAndGivesCameraAndLayerBack()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			Const.IS_IN_GAME = true;
			Arrive(2, "in game");
			TestEnv.Frames(2);
			// While IS_IN_GAME is true, the broadcast creates no window at all.
			Assert.Null(Window());
			Const.IS_IN_GAME = false;

			Arrive(2, "Update now");
			TestEnv.Frames(2);
			Transform window = Window();
			Assert.True(window.gameObject.activeSelf);
			Camera camera = window.Find("UICamera").GetComponent<Camera>();
			Assert.Equal(UICameraManeger.CAMERA_BEGIN_LAYER, window.gameObject.layer);
			Assert.Equal(1 << UICameraManeger.CAMERA_BEGIN_LAYER, camera.cullingMask);
			// The first window takes the first camera layer; its camera culls only that layer and
			// draws at LAYER_BASIC + 100.
			Assert.Equal(Const.LAYER_BASIC + 100, (int)camera.depth);
			Assert.NotNull(UICameraManeger.GetInstance().GetUICameraByWindow("Maintain_uiwindow"));

			UICamera.Notify(window.Find("maintain_pop_page/ok_btn").gameObject, "OnClick", null);
			TestEnv.Frames(2);
			Assert.False(window.gameObject.activeSelf);
			// Closing the window also drops its camera registration, which frees its layer.
			Assert.Null(UICameraManeger.GetInstance().GetUICameraByWindow("Maintain_uiwindow"));

			// Opened again, the pooled window is reused and gets the freed layer back.
			Arrive(2, "Update now");
			TestEnv.Frames(2);
			Assert.Same(window, Window());
			Assert.True(window.gameObject.activeSelf);
			Assert.Equal(UICameraManeger.CAMERA_BEGIN_LAYER, window.gameObject.layer);
		}

		[Fact]
		public void WindowOpensAfterLogin()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			// LoginOver is static, so finally clears it even when the assert fails.
			BinDatabase.LoginOver = true;
			try
			{
				Arrive(3, "after login");
				TestEnv.Frames(2);
				Assert.True(WindowManager.GetAtive("Maintain"));
			}
			finally { BinDatabase.LoginOver = false; }
		}

		[Fact]
		public void PoolKeepsSevenWindowsAndFreesInactiveOnes()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			Transform[] windows = new Transform[WindowManager.MAX_WINDOW_NUM + 1];
			for (int i = 0; i < windows.Length; i++)
			{
				if (i == windows.Length - 1)
				{
					// Making the first window inactive just before the overflowing add lets the
					// pool drop it.
					windows[0].gameObject.SetActive(false);
				}
				GameObject go = new GameObject("W" + i + WindowManager.WINDOW_END);
				go.AddComponent<WindowBaseView>();
				go.transform.parent = WindowManager.s_root;
				WindowManager.s_window_pool.AddObject(go.name, go.transform);
				windows[i] = go.transform;
			}
			Assert.Equal(WindowManager.MAX_WINDOW_NUM, WindowManager.s_window_pool.GetObjectSize());
			// Adding window MAX_WINDOW_NUM + 1 destroyed the inactive first window and removed its
			// key.
			Assert.False(windows[0]);
			Assert.False(WindowManager.s_window_pool.ContainsKey("W0_uiwindow"));
			for (int i = 1; i < windows.Length; i++) Assert.True(windows[i]);

			// With every pooled window open, none is dropped.
			GameObject extra = new GameObject("X" + WindowManager.WINDOW_END);
			extra.AddComponent<WindowBaseView>();
			// The extra window is added while every pooled window is active, so the pool grows to
			// MAX_WINDOW_NUM + 1.
			WindowManager.s_window_pool.AddObject(extra.name, extra.transform);
			Assert.Equal(WindowManager.MAX_WINDOW_NUM + 1, WindowManager.s_window_pool.GetObjectSize());
		}

		[Fact]
		public void WindowLayersStayInRangeAndAreReused()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			UICameraManeger cameras = UICameraManeger.GetInstance();
			// Asks for one window more than there are layers from CAMERA_BEGIN_LAYER to
			// CAMERA_END_LAYER.
			Transform[] windows = new Transform[UICameraManeger.CAMERA_END_LAYER - UICameraManeger.CAMERA_BEGIN_LAYER + 1];
			CameraQueueObj[] taken = new CameraQueueObj[windows.Length];
			for (int i = 0; i < windows.Length; i++)
			{
				windows[i] = new GameObject("L" + i + WindowManager.WINDOW_END).transform;
				windows[i].parent = WindowManager.s_root;
				taken[i] = cameras.GetCamera(windows[i], true);
			}
			for (int i = 0; i < windows.Length - 1; i++) Assert.Equal(UICameraManeger.CAMERA_BEGIN_LAYER + i, taken[i].m_layer);
			// The layers handed out run up to 31, so the request after the last layer gets -1.
			Assert.Equal(31, taken[windows.Length - 2].m_layer);
			Assert.Equal(-1, taken[windows.Length - 1].m_layer);

			// Returning the camera of window 3 frees layer CAMERA_BEGIN_LAYER + 3 for the next
			// request.
			Assert.True(cameras.ReturnWindowCamera(windows[3]));
			GameObject next = new GameObject("N" + WindowManager.WINDOW_END);
			Assert.Equal(UICameraManeger.CAMERA_BEGIN_LAYER + 3, cameras.GetCamera(next.transform, true).m_layer);
			// asked again, a registered window keeps its layer and takes no other
			Assert.Equal(UICameraManeger.CAMERA_BEGIN_LAYER + 3, cameras.GetCamera(next.transform, true).m_layer);
		}
	}
}
