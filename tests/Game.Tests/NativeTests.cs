// Tests of ExternalLib over the native crypt_compress stand-in, called as NetReq.ToUrl, NetHttp, package.cs and IapPurchase call it.
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

public class NativeTests
{
    [Fact]
    public void UrlContentAndUnzipGoThroughTheLibrary()
    {
        string url = string.Empty;
        // EncryptUrl returns a non-negative code on success and, as the equality shows, gives the
        // query back unchanged, percent escapes included.
        Assert.True(ExternalLib.EncryptUrl("&vs=1.0&sy=android&name=caf%C3%A9", ref url) >= 0);
        Assert.Equal("&vs=1.0&sy=android&name=caf%C3%A9", url);

        byte[] block = Encoding.UTF8.GetBytes("table|data"), out_bytes = new byte[64], tmp = new byte[64];
        // The output equals the input bytes and is followed by a zero byte at index block.Length,
        // which the 64-byte buffer has room for.
        Assert.True(ExternalLib.DecryptContent(block, block.Length, out_bytes, 64, tmp, 64, true) >= 0);
        Assert.Equal("table|data", Encoding.UTF8.GetString(out_bytes, 0, block.Length));
        Assert.Equal(0, out_bytes[block.Length]);

        Assert.Equal("{\"gem\":10}", ExternalLib.DecryptString(ExternalLib.EncryptString("{\"gem\":10}")));

        byte[] plain = Encoding.UTF8.GetBytes(new string('a', 4000) + "end");
        MemoryStream ms = new MemoryStream();
        // leaveOpen true keeps ms usable after the zlib writer is disposed, and the disposal
        // flushes the compressed data before ms.ToArray reads it.
        using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true))
            z.Write(plain, 0, plain.Length);
        byte[] unzipped = new byte[8000];
        int size = ExternalLib.UnzipContent(ms.ToArray(), (int)ms.Length, unzipped, unzipped.Length);
        Assert.Equal(plain.Length, size);
        Assert.Equal(plain, unzipped[..size]);
        // Three bytes that are not a zlib stream give a negative result, not an exception.
        Assert.True(ExternalLib.UnzipContent(new byte[] { 1, 2, 3 }, 3, unzipped, unzipped.Length) < 0);
    }
}
