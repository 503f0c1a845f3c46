/*
 * Wraps file, StreamingAssets, zip and encrypted-text operations for callers that read an int
 * status. Each public writer or loader runs its body through FileAction, which turns success into
 * 0 and, while the application is playing, a caught exception into -1. Text results come back
 * through out parameters. Byte results are left in the shared static bytes field, and each byte
 * loader first resets it to null, so a failed or empty call leaves null rather than the previous
 * buffer. Encrypted strings are DES bytes stored as Base64 text, with Encoding.Default used in
 * both directions.
 */
using System;
using System.IO;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class LYFileUtil
{
    /// <summary>
    /// Shared output slot for LoadBytes, LoadStreamingAssetsBytes, UnCompressBytes and
    /// CompressBytes; read it right after the call, since the next of these overwrites it.
    /// </summary>
    [LuaInterface.LuaByteBufferAttribute]
    public static byte[] bytes;

    public static int CreateDirectory(string file_name)
    {
        return FileAction(() =>
        {
            System.IO.Directory.CreateDirectory(file_name);
        });
    }

    public static bool ExistDirectory(string file_name)
    {
        return System.IO.Directory.Exists(file_name);
    }

    public static bool ExistFile(string file_name)
    {
        return System.IO.File.Exists(file_name);
    }

    /// <summary>
    /// A missing file is skipped without an exception, so the result is still 0.
    /// </summary>
    public static int DeleteFile(string file_name)
    {
        return FileAction(() =>
        {
            FileInfo file = new FileInfo(file_name);
            if (file.Exists)
                file.Delete();
        });
    }

    /// <summary>
    /// Append mode creates the file when absent; WriteLine adds a line break after content on every
    /// call.
    /// </summary>
    public static int AppendString(string file_name, string content)
    {
        return FileAction(() =>
        {
            TextWriter write = new StreamWriter(file_name, true);
            write.WriteLine(content);
            write.Close();
        });
    }

    /// <summary>
    /// Overwrites the whole file; the trailing line break from WriteLine is saved too, so
    /// LoadString later returns content plus a newline.
    /// </summary>
    public static int SaveString(string file_name, string content)
    {
        return FileAction(() =>
        {
            TextWriter write = new StreamWriter(file_name, false);
            write.WriteLine(content);
            write.Close();
        });
    }

    public static int LoadString(string file_name, out string content)
    {
        // An out parameter cannot be captured by a lambda, so the text goes through this local; on
        // failure content stays empty and the result is -1.
        string temp = string.Empty;
        int err = FileAction(() =>
        {
            temp = System.IO.File.ReadAllText(file_name);
        });
        content = temp;
        return err;
    }

    public static int SaveBytes(string file_name, byte[] bytes)
    {
        int error = FileAction(() =>
        {
            System.IO.File.WriteAllBytes(file_name, bytes);
        });
        // A failed write can leave a partial file, so it is removed to keep a later ExistFile or
        // LoadBytes from seeing it.
        if (error != 0)
        {
            if (System.IO.File.Exists(file_name))
                System.IO.File.Delete(file_name);
            if (System.IO.File.Exists(file_name))
                System.IO.File.Delete(file_name);
        }
        return error;
    }

    public static int LoadBytes(string file_name)
    {
        byte[] temp_bytes = null;
        LYFileUtil.bytes = null;
        int error = FileAction(() =>
        {
            // A missing file is not an exception here: the status is 0 and bytes stays null, so
            // callers must check bytes as well as the status.
            if (System.IO.File.Exists(file_name))
                temp_bytes = System.IO.File.ReadAllBytes(file_name);
        });
        LYFileUtil.bytes = temp_bytes;
        return error;
    }
    
    // 解密文件 path文件路径
    // return 解密后的内容
    public static int LoadEncryptString(string path, out string content)
    {
        string tmps = string.Empty;
        int error = LYFileUtil.FileAction(() =>
        {
            // LoadString runs its own FileAction, so a read failure is caught there and leaves
            // tmps empty; the outer status then reflects only Base64 or decryption failures, and
            // an empty or missing file returns 0 with empty content.
            LYFileUtil.LoadString(path, out tmps);
            if (!string.IsNullOrEmpty(tmps))
            {
                byte[] btemp = LYFileUtil.Decrypt(tmps);
                tmps = System.Text.Encoding.Default.GetString(btemp);
            }
        });
        content = tmps;
        return error;
    }

    public static int SaveEncryptString(string content, string path)
    {
        // 加密json表
        return LYFileUtil.FileAction(() =>
        {
            // This encoding must match the one LoadEncryptString decodes with, or the text will
            // not round-trip.
            byte[] decrypt_bytes = System.Text.Encoding.Default.GetBytes(content);
            string decrypt_content = LYFileUtil.Encrypt(decrypt_bytes);
            LYFileUtil.SaveString(path, decrypt_content);
        });
    }

    public static int LoadStreamingAssetsString(string path, out string content)
    {
        string temp = string.Empty;
        int error = FileAction(() =>
        {
            if (!path.StartsWith("jar:file://"))
            {
                if (System.IO.File.Exists(path))
                {
                    LoadString(path, out temp);
                }
            }
            else
            {
                // Up to three WWW attempts, stopping once non-empty text arrives; each attempt
                // blocks the calling thread, polling isDone until the request finishes or reports
                // an error.
                for (int wwwtimes = 3; wwwtimes > 0 && string.IsNullOrEmpty(temp); wwwtimes--)
                {
                    Debug.Log("[FILE Path]" + path);
                    WWW www = new WWW(path);
                    while (!www.isDone && string.IsNullOrEmpty(www.error))
                    { }
                    if (string.IsNullOrEmpty(www.error))
                    {
                        Debug.LogError("[FILE Content]" + www.bytes.Length);
                        temp = www.text;
                    }
                    else
                    {
                        Debug.LogError("[WWW Error]read streaming file error!  " + www.error);
                    }
                }
            }
        });
        content = temp;
        return error;
    }

    public static int LoadStreamingAssetsBytes(string path)
    {
        byte[] temp_bytes = null;
        LYFileUtil.bytes = null;
        int error = FileAction(() =>
        {
            if (!path.StartsWith("jar:file://"))
            {
                if (System.IO.File.Exists(path))
                {
                    temp_bytes = System.IO.File.ReadAllBytes(path);
                }
            }
            else
            {
                // Same three-try loop as the string version, ending early once a non-empty byte
                // array has been read.
                for (int wwwtimes = 3; wwwtimes > 0 && (temp_bytes == null || temp_bytes.Length <= 0); wwwtimes--)
                {
                    WWW www = new WWW(path);    // 内部会捕获异常，所以不用加try-catch
                    while (!www.isDone && string.IsNullOrEmpty(www.error))
                    { }
                    if (string.IsNullOrEmpty(www.error))
                    {
                        Debug.LogError("[FILE Content]" + www.bytes.LongLength);
                        temp_bytes = www.bytes;
                    }
                    else
                    {
                        Debug.LogError("[WWW Error]read streaming file error!  " + www.error);
                    }
                }
            }
        });
        LYFileUtil.bytes = temp_bytes;
        return error;
    }

    // 解压缩 Zip 数据
    public static int UnCompressBytes(byte[] in_bytes)
    {
        // This local shadows the static field; only the assignment after FileAction publishes the
        // result.
        byte[] bytes = null;
        LYFileUtil.bytes = null;
        int error= FileAction(() =>
        {
            MemoryStream mstream = new MemoryStream(in_bytes);
            ZipInputStream zis = new ZipInputStream(mstream);
            // Only the first entry of the archive is read; any further entries are ignored.
            ZipEntry zip = zis.GetNextEntry();
            bytes = new byte[zis.Length];
            zis.Read(bytes, 0, bytes.Length);
            zis.Close();
            zis.Dispose();
            mstream.Close();
            mstream.Dispose();
        });
        LYFileUtil.bytes = bytes;
        return error;
    }

    // 压缩为 Zip 数据
    public static int CompressBytes(byte[] in_bytes)
    {
        byte[] bytes = null;
        LYFileUtil.bytes = null;
        int error = FileAction(() =>
        {
            System.IO.MemoryStream outStream = new System.IO.MemoryStream();
            ZipOutputStream zs = new ZipOutputStream(outStream);
            // Level 9 is the strongest setting; the single entry is always named main.bytes and
            // gets the fixed timestamp DateTime(0), so its date does not vary between runs.
            zs.SetLevel(9);
            ZipEntry zei = new ZipEntry("main.bytes");
            zei.DateTime = new DateTime(0);
            zs.PutNextEntry(zei);
            zs.Write(in_bytes, 0, in_bytes.Length);
            // Finish writes the archive's closing records before Close; MemoryStream.ToArray still
            // returns the data after the stream is closed.
            zs.Finish();
            zs.Close();
            bytes = outStream.ToArray();
            outStream.Close();
        });
        LYFileUtil.bytes = bytes;
        return error;
    }

    /// <summary>
    /// 解密数据
    /// </summary>
    private static byte[] Decrypt(string pToDecrypt)
    {
        // Input must be Base64 text as produced by Encrypt; DES needs an 8-byte key and IV, and
        // both must match the ones in Encrypt.
        byte[] inputByteArray = Convert.FromBase64String(pToDecrypt);
        using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
        {
            des.Key = System.Text.Encoding.ASCII.GetBytes("CHANGEME");
            des.IV = System.Text.Encoding.ASCII.GetBytes("CHANGEME");
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(inputByteArray, 0, inputByteArray.Length);
                    // FlushFinalBlock processes the final padded block; a wrong key or corrupted
                    // data throws CryptographicException here, which FileAction turns into -1.
                    cs.FlushFinalBlock();
                    cs.Close();
                }
                byte[] buffer = ms.ToArray();
                byte[] bytes = new byte[buffer.Length];
                Array.Copy(buffer, bytes, buffer.Length);
                ms.Close();
                return bytes;
            }
        }
    }
    /// <summary>
    /// 加密数据
    /// </summary>
    private static string Encrypt(byte[] inputByteArray)
    {
        using (DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider())
        {
            // Key and IV must stay identical to Decrypt's, or saved files can no longer be read.
            DCSP.Key = Encoding.ASCII.GetBytes("CHANGEME");
            DCSP.IV = Encoding.ASCII.GetBytes("CHANGEME");
            using (System.IO.MemoryStream mStream = new System.IO.MemoryStream())
            {
                using (CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cStream.Write(inputByteArray, 0, inputByteArray.Length);
                    cStream.FlushFinalBlock();
                    cStream.Close();
                }
                string result = Convert.ToBase64String(mStream.ToArray());
                mStream.Close();
                return result;
            }
        }
    }

    /// <summary>
    /// Outside play mode act runs unguarded, so exceptions reach the caller. In play mode every
    /// exception is caught and mapped to -1; access-denied and "Disk full" IO errors are also
    /// broadcast as system messages before the exception report that Const.THROW_CATCHED_EXCEPTION
    /// switches on.
    /// </summary>
    private static int FileAction(Action act)
    {
        if (Application.isPlaying)
        {
            try
            {
                act();
            }
            catch (UnauthorizedAccessException error)
            {
                MsgManager.Broadcast(MsgHelper.Action("system", "file_unauthorized_error"), null);
                if (Const.THROW_CATCHED_EXCEPTION)
                    BuglyReportManager.AddException(error);
                return -1;
            }
            catch (IOException error)
            {
                // Disk-full is detected only by the message text, so other IO errors return -1
                // without a broadcast.
                if (error.Message.Contains("Disk full"))
                    MsgManager.Broadcast(MsgHelper.Action("system", "action_disk_full"), null);
                if (Const.THROW_CATCHED_EXCEPTION)
                    BuglyReportManager.AddException(error);
                return -1;
            }
            catch (Exception error)
            {
                if (Const.THROW_CATCHED_EXCEPTION)
                    BuglyReportManager.AddException(error);
                return -1;
            }
        }
        else
        {
            act();
        }
        return 0;
    }
}
