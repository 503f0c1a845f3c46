/*
 * Records the first game open of each UTC day in track_info.txt under the persistent data path.
 * When the stored date differs from today, it rewrites the file, sends DAILY_FIRST_OPEN to three
 * trackers and sets the daily flag. InitMATStat and TrackAction do nothing.
 */
using UnityEngine;
using System.IO;

public class MATStat : MonoBehaviour
{
    /// <summary>
    /// Stays true until TrackDailyFirstOpen finds today's date already stored.
    /// </summary>
    private static bool isDailyFirstLogin = true;
	public static void InitMATStat(string user_id)
	{
	}

	public static void TrackAction(MATEvent mat_event)
	{
	}

    public static bool DailyFirstLogin()
    {
        return isDailyFirstLogin;
    }

	public static void TrackDailyFirstOpen()
	{
        string info_file = Util.GetPersistentDataPath() + "/track_info.txt";
        DirectoryInfo directory = new DirectoryInfo(Util.GetPersistentDataPath());
        bool exist = true;
        if (!directory.Exists)
        {
            directory.Create();
        }
        FileInfo track_file = new FileInfo(info_file);
        if (!track_file.Exists)
        {
            exist = false;
        }
        if (exist)
        {
            System.IO.TextReader tr = new System.IO.StreamReader(info_file);
            string date = tr.ReadLine();
            tr.Close();
            System.DateTime dt = System.DateTime.UtcNow;
            // The comparison is on formatted text, so a change in how ToLongDateString formats
            // dates also counts as a new day.
            string date_str = dt.ToLongDateString();

            if (date_str != date)
            {
                System.IO.TextWriter tw = new System.IO.StreamWriter(info_file);
                tw.WriteLine(date_str);
                tw.Close();

                KochavaUtil.TrackAction(MATEvent.DAILY_FIRST_OPEN);
                AppsFlyer.TrackAction(MATEvent.DAILY_FIRST_OPEN);
                FlurryStat.TrackFacebookEvent(MATEvent.DAILY_FIRST_OPEN);
                isDailyFirstLogin = true;
            }
            else
            {
                isDailyFirstLogin = false;
            }
        }
        else
        {

            // On the very first run the file is created and the flag is set, but no tracking
            // events are sent, unlike on a later new day.
            System.IO.TextWriter tw = new System.IO.StreamWriter(info_file);
            tw.WriteLine(System.DateTime.UtcNow.ToLongDateString());
            tw.Close();
            isDailyFirstLogin = true;
        }
    }

}
