/*
 * Tests of asset update and loading, against packages, bundles and single files that each test
 * builds and writes under a CDN folder served by a local GameServer.Server. Start writes the login
 * reply whose svr_meta table lists the packages, starts the game and the server, sends login_get,
 * calls AssetUpdateManager.LoadMeta and waits until the base update is finished. Assertions then
 * count the file requests the server logged and read the files saved under AssetBundles/Android in
 * the data folder. The constructor resets the environment for each test; Dispose stops the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Asset update from the server stand-in's CDN files (packages, single files, backup URL, shipped copies)
	/// and loading from the downloaded bundles or Resources. Packages, bundles and files are built here, per test.</summary>
	public class AssetTests : IDisposable
	{
		/// <summary>
		/// Files that Serve writes under files/cdn and files/bak are expected at these two URLs, as
		/// the download counts show.
		/// </summary>
		const string CDN = "http://127.0.0.1:18888/cdn", BAK = "http://127.0.0.1:18888/bak";
		GameServer.Server m_server;
		/// <summary>
		/// m_persist is the data folder from Reset; m_cdn is a sibling folder ending in "-cdn" that
		/// holds the server's reply files and the served files.
		/// </summary>
		string m_persist, m_cdn;

		public void Dispose()
		{
			if (m_server != null) m_server.Dispose();
		}

		/// <summary>
		/// Lowercase hex, the form the file lists and meta entries here use.
		/// </summary>
		static string Md5(byte[] b) { return Convert.ToHexString(MD5.HashData(b)).ToLowerInvariant(); }
		static byte[] Bytes(string s) { return Encoding.UTF8.GetBytes(s); }
		/// <summary>
		/// A file record of md5, size and ts; with the default ts of 7, the single files served
		/// later carry ".7" at the end of their names.
		/// </summary>
		static string Entry(byte[] b, int ts = 7) { return "{\"md5\":\"" + Md5(b) + "\",\"size\":" + b.Length + ",\"ts\":" + ts + "}"; }

		static byte[] Zip(string comment, params (string name, byte[] data)[] entries)
		{
			MemoryStream ms = new MemoryStream();
			// leaveOpen is true so the stream can still be read once disposing the archive has
			// finished writing it.
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				// Bundle uses the zip comment to carry the bundle's name.
				if (comment != null) zip.Comment = comment;
				foreach (var e in entries)
					using (Stream s = zip.CreateEntry(e.name).Open()) s.Write(e.data, 0, e.data.Length);
			}
			return ms.ToArray();
		}

		/// <summary>A bundle named like the code names it (path with '%'), holding one asset file.</summary>
		static byte[] Bundle(string name, string file, string content) { return Zip(name, (file, Bytes(content))); }

		/// <summary>The file list (op_&lt;pkg&gt;.json) of the given "key---params" files.</summary>
		static string FileList(params (string key, byte[] data)[] files)
		{
			// Every file list names CDN and BAK as its main and backup URLs, with each key mapped
			// to its record.
			return "{\"url\":\"" + CDN + "\",\"url_bak\":\"" + BAK + "\",\"file_list\":{" +
				string.Join(",", files.Select(f => "\"" + f.key + "\":" + Entry(f.data))) + "}}";
		}

		void Serve(string path, byte[] data)
		{
			string file = Path.Combine(m_cdn, "files", path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllBytes(file, data);
		}

		/// <summary>Puts package &lt;pkg&gt;.1.zip on the CDN: its file list names every file, the zip holds those
		/// not left out. Returns the meta entry for it.</summary>
		string Package(string pkg, (string key, byte[] data)[] files, params string[] left_out)
		{
			// The package's own file list goes first, at <pkg>/op_<pkg>.json, followed by every
			// file not left out, under <pkg>/.
			var entries = new List<(string, byte[])> { (pkg + "/op_" + pkg + ".json", Bytes(FileList(files))) };
			entries.AddRange(files.Where(f => !left_out.Contains(f.key)).Select(f => (pkg + "/" + f.key, f.data)));
			byte[] zip = Zip(null, entries.ToArray());
			Serve("cdn/" + pkg + "/" + pkg + ".1.zip", zip);
			// Both md5 and op_md5 are the md5 of the whole zip.
			return "\"" + pkg + "\":{\"md5\":\"" + Md5(zip) + "\",\"size\":" + zip.Length + ",\"op_md5\":\"" + Md5(zip) + "\"}";
		}

		public AssetTests()
		{
			m_persist = TestEnv.Reset();
			m_cdn = m_persist + "-cdn";
			Directory.CreateDirectory(Path.Combine(m_cdn, "server"));
		}

		/// <summary>Starts the game and the server, logs in (the reply carries the meta table naming the packages),
		/// then applies the meta as the update script does and waits for the update.</summary>
		void Start(params string[] packages)
		{
			// The meta gives version "2" and base_version "1"; the restart test later expects
			// meta_ver "2" in the login request.
			File.WriteAllText(Path.Combine(m_cdn, "server", "login_get.json"), "{\"tables\":{\"svr_meta\":{\"pkg\":{" + string.Join(",", packages) +
				"},\"url\":\"" + CDN + "\",\"url_bak\":\"" + BAK + "\",\"version\":\"2\",\"base_version\":\"1\",\"reload_flag\":0}}}");
			TestEnv.StartGame();
			// The server is created only on the first Start of a test, so a second Start reuses it
			// and its request log keeps counting.
			if (m_server == null) { m_server = new GameServer.Server(m_cdn); m_server.Start(); }
			NetReq login = new NetReq(Const.s_server_url, "login_get");
			NetHttpProtocol.AddRequest(login);
			// The meta arrives in the login reply, so LoadMeta runs only after the request is
			// done.
			FramesUntil(() => login.isDone);
			AssetUpdateManager.LoadMeta();
			FramesUntil(AssetUpdateManager.IsFinishedBaseUpdate);
		}

		static void FramesUntil(Func<bool> done, float seconds = 5f)
		{
			float end = Time.realtimeSinceStartup + seconds;
			while (!done() && Time.realtimeSinceStartup < end) { TestEnv.Frames(1); Thread.Sleep(5); }
			Assert.True(done(), "condition not reached in " + seconds + "s");
		}

		int Downloads(string path_end)
		{
			// Command null marks a plain file request rather than a server command; the names hold
			// '%', so the path is URL-decoded before it is matched.
			return m_server.Requests.Count(r => r.Command == null && WebUtility.UrlDecode(r.Path).EndsWith(path_end));
		}

		/// <summary>
		/// With an empty package and name this gives the AssetBundles/Android folder itself, where
		/// the records are kept.
		/// </summary>
		string Saved(string pkg, string name) { return Path.Combine(m_persist, "AssetBundles", "Android", pkg, name); }

		[Fact]
		public void NewerPackageIsDownloadedSavedAndFoundOnNextStart()
		{
			byte[] shop = Bundle("prefab%ui%shop", "shop.prefab", "{\"name\":\"shop\"}");
			string meta = Package("ui", new[] { ("prefab%ui%shop.assetbundle---", shop) });
			Start(meta);

			Assert.Equal(1, Downloads("/cdn/ui/ui.1.zip"));
			// The saved file drops the "---" suffix of the key, and Load's "prefab/ui/shop" finds
			// the bundle whose name has '%' for '/'.
			Assert.Equal(shop, File.ReadAllBytes(Saved("ui", "prefab%ui%shop.assetbundle")));
			string records = File.ReadAllText(Saved("", "asset_info_file.json"));
			Assert.Contains(Md5(shop), records);
			GameObject asset = (GameObject)ResourceManager.Load("prefab/ui/shop");
			Assert.Equal("shop", asset.name);
			AssetUpdateManager.UpdatePkgVersion();

			// Second start on the same data: the records say the package is current, nothing is downloaded,
			// and the requests carry the saved meta version.
			PlayerLoop.Reset();
			Application.persistentDataPath = m_persist;
			Start(meta);
			AssetUpdateManager.CheckBaseFile(new Dictionary<string, List<string>>());
			TestEnv.Frames(3);
			Assert.Equal(1, Downloads("/cdn/ui/ui.1.zip"));
			Assert.True(AssetUpdateManager.IsAssetDownloaded("ui", "prefab%ui%shop.assetbundle"));
			Assert.Equal("shop", ResourceManager.Load("prefab/ui/shop").name);
			Assert.Equal("2", m_server.Requests.Last(r => r.Command == "login_get").Params["meta_ver"]);
		}

		[Fact]
		public void BadFileIsDownloadedAgainThenFromBackupUrl()
		{
			byte[] good = Bytes("note v2"), bad = Bytes("note v3");
			// The file is left out of the zip, so it must be fetched on its own from the CDN.
			Start(Package("base", new[] { ("config%note.txt---.force", good) }, "config%note.txt---.force"));
			Serve("cdn/base/config%note.txt---.force.7", bad);
			Serve("bak/base/config%note.txt---.force.7", good);

			AssetUpdateManager.CheckBaseFile(new Dictionary<string, List<string>>());
			FramesUntil(() => AssetUpdateManager.IsAssetDownloaded("base", "config%note.txt"));
			// The CDN copy has the wrong md5, so it is fetched four times from the CDN and then
			// once from the backup URL, which serves the right bytes.
			Assert.Equal(4, Downloads("/cdn/base/config%note.txt---.force.7"));
			Assert.Equal(1, Downloads("/bak/base/config%note.txt---.force.7"));
			Assert.Equal(good, File.ReadAllBytes(Saved("base", "config%note.txt")));
		}

		[Fact]
		public void FileAskedForWhileQueuedIsDownloadedOnceAndCountedOnce()
		{
			byte[] a = Bytes("note a"), b = Bytes("note b");
			Start(Package("base", new[] { ("config%a.txt---.force", a), ("config%b.txt---.force", b) }, "config%a.txt---.force", "config%b.txt---.force"));
			Serve("cdn/base/config%a.txt---.force.7", a);
			Serve("cdn/base/config%b.txt---.force.7", b);
			int loaded = 0, total = 0;
			// The totals before the queue runs are the baseline for the check at the end.
			AssetUpdateManager.GetUpdateProgress(ref loaded, ref total);

			AssetUpdateManager.CheckBaseFile(new Dictionary<string, List<string>>());
			// After a single frame one download has begun and the other still waits.
			TestEnv.Frames(1);
			// a is downloading and b still waits when a screen asks for both at the higher priority.
			Assert.False(AssetUpdateManager.IsAssetDownloaded("base", "config%a.txt", true));
			Assert.False(AssetUpdateManager.IsAssetDownloaded("base", "config%b.txt", true));
			FramesUntil(AssetUpdateManager.IsFinishedBaseUpdate);
			TestEnv.Frames(10);
			Assert.Equal(1, Downloads("/cdn/base/config%a.txt---.force.7"));
			Assert.Equal(1, Downloads("/cdn/base/config%b.txt---.force.7"));
			int loaded_after = 0, total_after = 0;
			AssetUpdateManager.GetUpdateProgress(ref loaded_after, ref total_after);
			// Each file was fetched once and the total grew by exactly both sizes, so asking again
			// while queued neither adds a download nor counts a file twice.
			Assert.Equal(total + a.Length + b.Length, total_after);
		}

		[Fact]
		public void StartWithPackageRecordButNoServerFileListFindsNoPackages()
		{
			// A new process: nothing in memory, the package record kept, the server file list gone.
			typeof(AssetUpdateManager).GetField("m_local_server_file_data", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Directory.CreateDirectory(Saved("", ""));
			File.WriteAllText(Saved("", "asset_info_pkg.json"), "{\"pkg\":{}}");
			TestEnv.StartGame();
			// The helper component is attached even when no package is found.
			Assert.NotNull(Manager.GetManagerObj().GetComponent<AssetUpdateHelper>());
			Assert.Empty(AssetUpdateManager.GetAllPackageName());
		}

		[Fact]
		public void ShippedFileWithSameMd5IsCopiedOtherIsDownloaded()
		{
			// The game runs in a copy of the tree whose StreamingAssets ship two files and their records.
			string root = Path.Combine(m_persist, "root"), shipped = Path.Combine(root, "Assets/StreamingAssets/AssetSvr/Android");
			Directory.CreateDirectory(Path.Combine(shipped, "base"));
			foreach (string d in new[] { "Assets/Resources", "Assets/Lua", "Assets/StreamingAssets/config" })
				Directory.CreateSymbolicLink(Path.Combine(root, d), Path.Combine(TestEnv.Root, d));
			byte[] hello = Bytes("hello"), old_other = Bytes("other 1"), other = Bytes("other 2");
			// The shipped files use '@' in their names where the records use '%'.
			File.WriteAllBytes(Path.Combine(shipped, "base", "config@hello.txt---.force"), hello);
			File.WriteAllBytes(Path.Combine(shipped, "base", "config@other.txt---.force"), old_other);
			File.WriteAllText(Path.Combine(shipped, "asset_info_pkg.json"), "{\"pkg\":{}}");
			// The shipped record of hello matches the server list, while other's shipped md5
			// differs from the server's, so only other must be downloaded.
			File.WriteAllText(Path.Combine(shipped, "asset_info_file.json"), "{\"base\":{\"config%hello.txt---.force\":" + Entry(hello) +
				",\"config%other.txt---.force\":" + Entry(old_other) + "}}");
			File.WriteAllText(Path.Combine(shipped, "svr_file_list.json"), "{\"url\":\"" + CDN + "\",\"url_bak\":\"" + BAK +
				"\",\"pkg\":{\"base\":{\"config%hello.txt---.force\":" + Entry(hello) + ",\"config%other.txt---.force\":" + Entry(other) + "}}}");
			Serve("cdn/base/config%other.txt---.force.7", other);
			Directory.SetCurrentDirectory(root);
			// No packages in the meta; the files come from the shipped server file list.
			Start();

			AssetUpdateManager.CheckBaseFile(new Dictionary<string, List<string>>());
			FramesUntil(() => AssetUpdateManager.IsAssetDownloaded("base", "config%hello.txt") && AssetUpdateManager.IsAssetDownloaded("base", "config%other.txt"));
			Assert.Equal(hello, File.ReadAllBytes(Saved("base", "config%hello.txt")));
			Assert.Equal(other, File.ReadAllBytes(Saved("base", "config%other.txt")));
			// Nothing whose path ends in hello's name is requested at all, from either URL.
			Assert.Equal(0, Downloads("config%hello.txt---.force.7"));
			Assert.Equal(1, Downloads("/cdn/base/config%other.txt---.force.7"));
		}

		[Fact]
		public void PrefabAndIconComeFromDownloadedBundlesElseResources()
		{
			byte[] shop = Bundle("prefab%ui%shop", "shop.prefab", "{\"name\":\"shop\",\"children\":[{\"name\":\"sign\"}]}");
			byte[] icon = Bundle("1000-2", "1000-2.png", "");
			Start(Package("asset_bundle", new[] { ("prefab%ui%shop.assetbundle---", shop) }),
				Package("dyn_resource_icon", new[] { ("1000-2.assetbundle---", icon) }));
			Transform parent = new GameObject("parent").transform;
			GameObject got = null;
			// The instance is parented to parent and handed to the callback; its child sign comes
			// from the bundle's JSON.
			Assert.True(PrefabCtrl.LoadPrefab(parent, "prefab/ui/shop", go => got = go));
			Assert.Equal(parent, got.transform.parent);
			Assert.NotNull(got.transform.Find("sign"));
			// UICamera is in no downloaded bundle, so it comes from Resources, and a null callback
			// is accepted.
			Assert.True(PrefabCtrl.LoadPrefab(parent, "prefab/ui/UICamera", null));
			Assert.NotNull(parent.Find("UICamera"));

			Transform a = new GameObject("a").transform, b = new GameObject("b").transform;
			Assert.True(IconCtrl.LoadIcon(a, "1000-2"));
			// An icon from a downloaded bundle gets a texture named "dyn_" plus the icon name;
			// 1000-1 has no bundle and comes from Resources under its plain name.
			Assert.Equal("dyn_1000-2", a.GetComponent<UITexture>().mainTexture.name);
			Assert.True(IconCtrl.LoadIcon(b, "1000-1"));
			Assert.Equal("1000-1", b.GetComponent<UITexture>().mainTexture.name);
		}

		[Fact]
		public void DamagedBundleIsDownloadedAgainThenLoads()
		{
			byte[] shop = Bundle("prefab%ui%shop", "shop.prefab", "{\"name\":\"shop\"}");
			Start(Package("ui", new[] { ("prefab%ui%shop.assetbundle---", shop) }));
			Serve("cdn/ui/prefab%ui%shop.assetbundle---.7", shop);
			// Damaged bytes make Load return null, and the update that follows fetches the single
			// file again, which then loads.
			File.WriteAllBytes(Saved("ui", "prefab%ui%shop.assetbundle"), Bytes("damaged"));
			Assert.Null(ResourceManager.Load("prefab/ui/shop"));

			FramesUntil(AssetUpdateManager.IsFinishedBaseUpdate);
			Assert.Equal(shop, File.ReadAllBytes(Saved("ui", "prefab%ui%shop.assetbundle")));
			Assert.Equal("shop", ResourceManager.Load("prefab/ui/shop")?.name);
		}

		[Fact]
		public void IconStillDownloadingShowsDefaultUntilItsBundleLands()
		{
			byte[] icon = Bundle("1000-5", "1000-5.png", "");
			Start(Package("dyn_resource_icon", new[] { ("1000-5.assetbundle---", icon) }, "1000-5.assetbundle---"));
			Serve("cdn/dyn_resource_icon/1000-5.assetbundle---.7", icon);
			Transform a = new GameObject("a").transform, b = new GameObject("b").transform;
			// The icon was left out of the package, so both loads find it still downloading.
			IconUtil.LoadIcon(a, "1000-5");
			IconUtil.LoadIcon(b, "1000-5");
			UITexture ta = a.GetComponent<UITexture>(), tb = b.GetComponent<UITexture>();
			// Until the bundle lands each widget shows the default 1000-1 in Focus type; once it
			// lands the type is Simple.
			Assert.Equal("1000-1", ta.mainTexture.name);
			Assert.Equal(UIBasicSprite.Type.Focus, ta.type);

			FramesUntil(() => ta.mainTexture.name == "dyn_1000-5" && tb.mainTexture.name == "dyn_1000-5");
			Assert.Equal(UIBasicSprite.Type.Simple, ta.type);
			// Both widgets waited on one download.
			Assert.Equal(1, Downloads("/cdn/dyn_resource_icon/1000-5.assetbundle---.7"));
		}

		[Fact]
		public void ResourceStillDownloadingIsHandedOverWhenItLands()
		{
			byte[] shop = Bundle("prefab%ui%shop", "shop.prefab", "{\"name\":\"shop\"}");
			Start(Package("ui", new[] { ("prefab%ui%shop.assetbundle---", shop) }, "prefab%ui%shop.assetbundle---"));
			Serve("cdn/ui/prefab%ui%shop.assetbundle---.7", shop);
			// With LoginOver set, Load returns null for an asset still downloading and hands it to
			// the callback once the file lands.
			BinDatabase.LoginOver = true;
			UnityEngine.Object got = null;
			Assert.Null(ResourceManager.Load("prefab/ui/shop", o => got = o));
			FramesUntil(() => got != null);
			Assert.Equal("shop", got.name);
		}
	}
}
