using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public class LYUtil
{
    /// <summary>
    /// Lower-case hex md5, as written in the asset file lists.
    /// </summary>
    public static string GetMd5(byte[] bytes)
    {
        byte[] hash;
        using (MD5 md5 = MD5.Create())
        {
            hash = md5.ComputeHash(bytes);
        }
        StringBuilder builder = new StringBuilder(hash.Length * 2);
        for (int i = 0; i < hash.Length; i++)
        {
            builder.Append(hash[i].ToString("x2"));
        }
        return builder.ToString();
    }

    public static string EncryptString(string str)
    {
        return ExternalLib.EncryptString(str);
    }

    public static string DecryptString(string str)
    {
        return ExternalLib.DecryptString(str);
    }

    /// <summary>
    /// Without a trailing '/': callers append "/name" (ConfigUtil).
    /// </summary>
    public static string GetPersistentDataPath()
    {
        return Application.persistentDataPath;
    }

    public static string GetDeviceId()
    {
        return Util.GetDeviceId();
    }

    /// <summary>
    /// Name tag put in front of or after a node name, e.g. AddParam(2) + "cell_item" gives
    /// "[2]cell_item"; RemoveParamList takes it off again.
    /// </summary>
    public static string AddParam(int param)
    {
        return "[" + param + "]";
    }

    /// <summary>
    /// Removes everything from the first '[' to the last ']' of the node's name, so
    /// "[2]cell_item" becomes "cell_item".
    /// </summary>
    public static void RemoveParamList(Transform tran)
    {
        string name = tran.name;
        int begin = name.IndexOf('[');
        int end = name.LastIndexOf(']');
        if (begin >= 0 && end > begin)
        {
            tran.name = name.Remove(begin, end - begin + 1);
        }
    }

    public static void BuglyLog(string log)
    {
        BuglyAgent.PrintLog(LogSeverity.LogInfo, "{0}", log);
    }

    /// <summary>
    /// MAT_PAY_1..7 are the seven gem packs by price (0.99 .. 99.99), the same tiers as the
    /// BUY_*_GEMS events; the event goes to every tracker that reports purchases.
    /// </summary>
    public static void TrackMATAction(int action)
    {
        MATEvent mat_event;
        switch ((MAT_ACTION)action)
        {
            case MAT_ACTION.MAT_PAY_1: mat_event = MATEvent.BUY_10_GEMS; break;
            case MAT_ACTION.MAT_PAY_2: mat_event = MATEvent.BUY_50_GEMS; break;
            case MAT_ACTION.MAT_PAY_3: mat_event = MATEvent.BUY_100_GEMS; break;
            case MAT_ACTION.MAT_PAY_4: mat_event = MATEvent.BUY_240_GEMS; break;
            case MAT_ACTION.MAT_PAY_5: mat_event = MATEvent.BUY_375_GEMS; break;
            case MAT_ACTION.MAT_PAY_6: mat_event = MATEvent.BUY_665_GEMS; break;
            case MAT_ACTION.MAT_PAY_7: mat_event = MATEvent.BUY_1600_GEMS; break;
            default:
                Debuger.LogError("[LYUtil]unknown mat action:" + action);
                return;
        }
        MATStat.TrackAction(mat_event);
        KochavaUtil.TrackAction(mat_event);
        AppsFlyer.TrackAction(mat_event);
        GoogleConversionTracking.TrackAction(mat_event);
        FlurryStat.TrackFacebookEvent(mat_event);
    }
}
