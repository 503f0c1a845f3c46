/*
 * Wraps Unity's Social API for Game Center sign-in, the leaderboard and achievement screens,
 * achievement completion and score reporting. Each public request method stores an operation code
 * in m_operator and passes the single shared GameCenterCallBack, which switches on that code to
 * log the outcome or open a screen, then resets the code to 5. The code lives in one static field,
 * so a request started before the previous callback arrives replaces the code that the earlier
 * callback will read. IsUserChanged and SetLastUser track the signed-in user id across logins.
 */
using UnityEngine;

public class CGameCenter : MonoBehaviour
{
    static string m_achievement_id;
    static long m_leaderboard_score;
    /// <summary>
    /// Operation code read by GameCenterCallBack: 0 after OpenLeaderBoard, 2 after LogIn, 3 after
    /// FinishAchievement, 4 after ReportScore, and 5 when nothing is pending, in which case the
    /// callback only resets screen rotation.
    /// </summary>
    static int m_operator = 5;
    static string m_last_user = string.Empty;
    /// <summary>
    /// Becomes true when the login callback arrives, whether or not authentication succeeded; LogIn
    /// clears it first.
    /// </summary>
    static bool m_is_authencated;
    static bool m_app_starting = true;
    /// <summary>
    /// ReportScore posts to whichever board id this holds at the moment it is called.
    /// </summary>
    public static string m_leaderboard_id = "Force8";

    public static bool OpenLeaderBoard()
    {
        // Authentication runs on every call; the leaderboard opens only from the callback, and
        // only if it reports success.
        m_operator = 0;
        Social.localUser.Authenticate(GameCenterCallBack);

        return true;
    }

    public static bool OpenAchievement()
    {
        // Unlike OpenLeaderBoard, this never starts sign-in: if the user is not yet authenticated
        // it returns false and shows nothing.
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
            return true;
        }
        else
        {
            return false;
        }
    }

    public static bool LogIn()
    {
        m_app_starting = true;
        m_operator = 2;
        m_is_authencated = false;
        Social.localUser.Authenticate(GameCenterCallBack);
        return true;
    }

    public static bool IsLogInDone()
    {
        bool ret = m_is_authencated;
        return ret;
    }

    public static string GetLocalUser()
    {
        return Social.localUser.id;
    }

    public static bool IsUserChanged()
    {

        // Example: after LogIn, the first call records id A and returns false; if the user later
        // becomes B, each call returns true until SetLastUser records B.
        if (m_app_starting == true)
        {
            m_app_starting = false;
            m_last_user = GetLocalUser();
            return false;
        }

        bool ret = false;

        if (GetLocalUser() != m_last_user)
        {
            ret = true;
        }

        return ret;
    }

    public static void SetLastUser()
    {
        m_last_user = GetLocalUser();
    }

    public static bool FinishAchievement(string id)
    {
        m_operator = 3;
        m_achievement_id = id;
        // A progress of 100.0 reports the achievement as fully completed.
        Social.ReportProgress(id, 100.0, GameCenterCallBack);

        return true;
    }

    public static bool ReportScore(long score)
    {
        m_operator = 4;
        m_leaderboard_score = score;

        Social.ReportScore(m_leaderboard_score, m_leaderboard_id, GameCenterCallBack);
        return true;
    }

    static void GameCenterCallBack(bool success)
    {
        switch (m_operator)
        {
            case 0:
                PrintAuthenticate(success);
                if (success == true)
                {
                    Social.ShowLeaderboardUI();
                }
                break;
            case 1:
                PrintAuthenticate(success);
                if (success == true)
                {
                    Social.ShowAchievementsUI();
                }
                break;
            case 2:
                // Set before the success check, so IsLogInDone means the login attempt finished,
                // not that it succeeded.
                m_is_authencated = true;
                PrintAuthenticate(success);
                if (success == true)
                {
                    Debug.Log("local user id:" + Social.localUser.id);
                }
                break;
            case 3:
                if (success == true)
                {
                    Debug.Log("finish achievement " + m_achievement_id + " ok");
                }
                else
                {
                    Debug.Log("finish achievement " + m_achievement_id + " fail");
                }
                break;
            case 4:
                if (success == true)
                {
                    Debug.Log("report score " + m_leaderboard_score + " of " + m_leaderboard_id + " ok");
                }
                else
                {
                    Debug.Log("report score fail");
                    Debug.Log("report score " + m_leaderboard_score + " of " + m_leaderboard_id + " fail");
                }
                break;
            case 5:
                break;
        }

        // Every callback, whatever the operation or outcome, ends by allowing only portrait
        // autorotation.
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;

        m_operator = 5;
    }

    static void PrintAuthenticate(bool success)
    {
        if (success == true)
        {
            Debug.Log("Authenticate ok");
        }
        else
        {
            Debug.Log("Authenticate fail");
        }
    }

    public static bool ResetAchiement()
    {
        // Resetting does not set m_operator, so the callback handles whatever code is current;
        // with the idle code 5 it only resets the rotation flags.
        UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ResetAllAchievements(GameCenterCallBack);
        return true;
    }

}
