/*
 * Static helpers that read, write, delete, encrypt and zip files. Most text and byte operations
 * run inside FileAction, which turns any exception into -1 and broadcasts a message for permission
 * or disk-full errors, so callers get a status code or an empty or null result instead of an
 * exception. Paths that start with "jar:" are fetched through blocking WWW polling loops rather
 * than the file system. Text saved by SaveEncryptString is DES-encrypted and Base64-encoded, and
 * LoadEncryptString reverses both steps. The zip helpers pack one or more named entries at level 9
 * and unpack them back into byte arrays.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

public class CFileUtil
{
    /// <summary>
    /// Runs FileAction with a delegate that always throws IOException, which drives the IOException
    /// branch; the status it returns is discarded.
    /// </summary>
    public static void TestFileAction()
    {
        FileAction(() => { throw new IOException(); });
    }
	/// <summary>
	/// Returns 0 when act finishes and -1 on any exception, and the exception is never rethrown.
	/// Work that act did before it threw, such as part of a file already written, is left in place.
	/// </summary>
	private static int FileAction(System.Action act)
	{
		try
		{
			act();
		}
		catch(UnauthorizedAccessException e)
		{
            MsgManager.Broadcast(MsgHelper.Action("system", "file_unauthorized_error"));
            // Reporting is gated by Const.THROW_CATCHED_EXCEPTION; when that is false, the -1 is
            // the only trace of the failure.
            if (Const.THROW_CATCHED_EXCEPTION)
            {
                BuglyReportManager.AddException(e);
            }
			return -1;
		}
		catch(IOException e)
		{
			// Disk-full is recognised only by matching the message text, so any other IOException
			// reaches only the optional report.
			if (e.Message.Contains("Disk full"))
			{
                MsgManager.Broadcast(MsgHelper.Action("system", "action_disk_full"));
			}
            if (Const.THROW_CATCHED_EXCEPTION)
            {
                BuglyReportManager.AddException(e);
            }
			return -1;
		}
        catch(Exception e)
        {
            if (Const.THROW_CATCHED_EXCEPTION)
            {
                BuglyReportManager.AddException(e);
            }
            return -1;
        }

		return 0;
	}

	public static int CreateDirectory(string path)
	{
		// Directory.CreateDirectory also creates missing parent directories and does not fail if
		// the directory already exists, so that case returns 0.
		return FileAction(delegate { Directory.CreateDirectory(path); });
	}

    public static int SaveFile(string file_name, string content)
    {
		return FileAction(delegate { 
			// Opens with append false, which replaces any existing file. WriteLine puts a line
			// terminator after content, so the file holds content plus a newline, and LoadFile
			// returns that newline as well.
			TextWriter tw = new StreamWriter(file_name, false);
			tw.WriteLine(content);
			tw.Close();
		});
    }

    public static void DeleteFile(string file_name)
    {
		// The status from FileAction is discarded, and a missing file is a no-op.
		FileAction(delegate { 
			FileInfo t = new FileInfo(file_name);
			if (t.Exists) {
				t.Delete();
			}
		});
    }

    public static int AppendFile(string file_name, string content)
    {
		return FileAction(delegate { 
	        // Opens with append true, which creates the file if it is missing and otherwise adds
	        // the content plus a newline at its end.
	        TextWriter tw = new StreamWriter(file_name, true);
    	    tw.WriteLine(content);
    	    tw.Close();
		});
    }

    public static string LoadFile(string file_name)
    {
		// Stays string.Empty both for an empty file and for a failed read (a missing file raises
		// FileNotFoundException, which is an IOException), so callers cannot tell the two apart.
		string content = string.Empty;
		FileAction(delegate {
			TextReader tr = new StreamReader(file_name);
			content = tr.ReadToEnd();
			tr.Close();
		});
		return content;
    }

	public static byte[] LoadFileBytes(string file_name)
	{
		// Stays null when the file is missing or the read fails; an existing empty file gives a
		// zero-length array.
		byte[] bytes = null;
		FileAction(delegate {
			if (File.Exists(file_name)) {
				bytes = File.ReadAllBytes(file_name);
			}
		});
		return bytes;
	}

    public static string GetSubPath(string path, string split)
    {
        // LastIndexOf gives the start of the last match and +1 skips one character, so the whole
        // separator is removed only when split is one character long. Example: "a/b/c.txt" with
        // "/" gives "c.txt". If split is absent, -1 + 1 = 0 and the whole path is returned.
        return path.Substring(path.LastIndexOf(split) + 1);
    }

    public static void WriteBinary(string path, string filename, byte[] info)
    {
		// Joins path and filename with "/"; FileMode.Create creates the file or truncates an
		// existing one. This runs outside FileAction, so exceptions reach the caller.
		string file_name = path + "/" + filename;
		FileStream fs = new FileStream(file_name, FileMode.Create);
		BinaryWriter bw = new BinaryWriter(fs);
		// The bytes go straight through fs. Closing the BinaryWriter also closes fs, so the second
		// Close has no further effect.
		fs.Write(info, 0, info.Length);
		bw.Close();
		fs.Close();
    }

    public static void WriteBinary(string path, byte[] info)
    {
        // Same as the overload above, but path is already the full file name.
        string file_name = path;
        FileStream fs = new FileStream(file_name, FileMode.Create);
        BinaryWriter bw = new BinaryWriter(fs);
        fs.Write(info, 0, info.Length);
        bw.Close();
        fs.Close();
    }

    public static byte[] ReadBinary(string path, string filename)
    {
		string file_name = path;
		// An empty filename means path already names the file.
		if (filename != string.Empty) {
			file_name = path + "/" + filename;
		}
        // A missing file throws FileNotFoundException to the caller, because nothing here catches
        // it.
        using (FileStream fsForRead = new FileStream(file_name, FileMode.Open))
		{
			if (fsForRead != null) {
				BinaryReader r = new BinaryReader(fsForRead);
				// Reads Length bytes in one call; the cast to int limits this to files under 2 GB.
				byte[] buffer = r.ReadBytes((int)fsForRead.Length);
				fsForRead.Close();
				return buffer;
			}
		}
		return null;
    }

    /// <summary>
    /// Same as ReadBinary, except that the stream is opened read-only and "jar:" paths are handed
    /// to ReadJarBytes, which can return null.
    /// </summary>
    public static byte[] OReadBinary(string path, string filename)
    {
        string file_name = path;
        if (filename != string.Empty)
        {
            file_name = path + "/" + filename;
        }

        if (file_name.StartsWith("jar:"))
        {
            return ReadJarBytes(file_name);
        }
        else
        {
	        using (FileStream fsForRead = new FileStream(file_name, FileMode.Open, FileAccess.Read))
	        {
		        if (fsForRead != null)
		        {
			        BinaryReader r = new BinaryReader(fsForRead);
			        byte[] buffer = r.ReadBytes((int) fsForRead.Length);
			        fsForRead.Close();
			        return buffer;
		        }
	        }
        }


        return null;
    }


	public static void WriteByteFile(List<string> str_list, string path, string file_name)
	{
        string byte_arr = string.Empty;
        // Each string gets a trailing "\n", so ["a","b"] becomes "a\nb\n", which is 4 UTF-8 bytes.
        // An empty list writes an empty file.
        for (int i = 0; i < str_list.Count; i++)
        {
            byte_arr += str_list[i] + "\n";
		}
		byte[] b = System.Text.Encoding.UTF8.GetBytes(byte_arr);
        WriteBinary(path, file_name, b);	
	}

	public static void WriteStringFile(string path, string file_name, string val)
	{
        // A null or empty value writes nothing and leaves any existing file as it was.
        if (string.IsNullOrEmpty(val))
        {
			return;
		}
        WriteBinary(path, file_name, System.Text.Encoding.UTF8.GetBytes(val));
	}

	/// <summary>
	/// Adds each non-empty line, with its trailing non-letters removed by SkipLastSymble, to
	/// exist_label as both key and value. A line that is already present is not added again and is
	/// logged once per call; label_format tracks which duplicates have been logged. A line made
	/// only of non-letters, such as "123", trims to "" and is stored under that key. A missing file
	/// is logged, and the table is left unchanged.
	/// </summary>
	public static void ReadFileInLine(string FILE_NAME, ref Hashtable exist_label)
	{
        Hashtable label_format = new Hashtable();
        if (!File.Exists(FILE_NAME))
        {
            Debuger.Log("does not exist:" + FILE_NAME);
            return;
        }

        using (StreamReader sr = File.OpenText(FILE_NAME))
        {
            string text;
            while ((text = sr.ReadLine()) != null)
            {
                if (string.IsNullOrEmpty(text))
                {
                    continue;
                }

                text = SkipLastSymble(text);
                if (!exist_label.Contains(text))
                {
                    exist_label.Add(text, text);
                }
                else
                {
                    if (!label_format.Contains(text))
                    {
                        Debuger.Log("[替换失败项]:" + text);
                        label_format.Add(text, 1);
                    }
                }
            }
            sr.Close();
        }
	}

    /// <summary>
    /// Strips characters from the end until the last one is an ASCII letter. Examples: "Hello,
    /// world!!" gives "Hello, world", "abc123" gives "abc", and "42" gives "". Non-ASCII characters
    /// also count as non-letters, so they are stripped too.
    /// </summary>
    public static string SkipLastSymble(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }
        // A character stops the loop only if it lies in 'a'–'z' or 'A'–'Z'.
        while (str.Length >= 1 && ((str[str.Length - 1] > 'z' || str[str.Length - 1] < 'a') && (str[str.Length - 1] > 'Z' || str[str.Length - 1] < 'A')))
        {
            if (str.Length == 1)
            {
                str = string.Empty;
            }
            else
            {
                str = str.Substring(0, str.Length - 1);
            }
        }

        return str;
    }

    /// <summary>
    /// For "jar:" paths, this makes up to 3 WWW requests and stops once one returns a non-empty
    /// result. Each request blocks the calling thread until it finishes, reports an error or
    /// reaches progress 1. Any other path returns null, and if every attempt fails the result is
    /// null or empty.
    /// </summary>
    public static byte[] ReadJarBytes(string path)
    {
        byte[] bytes = null;

        int CHECK_TIME = 3;
        if (path.StartsWith("jar:"))
        {
            while (CHECK_TIME > 0 && (bytes == null || bytes.Length == 0))
            {
                WWW www = new WWW(path);
                while (!www.isDone && string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError("[Jar File Reading!]" + www.isDone.ToString() + "[p]"+www.progress);
                    // Reaching progress 1 also ends the wait, even if isDone has not been set yet.
                    if (www.progress >= 1)
                    {
                        break;
                    }
                }

                if (string.IsNullOrEmpty(www.error))
                {
                    bytes = www.bytes;
                }
                else
                {
                    Debug.LogError("[Read Jar Content Error]" + www.error);
                }
                CHECK_TIME--;
            }
        }
        else
        {
            return null;
        }

        return bytes;
    }

	public static string LoadEncryptString(string path)
	{
		string content = string.Empty;
		FileAction(delegate {
			if (path.StartsWith("jar:file://")) {
				WWW www = new WWW(path);
				while (!www.isDone && string.IsNullOrEmpty(www.error));
				if (string.IsNullOrEmpty(www.error)) {
					content = www.text;
				}
			} else {
				if (File.Exists(path)) {
					content = LoadFile(path);
				}
			}
			if (!string.IsNullOrEmpty(content)) {
				byte[] b = Decrypt(content);
				content = System.Text.Encoding.Default.GetString(b);
			}	
		});
		return content;
	}

	/// <summary>
	/// Loads text the same way as LoadEncryptString but skips the decryption; a missing file or a
	/// failed request gives string.Empty.
	/// </summary>
	public static string LoadDecryptString(string path)
	{
		string content = string.Empty;
		FileAction(delegate {
			if (path.StartsWith("jar:file://")) {
				WWW www = new WWW(path);
				while (!www.isDone && string.IsNullOrEmpty(www.error));
				if (string.IsNullOrEmpty(www.error)) {
					content = www.text;
				}
			} else {
				if (File.Exists(path)) {
					content = LoadFile(path);
				}
			}
		});
		return content;
	}

	/// <summary>
	/// Reverses Encrypt: Base64 decoding, then DES with the same fixed 8-byte ASCII value as both
	/// key and IV. The provider's default CBC mode and PKCS7 padding apply, and FlushFinalBlock
	/// strips the padding. The key and IV must match Encrypt byte for byte.
	/// </summary>
	private static byte[] Decrypt(string pToDecrypt)
	{
		byte[] inputByteArray = Convert.FromBase64String(pToDecrypt);

		using (DESCryptoServiceProvider dsp = new DESCryptoServiceProvider())
		{
			dsp.Key = System.Text.Encoding.ASCII.GetBytes("DESKEY00");
			dsp.IV = System.Text.Encoding.ASCII.GetBytes("DESKEY00");

			MemoryStream ms = new MemoryStream();
            using (CryptoStream cs = new CryptoStream(ms, dsp.CreateDecryptor(), CryptoStreamMode.Write))
            {
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
                cs.Close();
            }

            byte[] buffer = ms.ToArray();
			byte[] init = new byte[buffer.Length];
			Array.Copy(buffer, init, buffer.Length);
			ms.Close();
			return init;
		}
	}

	/// <summary>
	/// Jar URLs get up to 3 blocking WWW attempts until a non-empty result comes back, as in
	/// ReadJarBytes. Local paths are read whole. The result is null if the file is missing or every
	/// attempt fails.
	/// </summary>
	public static byte[] LoadObject(string path)
	{
		byte[] bytes = null;
		FileAction(delegate {
			if (path.StartsWith("jar:file://")) {
				int CHECK_TIME = 3;
				while (CHECK_TIME > 0 && (bytes == null || bytes.Length <= 0)) {
					Debug.Log("[FILE Path]" + path);
					WWW www = new WWW(path);
					while (!www.isDone && string.IsNullOrEmpty(www.error))
					{}
					if (string.IsNullOrEmpty(www.error)) {
						Debug.LogError("[FILE Content]" + www.bytes.LongLength);
						bytes = www.bytes;
					} else {
						Debug.LogError("[WWW Error]read streaming file error!  " + www.error);
					}
					CHECK_TIME--;
				}
			} else {
				if (File.Exists(path)) {
					bytes = File.ReadAllBytes(path);
				}
			}	
		});
		return bytes;
	}

    /// <summary>
    /// Only the first entry of the archive is extracted; any later entries are ignored. On any
    /// exception this returns false and does not assign out_bytes.
    /// </summary>
    public static bool UnCompressBytes(byte[] in_bytes, ref byte[] out_bytes)
    {
        try
        {
            MemoryStream ms = new MemoryStream(in_bytes);
            ZipInputStream zip_file = new ZipInputStream(ms);
            ZipEntry entry = zip_file.GetNextEntry();
            // Read to the entry's end: a zip written as a stream gives the entry's size only after
            // its data, and one Read need not fill the buffer.
            MemoryStream out_ms = new MemoryStream();
            zip_file.CopyTo(out_ms);
            out_bytes = out_ms.ToArray();

            zip_file.Close();
            zip_file.Dispose();
            ms.Close();
            ms.Dispose();
            return true;
        }
        catch (Exception e)
        {
            if (Const.THROW_CATCHED_EXCEPTION)
            {
                BuglyReportManager.AddException(e);
            }
            return false;
        }
    }
    /// <summary>
    /// Extracts every file entry into a new dictionary keyed by entry name and skips directory
    /// entries. A repeated name makes Add throw, which returns false, and out_bytes then holds the
    /// entries read before it.
    /// </summary>
    public static bool UnCompressBytesList(byte[] in_bytes, ref Dictionary<string, byte[]> out_bytes)
    {
        try
        {
            MemoryStream ms = new MemoryStream(in_bytes);
            ZipEntry entry = null;
            ZipInputStream zip_file = new ZipInputStream(ms);
            out_bytes = new Dictionary<string, byte[]>();
            while (null != (entry = zip_file.GetNextEntry()))
            {
                if (entry.IsFile)
                {
                    MemoryStream dataMs = new MemoryStream();

                    int size = 1024;
                    byte[] data = new byte[size];
                    int guard = 0;
                    while (true)
                    {
                        // Read returns 0 at the end of the current entry, which ends this loop;
                        // the data is copied in chunks of up to 1024 bytes.
                        size = zip_file.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            dataMs.Write(data, 0, size);
                            guard += 1024;
                        }
                        else
                        {
                            break;
                        }
                    }
                    out_bytes.Add(entry.Name, dataMs.ToArray());
                    dataMs.Close();
                    dataMs.Dispose();
                }
            }
            zip_file.Close();
            zip_file.Dispose();
            ms.Close();
            ms.Dispose();
            return true;
        }
        catch (Exception e)
        {
            if (Const.THROW_CATCHED_EXCEPTION)
            {
                BuglyReportManager.AddException(e);
            }
            return false;
        }
    }
    /// <summary>
    /// Encoding.Default bytes are DES-encrypted and Base64-encoded before saving. The status from
    /// SaveFile is discarded, and any exception from Encrypt reaches the caller.
    /// </summary>
    public static void SaveEncryptString(string content, string path)
	{
        byte[] b = System.Text.Encoding.Default.GetBytes(content);
        string str = Encrypt(b);
        SaveFile(path, str);
	}

    public static bool SaveDecryptString(string content, string path)
    {
        // True only when SaveFile returned 0.
        return SaveFile(path, content) == 0;
    }

	/// <summary>
	/// Mirror of Decrypt: DES with the same fixed 8-byte key and IV, and the result is returned as
	/// Base64 text.
	/// </summary>
	private static string Encrypt(byte[] inputByteArray)
	{
		using (DESCryptoServiceProvider dsp = new DESCryptoServiceProvider())
		{
			dsp.Key = System.Text.Encoding.ASCII.GetBytes("DESKEY00");
			dsp.IV = System.Text.Encoding.ASCII.GetBytes("DESKEY00");

			MemoryStream ms = new MemoryStream();
            using (CryptoStream cs = new CryptoStream(ms, dsp.CreateEncryptor(), CryptoStreamMode.Write))
            {
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
                cs.Close();
            }

            string str = Convert.ToBase64String(ms.ToArray());
			ms.Close();
			return str;
		}
	}

	/// <summary>
	/// Writes the first len bytes, replacing the file. On any failure it deletes the file so no
	/// partial copy remains, and returns false. A len greater than bytes.Length makes Write throw,
	/// and that is handled by the general catch.
	/// </summary>
	public static bool SaveObject(byte[] bytes, int len, string path)
	{
		bool result = true;
		FileStream f = null;
		try{
			f = File.Create(path);
			f.Write(bytes, 0, len);
			f.Close();
            f.Dispose();
		}
		catch (UnauthorizedAccessException) {
            MsgManager.Broadcast(MsgHelper.Action("system", "file_unauthorized_error"));
			result = false;

		}
		catch(IOException e)
		{
			if (e.Message.Contains("Disk full"))
			{
                MsgManager.Broadcast(MsgHelper.Action("system", "action_disk_full"));
			}
			result = false;
		}
		catch (Exception e) {
            // Unlike the two branches above, this branch only logs and sends no broadcast.
            string str = "SAVE_FILE_FAIL:[" + e.Message + "]" + ", path:" + path;
            Debug.LogError(str);
			result = false;
		}
		finally {
			// Closes the stream when Write threw before the Close in the try block was reached.
			if (f != null) {
				f.Close();
			}
		}
		if (!result) {
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
		return result;
	}

	public static bool SaveObject(byte[] bytes, string path)
	{
		// A null array means "no object", so any existing file is deleted and the call counts as a
		// success.
		if (bytes == null)
		{
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			return true;
		}
		return SaveObject(bytes, bytes.Length, path);
	}

    /// <summary>
    /// Wraps bytes in a single entry named "main.bytes" at level 9, which is maximum deflate;
    /// UnCompressBytes reads this first entry back.
    /// </summary>
    public static byte[] CompressBytes(byte[] bytes)
    {
        MemoryStream ms = new MemoryStream();
        ZipOutputStream z = new ZipOutputStream(ms);
        z.SetLevel(9);

        ZipEntry e1 = new ZipEntry("main.bytes");
        // A fixed timestamp keeps the current time out of the archive.
        e1.DateTime = new DateTime(0);
        z.PutNextEntry(e1);
        z.Write(bytes, 0, bytes.Length);

        // Finish writes the zip directory. Close also closes ms, and MemoryStream.ToArray still
        // works after that.
        z.Finish();
        z.Close();
        byte[] streamBytes = ms.ToArray();
        ms.Close();
        return streamBytes;
    }

    /// <summary>
    /// Multi-entry form of CompressBytes: one entry per dictionary key, in the dictionary's
    /// enumeration order. UnCompressBytesList reads the result back into a dictionary.
    /// </summary>
    public static byte[] CompressBytesList(Dictionary<string, byte[]> bytes_dic)
    {
        MemoryStream ms = new MemoryStream();
        ZipOutputStream z = new ZipOutputStream(ms);
        z.SetLevel(9);
        foreach (KeyValuePair<string, byte[]> kv in bytes_dic)
        {
            ZipEntry e = new ZipEntry(kv.Key);
            e.DateTime = new DateTime(0);
            z.PutNextEntry(e);
            z.Write(kv.Value, 0, kv.Value.Length);
        }
        z.Finish();
        z.Close();
        byte[] streamBytes = ms.ToArray();
        ms.Close();
        return streamBytes;
    }
}
