/*
 * Sends named events to the Kochava tracker, each with a revenue string. Nothing is sent when
 * Const.WITH_KOCHAVA is false or on iOS 7 and below. Gem purchases carry a price string, OPEN_GAME
 * carries a label, and all other events carry an empty string.
 */
using UnityEngine;

public class KochavaUtil : MonoBehaviour {

    public static void TrackAction(MATEvent mat_event)
    {
        if (!Const.WITH_KOCHAVA) {
            return;
        }
        if(UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer && Util.GetiOSVersion() <= 7){
            return;
        }
        Debug.Log("kochava mat_event: " + mat_event);
        string revenue = string.Empty;
        // Events not listed here fall to default and keep the empty revenue. For example,
        // BUY_240_GEMS sends "19.99", while CASTLE_6 sends "".
        switch (mat_event) {
        case MATEvent.FINISH_FIRST_GUIDE_STAGE:
        case MATEvent.FINISH_ACADEMY_GUIDE_STAGE:
        case MATEvent.FINISH_MILITARY_GUIDE_STAGE:
        case MATEvent.FINISH_HERO_HALL_GUIDE_STAGE:
        case MATEvent.FINISH_LEVEL_UP_KING_SKILL_GUIDE_STAGE:
        case MATEvent.FINISH_OCCUPY_RESOURCE:
        case MATEvent.FINISH_ASSIGN_HERO_SKILL:
        case MATEvent.FINISH_ALL_GUIDE_STAGE:
        case MATEvent.CASTLE_6:
        case MATEvent.CASTLE_9:
        case MATEvent.CASTLE_14:
        case MATEvent.CASTLE_20:
        case MATEvent.CASTLE_25:
            revenue = string.Empty;
            break;
        case MATEvent.OPEN_GAME:
            revenue = "open_game";
            break;
        case MATEvent.DAILY_FIRST_OPEN:
            revenue = string.Empty;
            break;
        case MATEvent.BUY_10_GEMS:
            revenue = "0.99";
            break;
        case MATEvent.BUY_50_GEMS:
            revenue = "4.99";
            break;
        case MATEvent.BUY_100_GEMS:
            revenue = "9.99";
            break;
        case MATEvent.BUY_240_GEMS:
            revenue = "19.99";
            break;
        case MATEvent.BUY_375_GEMS:
            revenue = "29.99";
            break;
        case MATEvent.BUY_665_GEMS:
            revenue = "49.99";
            break;
        case MATEvent.BUY_1600_GEMS:
            revenue = "99.99";
            break;
        default:
            break;
        }
        // The enum name itself is used as the event name.
        Kochava.Tracker.SendEvent(mat_event.ToString(), revenue);
    }
    /// <summary>
    /// Returns a fixed placeholder on iOS 7 and below. This method does not check
    /// Const.WITH_KOCHAVA.
    /// </summary>
    public static string GetKochavaDid()
    {
        if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer && Util.GetiOSVersion() <= 7) {
            return "no-kochava-id";
        }
        return Kochava.Tracker.GetDeviceId();
    }
}
