/*
 * Thin wrappers over the native crypt_compress library for file, URL and content encryption, plus
 * zip and unzip. Most wrappers check Const.WITH_ENCRYPT (and an optional force flag); otherwise
 * they copy input to output unchanged and return 0. EncryptString and DecryptString always call
 * native code and share the static builders m_sb_out and m_sb_tmp, returning a string built from
 * m_sb_out.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;
using System.Text;

public class ExternalLib
{
    const string DLL = "crypt_compress";

    [DllImport(DLL)]
    static extern int tool_init();

    [DllImport(DLL)]
    static extern int encrypt_file(string pszInfile, string pszOutfile);

    [DllImport(DLL)]
    static extern int decrypt_file(string pszInfile, string pszOutfile);

    [DllImport(DLL)]
    static extern int encrypt_url(string pszIn, IntPtr pszOut, int dwMaxOutLen, IntPtr pszOut2, int dwMaxOutLen2);

    [DllImport(DLL)]
    static extern int decrypt_url(string pszIn, StringBuilder pszOut, int dwMaxOutLen);

    [DllImport(DLL)]
    static extern int encrypt_content(string pszIn, int udwInLen, StringBuilder pszOut, int udwMaxOutLen, StringBuilder ptmp, int dwTmpLen);

    [DllImport(DLL)]
    static extern int decrypt_content(byte[] pszIn, int udwInLen, byte[] pszOut, int udwMaxOutLen, byte[] ptmp, int dwTmpLen);

    [DllImport(DLL)]
    static extern int decrypt_content(string pszIn, int udwInLen, StringBuilder pszOut, int udwMaxOutLen, StringBuilder ptmp, int dwTmpLen);

    [DllImport(DLL)]
    static extern int unzip_content(byte[] pszIn, int udwInLen, byte[] pszOut, int udwMaxOutLen);

    [DllImport(DLL)]
    static extern int zip_content(string pszIn, int udwInLen, StringBuilder pszOut, int udwMaxOutLen);

    /// <summary>
    /// Unmanaged buffers of 4 * 81960 = 327840 bytes each, allocated once when the class is first
    /// used and reused by every EncryptUrl call.
    /// </summary>
    static IntPtr s_out_url = Marshal.AllocHGlobal(4 * Const.GET_PARAM_LENGTH);
    static IntPtr s_out_url_temp = Marshal.AllocHGlobal(4 * Const.GET_PARAM_LENGTH);
    static StringBuilder m_sb_out = new StringBuilder(Const.GET_PARAM_LENGTH);
    static StringBuilder m_sb_tmp = new StringBuilder(Const.GET_PARAM_LENGTH);

    public static int EncryptInit()
    {
        // With encryption off, the native library is not initialised and 0 is returned.
        if (Const.WITH_ENCRYPT)
            return tool_init();
        else
            return 0;
    }

    public static int EncryptFile(string in_file, string out_file)
    {
        if (Const.WITH_ENCRYPT)
            return encrypt_file(in_file, out_file);
        else
            return 0;
    }

    public static int DecryptFile(string in_file, string out_file)
    {
        if (Const.WITH_ENCRYPT)
            return decrypt_file(in_file, out_file);
        else
            return 0;
    }

    public static int EncryptUrl(string in_url, ref string out_url)
    {

        int ret = 0;
        if (Const.WITH_ENCRYPT)
        {
            // The result is read from s_out_url up to its first zero byte as an ANSI string;
            // s_out_url_temp is passed as the second buffer but is not read back.
            ret = encrypt_url(in_url, s_out_url, 4 * Const.GET_PARAM_LENGTH, s_out_url_temp, 4 * Const.GET_PARAM_LENGTH);
            out_url = Marshal.PtrToStringAnsi(s_out_url);
        }
        else
        {
            out_url = in_url;
        }

        return ret;
    }

    public static int DecryptUrl(string in_url, StringBuilder out_url, int max_out_len)
    {
        if (Const.WITH_ENCRYPT)
            return decrypt_url(in_url, out_url, max_out_len);
        else
        {
            // Setting Length to 0 empties the caller's builder, so the copy replaces its earlier
            // contents rather than appending to them.
            out_url.Length = 0;
            out_url.Append(in_url);
            return 0;
        }

    }

    public static int EncryptContent(string in_str, int in_len, StringBuilder out_str, int max_out_len, StringBuilder in_temp, int max_temp_len)
    {
        if (Const.WITH_ENCRYPT)
        {

            // Both builders are cleared before the native call writes into them.
            out_str.Length = 0;
            in_temp.Length = 0;
            return encrypt_content(in_str, in_len, out_str, max_out_len, in_temp, max_temp_len);

        }
        else
        {

            out_str.Length = 0;
            out_str.Append(in_str);
            return 0;

        }
    }

    public static int DecryptContent(byte[] in_str, int in_len, byte[] out_str, int max_out_len, byte[] in_temp, int max_temp_len, bool force = false)
    {
        if (Const.WITH_ENCRYPT || force)
            return decrypt_content(in_str, in_len, out_str, max_out_len, in_temp, max_temp_len);
        else
        {
            // The pass-through writes a terminating zero at out_str[in_len], so out_str needs at
            // least in_len + 1 bytes; with in_len 10 it must hold 11.
            Array.Copy(in_str, out_str, in_len);
            out_str[in_len] = 0;
            return 0;
        }
    }

    public static int DecryptContent(string in_str, int in_len, StringBuilder out_str, int max_out_len, StringBuilder in_temp, int max_temp_len, bool force = false)
    {
        if (Const.WITH_ENCRYPT || force)
        {

            out_str.Length = 0;
            in_temp.Length = 0;
            return decrypt_content(in_str, in_len, out_str, max_out_len, in_temp, max_temp_len);

        }
        else
        {

            out_str.Length = 0;
            out_str.Append(in_str);
            return 0;

        }
    }

    public static int UnzipContent(byte[] in_str, int in_len, byte[] out_str, int max_out_len, bool force = false)
    {
        if (Const.WITH_ENCRYPT || force)
            return unzip_content(in_str, in_len, out_str, max_out_len);
        else
        {
            Array.Copy(in_str, out_str, in_len);
            // Same pass-through rule as DecryptContent: out_str must have room for in_len + 1
            // bytes.
            out_str[in_len] = 0;
            return 0;
        }

    }


    public static int ZipContent(string in_str, int in_len, StringBuilder out_str, int max_out_len, bool force = false)
    {
        if (Const.WITH_ENCRYPT || force)
        {
            out_str.Length = 0;
            return zip_content(in_str, in_len, out_str, max_out_len);
        }
        else
        {
            out_str.Length = 0;
            out_str.Append(in_str);
            return 0;
        }
    }


    public static string EncryptString(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            // Null or empty input returns an empty string without touching the native library.
            return string.Empty;
        }

        StringBuilder sb = new StringBuilder(str);

        // Raising Length pads the shared builders with zero characters up to 81960, giving the
        // native call that much room to write into.
        m_sb_out.Length = Const.GET_PARAM_LENGTH;
        m_sb_tmp.Length = Const.GET_PARAM_LENGTH;

        int ret = encrypt_content(sb.ToString(), sb.Length, m_sb_out, Const.GET_PARAM_LENGTH, m_sb_tmp, Const.GET_PARAM_LENGTH);
        Debug.LogError(ret);
        return m_sb_out.ToString();
    }

    public static string DecryptString(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }

        m_sb_out.Length = Const.GET_PARAM_LENGTH;
        m_sb_tmp.Length = Const.GET_PARAM_LENGTH;

        // The native return code is ignored; the result is whatever the call left in m_sb_out.
        decrypt_content(str, str.Length, m_sb_out, Const.GET_PARAM_LENGTH, m_sb_tmp, Const.GET_PARAM_LENGTH);
        return m_sb_out.ToString();
    }

}
