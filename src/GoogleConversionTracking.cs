/// <summary>
/// Maps a game event to a conversion label and an optional value, and passes them with the fixed
/// tracking id to ExportFunction.GoogleConversionTracking, then logs the event name. Nothing is
/// sent when Const.WITH_GOOGLECONVERSION is false or when the event has no case in the switch. Gem
/// purchase events set a price string and has_value. Milestone events such as guide stages and
/// castle levels keep the "0.00" default with has_value false. DAILY_FIRST_OPEN sets has_value true
/// but still sends "0.00".
/// </summary>
public class GoogleConversionTracking
{
    private const string TRACKING_ID = "YOUR_CONVERSION_ID";

    public GoogleConversionTracking ()
	{

	}

    public static void TrackAction(MATEvent mat_event)
    {
        // The feature switch is checked first, so a disabled build does no mapping and writes no
        // log.
        if (!Const.WITH_GOOGLECONVERSION)
        {
            return;
        }

        // These are the defaults for events that set no value: has_value is false and the value is
        // "0.00".
        bool has_value = false;
        string conversion_label = string.Empty;
        string value = "0.00";
        switch (mat_event)
        {
            case MATEvent.FINISH_FIRST_GUIDE_STAGE:
            {
                conversion_label = "YOUR_LABEL_FINISH_FIRST_GUIDE_STAGE";
                break;
            }
            case MATEvent.FINISH_ACADEMY_GUIDE_STAGE:
            {
                conversion_label = "YOUR_LABEL_FINISH_ACADEMY_GUIDE_STAGE";
                break;
            }
            case MATEvent.FINISH_MILITARY_GUIDE_STAGE:
            {
                conversion_label = "YOUR_LABEL_FINISH_MILITARY_GUIDE_STAGE";
                break;
            }
            // For example, BUY_10_GEMS sends value "0.99" with has_value true. Prices travel as
            // strings and are never parsed here.
            case MATEvent.BUY_10_GEMS:
            {
                value = "0.99";
                conversion_label = "YOUR_LABEL_BUY_10_GEMS";
                has_value = true;
                break;
            }
            case MATEvent.BUY_50_GEMS:
            {
                value = "4.99";
                conversion_label = "YOUR_LABEL_BUY_50_GEMS";
                has_value = true;
                break;
            }
            case MATEvent.BUY_100_GEMS:
            {
                value = "9.99";
                conversion_label = "YOUR_LABEL_BUY_100_GEMS";
                has_value = true;
                break;
            }
            case MATEvent.BUY_240_GEMS:
            {
                value = "19.99";
                conversion_label = "YOUR_LABEL_BUY_240_GEMS";
                has_value = true;
                break;
            }
            case MATEvent.BUY_665_GEMS:
            {
                value = "49.99";
                conversion_label = "YOUR_LABEL_BUY_665_GEMS";
                has_value = true;
                break;
            }
            case MATEvent.BUY_1600_GEMS:
            {
                value = "99.99";
                conversion_label = "YOUR_LABEL_BUY_1600_GEMS";
                has_value = true;
                break;
            }
            // This event is flagged as carrying a value, although value stays at the "0.00"
            // default.
            case MATEvent.DAILY_FIRST_OPEN:
            {
                conversion_label = "YOUR_LABEL_DAILY_FIRST_OPEN";
                has_value = true;
                break;
            }
            case MATEvent.CASTLE_6:
            {
                conversion_label = "YOUR_LABEL_CASTLE_6";
                break;
            }
            case MATEvent.CASTLE_9:
            {
                conversion_label = "YOUR_LABEL_CASTLE_9";
                break;
            }
            case MATEvent.CASTLE_14:
            {
                conversion_label = "YOUR_LABEL_CASTLE_14";
                break;
            }
            case MATEvent.CASTLE_20:
            {
                conversion_label = "YOUR_LABEL_CASTLE_20";
                break;
            }
            case MATEvent.CASTLE_25:
            {
                conversion_label = "YOUR_LABEL_CASTLE_25";
                break;
            }
            // Events not listed here return before both the export call and the log line, so they
            // are not tracked at all.
            default:
            {
                return;
            }
        }

        ExportFunction.GoogleConversionTracking(TRACKING_ID, conversion_label, value, has_value);
        UnityEngine.Debug.Log("[Google Conversion Track]" + mat_event.ToString());
    }
}
