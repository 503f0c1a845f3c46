/// <summary>
/// The user's values sent with every socket request and log line. The user id is the one login
/// sets in BinDatabase. Alliance, scene, map server and map position are not held anywhere on the
/// C# side (nothing here sets them; NetReq's own m_aid/m_scene/m_msid/m_pos are separate), so they
/// are 0, and no newbie guide is known to run.
/// </summary>
public class UtilUserData
{
    public static int GetUserId()
    {
        return BinDatabase.UserId;
    }

    public static int GetAllianceId()
    {
        return 0;
    }

    public static int GetCurScene()
    {
        return 0;
    }

    public static int GetMSid()
    {
        return 0;
    }

    public static int GetCurMapPos()
    {
        return 0;
    }

    public static bool IsNewhandGuiding()
    {
        return false;
    }
}
