/*
 * Round-trips data through the game's compression helpers: a dictionary of named entries and a
 * single buffer through CFileUtil, a zip written to a non-seekable stream, and LYFileUtil, whose
 * calls return 0 and leave their output in its static bytes field. The second test writes
 * encrypted text with both helpers, checks that the plain text does not show in the file, and
 * reads it back.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace Game.Tests
{
	// The game's file helpers: zip archives through SharpZipLib and the DES-encrypted text files.
	public class FileTests
	{
		/// <summary>
		/// Reports CanSeek as false, so ZipArchive cannot go back to patch the entry header;
		/// ToArray still works because it is a MemoryStream.
		/// </summary>
		class StreamOnly : MemoryStream { public override bool CanSeek { get { return false; } } }

		[Fact]
		public void ZipOfSeveralEntriesAndOneEntryComeBack()
		{
			TestEnv.Reset();
			var files = new Dictionary<string, byte[]>();
			files["a.json"] = Encoding.UTF8.GetBytes("{\"a\":1}");
			// The 3000 zero bytes end in a 7, so a short or zero-filled result fails the compare.
			files["dir/b.bytes"] = new byte[3000];
			files["dir/b.bytes"][2999] = 7;

			Dictionary<string, byte[]> back = null;
			Assert.True(CFileUtil.UnCompressBytesList(CFileUtil.CompressBytesList(files), ref back));
			// Assert.Equal compares the key collections as sequences, so the order must match as
			// well.
			Assert.Equal(files.Keys, back.Keys);
			Assert.Equal(files["dir/b.bytes"], back["dir/b.bytes"]);

			byte[] one = null;
			Assert.True(CFileUtil.UnCompressBytes(CFileUtil.CompressBytes(files["a.json"]), ref one));
			Assert.Equal(files["a.json"], one);
			// A zip written as a stream gives the entry's size only after its data.
			MemoryStream streamed = new StreamOnly();
			// leaveOpen is true so streamed can still be read after the archive is disposed, which
			// is when the central directory is written.
			using (ZipArchive zip = new ZipArchive(streamed, ZipArchiveMode.Create, true))
			using (Stream s = zip.CreateEntry("main.bytes").Open())
				s.Write(files["dir/b.bytes"], 0, 3000);
			Assert.True(CFileUtil.UnCompressBytes(streamed.ToArray(), ref one));
			Assert.Equal(files["dir/b.bytes"], one);
			Assert.Equal(0, LYFileUtil.CompressBytes(files["a.json"]));
			// The compressed output, still in LYFileUtil.bytes, is fed back in; on success the
			// same field holds the original bytes.
			Assert.Equal(0, LYFileUtil.UnCompressBytes(LYFileUtil.bytes));
			Assert.Equal(files["a.json"], LYFileUtil.bytes);

			// Three bytes that are not a zip make the call return false.
			Assert.False(CFileUtil.UnCompressBytes(new byte[] { 1, 2, 3 }, ref one));
		}

		[Fact]
		public void EncryptedTextFilesReadBackAndAreNotPlain()
		{
			// Reset returns the data directory the files are written to.
			string data = TestEnv.Reset();
			string path = Path.Combine(data, "c.txt");
			CFileUtil.SaveEncryptString("{\"gem\":5}", path);
			Assert.DoesNotContain("gem", File.ReadAllText(path));
			Assert.Equal("{\"gem\":5}", CFileUtil.LoadEncryptString(path));

			string ly_path = Path.Combine(data, "ly.txt");
			Assert.Equal(0, LYFileUtil.SaveEncryptString("hello", ly_path));
			string content;
			Assert.Equal(0, LYFileUtil.LoadEncryptString(ly_path, out content));
			Assert.Equal("hello", content);
			// A file that does not exist reads back as an empty string.
			Assert.Equal(string.Empty, CFileUtil.LoadEncryptString(Path.Combine(data, "none.txt")));
		}
	}
}
