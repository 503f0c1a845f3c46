/*
 * Tests of account login, saved account and settings, per-user config and language-chosen login
 * texts, run against a local GameServer.Server. StartWithServer resets the environment and starts
 * the game before the server, and returns the data folder that Reset gave. Restart reruns Reset
 * and StartGame with persistentDataPath pointed back at that folder, so a test can check what the
 * earlier run saved. Send queues a request on NetHttpProtocol and pumps frames until it finishes.
 * Dispose stops the server when a test started one.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Account login against the server stand-in's account data (stubs/GameServer/data/account_sys),
	/// the saved account and settings in aoe_config.json, and the login texts of Config/.</summary>
	public class AccountTests : IDisposable
	{
		/// <summary>
		/// Set only by StartWithServer, so it stays null in tests that run without the server;
		/// Dispose checks for that.
		/// </summary>
		GameServer.Server m_server;

		public void Dispose()
		{
			if (m_server != null) m_server.Dispose();
		}

		/// <summary>
		/// The game is started before the server, and the returned data folder is what Restart
		/// needs to reopen the same saved files.
		/// </summary>
		string StartWithServer()
		{
			string data = TestEnv.Reset();
			TestEnv.StartGame();
			m_server = new GameServer.Server();
			m_server.Start();
			return data;
		}

		/// <summary>A new start on the same data folder.</summary>
		static void Restart(string data)
		{
			// Reset returns a data folder of its own, so persistentDataPath is set back to the
			// earlier one afterwards, before StartGame reads the saved files.
			TestEnv.Reset();
			Application.persistentDataPath = data;
			TestEnv.StartGame();
		}

		/// <summary>
		/// Runs a frame and sleeps 5 ms per pass until the request is done or 3 s of real time
		/// pass; a timeout fails the assert. The same request is returned so callers can read
		/// m_err_code.
		/// </summary>
		static NetReq Send(NetReq req)
		{
			NetHttpProtocol.AddRequest(req);
			float end = Time.realtimeSinceStartup + 3f;
			while (!req.isDone && Time.realtimeSinceStartup < end) { TestEnv.Frames(1); Thread.Sleep(5); }
			Assert.True(req.isDone);
			return req;
		}

		[Fact]
		public void LoginOfKnownAccountGivesItsRid()
		{
			StartWithServer();
			NetReq req = Send(AccountLoginModel.RequestLogin("player@example.com", "secret1"));
			Assert.Equal(0, req.m_err_code);
			// The rid comes from the login reply that Send just finished.
			Assert.Equal("100001", AccountLoginModel.ParseAccountRid());
		}

		[Fact]
		public void WrongPasswordAndUnknownEmailGiveServerCodes()
		{
			StartWithServer();
			NetReq wrong = Send(AccountLoginModel.RequestLogin("player@example.com", "secret2"));
			NetReq unknown = Send(AccountLoginModel.RequestForgetPassword("nobody@example.com"));
			NetReq known = Send(AccountLoginModel.RequestForgetPassword("player@example.com"));

			// 1002 and 1001 are the server's codes for a wrong password and an unknown email; a
			// known email asking for a new password gets 0.
			Assert.Equal(1002, wrong.m_err_code);
			Assert.Equal(1001, unknown.m_err_code);
			Assert.Equal(0, known.m_err_code);
			// No successful login happened in this test, so no rid can be parsed and the result is
			// empty.
			Assert.Equal(string.Empty, AccountLoginModel.ParseAccountRid());
			Assert.Equal("Wrong password", LoginModel.GetAccountErrLabel(wrong.m_err_code));
			// Code 7 maps to the generic network error text.
			Assert.Equal("Network Error!\nPlease try later", LoginModel.GetAccountErrLabel(7));
		}

		[Fact]
		public void SavedAccountReadsBackAfterRestartAndReplaceClearsIt()
		{
			string data = StartWithServer();
			Send(AccountLoginModel.RequestLogin("player@example.com", "secret1"));
			AccountUtil.ModifyAccountField("player@example.com", "secret1");
			Restart(data);

			// The saved password is the uppercase hex MD5 of the password with "123!@#" appended,
			// here the hash of "secret1123!@#".
			string hash = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("secret1123!@#")));
			Assert.True(AccountUtil.HaveAccount());
			Assert.Equal("player@example.com", AccountUtil.AccountEmail);
			Assert.Equal(hash, AccountUtil.AccountPassword);
			Assert.Equal("100001", AccountUtil.AccountRid);
			Assert.False(AccountUtil.IsAccountReplace);

			// ReplaceAccount sets the replace flag and clears the saved account, and both survive
			// a restart.
			AccountUtil.ReplaceAccount();
			Restart(data);
			Assert.True(AccountUtil.IsAccountReplace);
			Assert.False(AccountUtil.HaveAccount());
			Assert.Equal(string.Empty, AccountUtil.AccountEmail);
		}

		[Fact]
		public void ChangedSettingSurvivesRestart()
		{
			string data = TestEnv.Reset();
			TestEnv.StartGame();
			Assert.True(ConfigUtil.GetBoolField(ConfigType.MusicOn));
			// Settings are written as JSONObject values; after the restart the saved false is read
			// back instead of the default true.
			ConfigUtil.ModifyField(ConfigType.MusicOn, new JSONObject(false));
			Restart(data);
			Assert.False(ConfigUtil.GetBoolField(ConfigType.MusicOn));

			// A file that is not a JSON object is replaced by the defaults.
			File.WriteAllText(Path.Combine(data, "aoe_config.json"), "[1,2]");
			Restart(data);
			Assert.True(ConfigUtil.GetBoolField(ConfigType.MusicOn));
			// The rewritten default file carries the MetaVersion key.
			Assert.Contains("\"MetaVersion\"", File.ReadAllText(Path.Combine(data, "aoe_config.json")));
		}

		[Fact]
		public void AnotherUserResetsPerUserKeys()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			// DRAGON_TRIAL_ATTACK is a per-user key: ResetUserConfig for the same UserId keeps its
			// 5.
			BinDatabase.UserId = 7;
			ConfigUtil.ResetUserConfig();
			ConfigUtil.ModifyField(ConfigType.DRAGON_TRIAL_ATTACK, new JSONObject(5));
			ConfigUtil.ModifyField(ConfigType.MusicOn, new JSONObject(false));

			ConfigUtil.ResetUserConfig();
			Assert.Equal(5, ConfigUtil.GetIntField(ConfigType.DRAGON_TRIAL_ATTACK));

			// A different UserId resets per-user keys to their defaults and records the new id in
			// LastUid, while MusicOn, not per-user, keeps its false.
			BinDatabase.UserId = 8;
			ConfigUtil.ResetUserConfig();
			Assert.Equal(0, ConfigUtil.GetIntField(ConfigType.DRAGON_TRIAL_ATTACK));
			Assert.Equal(8, ConfigUtil.GetIntField(ConfigType.LastUid));
			Assert.False(ConfigUtil.GetBoolField(ConfigType.MusicOn));
		}

		[Fact]
		public void LoginTextsFollowTheSystemLanguage()
		{
			Assert.Equal((int)LANGUAGE_TYPE.SPAIN, LoginModel.GetLangId(SystemLanguage.Spanish));
			Assert.Equal((int)LANGUAGE_TYPE.RUSSIAN, LoginModel.GetLangId(SystemLanguage.Russian));
			// Japanese has no language id of its own here and falls back to English.
			Assert.Equal((int)LANGUAGE_TYPE.ENGLISH, LoginModel.GetLangId(SystemLanguage.Japanese));

			TestEnv.Reset();
			Application.systemLanguage = SystemLanguage.German;
			// The finally puts English back even if StartGame throws, so later tests start in
			// English.
			try { TestEnv.StartGame(); }
			finally { Application.systemLanguage = SystemLanguage.English; }
			Assert.Equal((int)LANGUAGE_TYPE.GERMAN, ConfigUtil.GetIntField(ConfigType.LanguageId));
			Assert.Equal("Die Armee sammelt sich...", LoginModel.GetRandomLoginLoadingDesc());
			Assert.Equal("Wartung", LoginModel.GetLoginAccountLabel(16022));
			Assert.Equal("document_german.bytes.txt", LoginModel.GetCurDocName());

			// Changing LanguageId at run time switches the texts and document names without a
			// restart.
			ConfigUtil.ModifyField(ConfigType.LanguageId, new JSONObject((int)LANGUAGE_TYPE.CHINESE));
			Assert.Equal("集结军队...", LoginModel.GetRandomLoginLoadingDesc());
			Assert.Equal("sub_document_chinese.bytes.txt", LoginModel.GetCurSubDocName());

			// A language whose loading file is missing reads the English one.
			string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "Assets/Resources/Config"));
			File.WriteAllText(Path.Combine(root, "Assets/Resources/Config/loading_english.json"), "{ \"data\": [\"Loading...\"] }");
			// The temp tree holds only loading_english.json, and switching the current directory
			// to it makes the lookup see only that file; the finally restores TestEnv.Root.
			Directory.SetCurrentDirectory(root);
			try { Assert.Equal("Loading...", LoginModel.GetRandomLoginLoadingDesc()); }
			finally { Directory.SetCurrentDirectory(TestEnv.Root); }
		}
	}
}
