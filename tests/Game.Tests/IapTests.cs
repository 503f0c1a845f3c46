/*
 * Drives in-app purchases end to end. Start resets the store and billing flags, starts the game
 * and, by default, a GameServer.Server that NetSocket connects to. Buy starts a purchase and runs
 * frames until IapPurchase reports it finished, then returns its error code. ServerFails drops a
 * JSON file into the server's data folder so that a command replies with a given ret_code, and
 * Sent counts the requests the server received for a command. The static billing flags are shared
 * by every test, so both Start and Dispose reset them.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Prime31;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>In-app purchase: the store init at start, buying gems through the billing stand-in (unpaid unless the
	/// test pays), the journal iap_info.txt, and the iap server stand-in for gem_recharge / operate_gem_recharge.</summary>
	public class IapTests : IDisposable
	{
		/// <summary>
		/// Stays null after Start(false); Dispose checks for that.
		/// </summary>
		GameServer.Server m_server;
		string m_data;

		/// <summary>Starts the game from a fresh store state; with a server, connects the game socket to it.</summary>
		void Start(bool with_server = true)
		{
			m_data = TestEnv.Reset();
			IapUtil.Clear();
			GoogleIAB.s_test_pay = false;
			GoogleIAB.s_test_cancel = false;
			TestEnv.StartGame();
			if (!with_server) return;
			m_server = new GameServer.Server(Path.Combine(m_data, "server-data"));
			m_server.Start();
			// s_socket_url is "host:port"; the two parts become the Connect arguments.
			string[] addr = Const.s_socket_url.Split(':');
			NetSocket.Connect(addr[0], int.Parse(addr[1]));
			// Fails the test if the socket has not connected within the default 3 seconds.
			FramesUntil(NetSocket.IsConnected);
		}

		public void Dispose()
		{
			GoogleIAB.s_test_pay = false;
			GoogleIAB.s_test_cancel = false;
			if (m_server != null) m_server.Dispose();
			NetSocket.DisConnect();
		}

		/// <summary>Marks the iap server's reply to a command as failing with ret_code (0: no mark).</summary>
		void ServerFails(string command, int ret_code)
		{
			// One file per command, at <DataDir>/iap/<command>.json; the directory must exist
			// before the write, and deleting a file that is not there does not throw.
			string file = Path.Combine(m_server.DataDir, "iap", command + ".json");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			if (ret_code == 0) File.Delete(file);
			else File.WriteAllText(file, "{\"ret_code\":" + ret_code + "}");
		}

		static void FramesUntil(Func<bool> done, float seconds = 3f)
		{
			// Uses realtimeSinceStartup, which is wall time, so Time.timeScale does not shorten
			// the wait. Each pass runs one frame and sleeps 5 ms, giving the socket and server
			// threads time to answer.
			float end = Time.realtimeSinceStartup + seconds;
			while (!done() && Time.realtimeSinceStartup < end) { TestEnv.Frames(1); Thread.Sleep(5); }
			Assert.True(done(), "condition not reached in " + seconds + "s");
		}

		static int Buy(string product_id)
		{
			// The fixed arguments show up in gem_recharge: 7 as key1, 12 as key4, 3 as key5 and
			// 10001 as user_id.
			IapPurchase.AsyncPurchase(product_id, 12, 3, false, 10001, 7);
			FramesUntil(IapPurchase.GetLastPurchaseStatus);
			return IapPurchase.GetLastErrorCode();
		}

		/// <summary>
		/// Counts every request received, failed replies included.
		/// </summary>
		int Sent(string command) { return m_server.Requests.Count(r => r.Command == command); }

		[Fact]
		public void StoreInitListsProductsAndMapsPacksToGems()
		{
			Start(false);
			FramesUntil(IapPurchase.GetInitOver);

			Assert.True(IapPurchase.CanPurchase());
			Assert.Equal("US$0.99", IapUtil.GetProductFormattedPrice("10gems6"));
			Assert.Equal("US$99.99", IapUtil.GetProductFormattedPrice("1600gems6"));
			// "5gems6" gives "0" instead of a formatted price.
			Assert.Equal("0", IapUtil.GetProductFormattedPrice("5gems6"));
			// The lookup matches exact gem counts: 2500 gives 240gems6 and 100 gives 10gems6,
			// while 300 matches no pack and gives null.
			Assert.Equal("240gems6", IapUtil.GetProductByGems(2500).productIdentifier);
			Assert.Equal("10gems6", IapUtil.GetProductByGems(100).productIdentifier);
			Assert.Null(IapUtil.GetProductByGems(300));
			Assert.Equal(7500, IapUtil.GetGemByProductId("665gems6"));
			Assert.Equal(100, IapUtil.GetGemByProductId("10gems6"));
			Assert.Equal(0, IapUtil.GetGemByProductId("pack"));
		}

		[Fact]
		public void StoreInitRunsAgainAfterBillingWasNotSupported()
		{
			Start(false);
			FramesUntil(IapPurchase.GetInitOver);
			// With no product list, Init queries the store again instead of reusing the first
			// result.
			IapUtil.m_product_list = null;	// no products yet, as before the first query
			Action supported = GoogleIABManager.billingSupportedEvent;
			// During this Init, the supported callback raises the not-supported event instead. The
			// finally block restores the original handler so the second Init and other tests see
			// normal billing.
			GoogleIABManager.billingSupportedEvent = () => GoogleIABManager.billingNotSupportedEvent("account not ready");
			try { IapUtil.Init(); }
			finally { GoogleIABManager.billingSupportedEvent = supported; }
			Assert.False(GoogleIAB.isBillingSupported());

			// The same Init, run with the real handler, now turns billing on.
			IapUtil.Init();
			Assert.True(GoogleIAB.isBillingSupported());
			Assert.True(IapPurchase.CanPurchase());
		}

		[Fact]
		public void UnpaidOrCanceledPurchaseSendsNothing()
		{
			Start();
			// Without payment the purchase ends with 10104; with the cancel flag it ends with
			// 10110. Neither sends a request or leaves a journal entry.
			Assert.Equal(10104, Buy("100gems6"));
			GoogleIAB.s_test_cancel = true;
			Assert.Equal(10110, Buy("100gems6"));

			Assert.Equal(0, Sent("gem_recharge"));
			Assert.Equal(string.Empty, IapUtil.GetIapBoughtBrief(5));
		}

		[Fact]
		public void PaidPurchaseIsJournaledSentAndCleared()
		{
			Start();
			string journal_at_send = null;
			Func<GameServer.Request, GameServer.Reply> recharge = m_server.Handlers["gem_recharge"];
			// Wraps the server handler to read the journal when the request arrives, which shows
			// the record is written before the send.
			m_server.Handlers["gem_recharge"] = r => { journal_at_send = IapUtil.GetIapBoughtBrief(5); return recharge(r); };
			GoogleIAB.s_test_pay = true;
			Assert.Equal(0, Buy("240gems6"));

			GameServer.Request sent = m_server.Requests.Single(r => r.Command == "gem_recharge");
			Assert.Equal("iap", sent.Endpoint);
			// 240gems6 is worth 2500 gems, and that count goes out as key0.
			Assert.Equal("2500", sent.Params["key0"]);
			Assert.Equal("7", sent.Params["key1"]);
			Assert.Equal("12", sent.Params["key4"]);
			Assert.Equal("3", sent.Params["key5"]);
			Assert.Equal("240gems6", sent.Params["item_id"]);
			Assert.Equal("10001", sent.Params["user_id"]);
			Assert.Equal("1", sent.Params["is_sand_box"]);
			Assert.Contains("gem:2500,trans_id:\"" + sent.Params["purchase_token"] + "\",product:\"240gems6\",project:3", journal_at_send);
			// After the server accepts, the journal entry and the recent local record are both
			// cleared.
			Assert.Equal(string.Empty, IapUtil.GetIapBoughtBrief(5));
			Assert.Equal(string.Empty, IapPurchase.GetRecentLocalIap());
		}

		[Fact]
		public void FailedSendIsKeptAndRetriedUntilServerAnswers()
		{
			Start();
			// gem_recharge now replies with 10000, so the purchase ends with 10105 but keeps its
			// journal entry and local record.
			ServerFails("gem_recharge", 10000);
			GoogleIAB.s_test_pay = true;
			Assert.Equal(10105, Buy("665gems6"));
			string token = m_server.Requests.Single(r => r.Command == "gem_recharge").Params["purchase_token"];
			Assert.Contains(token, IapUtil.GetIapBoughtBrief(1));
			Assert.NotEqual(string.Empty, IapPurchase.GetRecentLocalIap());

			// The IapGem starts at 0 and receives the gems a successful retry credits.
			IapGem gem = new IapGem(0);
			ServerFails("operate_gem_recharge", 10000);
			IapPurchase.AsyncDelayPurchase(gem);
			// Waits for the first retry to be sent and for the delay flag to clear. That retry
			// fails, so the record stays.
			FramesUntil(() => Sent("operate_gem_recharge") == 1 && !IapPurchase.m_is_delay_purchasing);
			Assert.Contains(token, IapUtil.GetIapBoughtBrief(1));

			// Removing the mark lets the second retry succeed. It sends the same token, credits
			// 7500 for 665gems6 and empties the journal.
			ServerFails("operate_gem_recharge", 0);
			IapPurchase.AsyncDelayPurchase(gem);
			FramesUntil(() => Sent("operate_gem_recharge") == 2 && !IapPurchase.m_is_delay_purchasing);
			Assert.Equal(token, m_server.Requests.Last(r => r.Command == "operate_gem_recharge").Params["purchase_token"]);
			Assert.Equal(7500, gem.m_gem_num);
			Assert.Equal(string.Empty, IapUtil.GetIapBoughtBrief(1));
		}

		[Fact]
		public void StoredRecordRetriesWithItsToken()
		{
			Start();
			IapPurchase.IapLocalBrief rcd = new IapPurchase.IapLocalBrief();
			// A record written by hand at SEND_SERVER_BEGIN, as if the app stopped before the
			// server answered; the retry must send its stored token.
			rcd.m_transaction_id = rcd.m_receipt = rcd.m_purchase_token = "123456789012345678901234";
			rcd.m_package_name = "com.game.app";
			rcd.m_product_id = "10gems6";
			rcd.m_gem_num = 100;
			rcd.m_step = (int)IapPurchase.IAP_PURCHASE_STEP.SEND_SERVER_BEGIN;
			IapPurchase.RecordLocalData(rcd);
			IapPurchase.AsyncDelayPurchase(new IapGem(0));
			FramesUntil(() => Sent("operate_gem_recharge") == 1 && !IapPurchase.m_is_delay_purchasing);

			GameServer.Request sent = m_server.Requests.Single(r => r.Command == "operate_gem_recharge");
			Assert.Equal("123456789012345678901234", sent.Params["purchase_token"]);
		}

		[Fact]
		public void RetryRefusedByServerDropsRecord()
		{
			Start();
			ServerFails("gem_recharge", 10000);
			GoogleIAB.s_test_pay = true;
			Buy("10gems6");
			Buy("50gems6");
			IapGem gem = new IapGem(0);
			// Two failed purchases are journaled, then the retry gets GameServer.Iap.INVALID. One
			// request is sent, no gems are credited, the first-bought record (10gems6) is dropped
			// and 50gems6 stays.
			ServerFails("operate_gem_recharge", GameServer.Iap.INVALID);
			IapPurchase.AsyncDelayPurchase(gem);
			FramesUntil(() => Sent("operate_gem_recharge") == 1 && !IapPurchase.m_is_delay_purchasing);

			Assert.Equal(0, gem.m_gem_num);
			string left = IapUtil.GetIapBoughtBrief(5);
			Assert.DoesNotContain("10gems6", left);
			Assert.Contains("50gems6", left);
		}
	}
}
