/*
 * Platform bridge helpers. The device-id and OS-version methods return fixed empty or zero values
 * without calling the native imports, the advertising id comes from AndroidSetting, and
 * GoogleConversionTracking calls a Java proxy class through Unity's Android interop, caching the
 * current activity in a static field across calls.
 */
using UnityEngine;
using System.Timers;
using System.Text;
using Debugger = Debuger;
using System.Runtime.InteropServices;

public class ExportFunction
{

    private const string LIB_NAME_PREFIX = "symera.android.notification.";

    [DllImport("__Internal")]
    static extern void getUniqDeviceId(StringBuilder pszOut, int dwMaxOutLen);

    [DllImport("__Internal")]
    static extern void setUniqDeviceId(string deviceId);

    [DllImport("__Internal")]
    static extern float getOSVersion();

    [DllImport("__Internal")]
    static extern void getAdvertiseId(StringBuilder pszOut, int dwMaxOutLen);


    static string m_device_id = string.Empty;
    static StringBuilder sb_device_id = new StringBuilder(string.Empty, 200);
    static string m_ad_id = string.Empty;

    static AndroidJavaObject activityContext = null;
    static AndroidJavaClass sNewhandTrack = null;

    public static string GetUniqDeviceId()
    {
        // Always empty; the native getUniqDeviceId is not called.
        return string.Empty;
    }

    public static void SetUniqDeviceId(string deviceId)
    {
       
    }


    public static float GetOSVersion()
    {
        return 0;
    }




    public static string AdvertiseId()
    {
        return AndroidSetting.GetIdfa();

    }

    public static void SafeExit()
    {
        Application.Quit();
    }


    public static string GetAppVersion()
    {
        return Application.version;
    }


    public static void GoogleConversionTracking(string stat_id, string stat_label, string stat_value, bool stat_is_repeatable)
    {
        // The activity is looked up from UnityPlayer.currentActivity only on the first call; later
        // calls reuse the cached object.
        if (activityContext == null)
        {
            AndroidJavaClass jcPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (jcPlayer != null)
            {
                activityContext = jcPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }
            else
            {
                Debug.LogError("Android Player Null!");
                return;
            }
        }

        if (activityContext == null)
        {
            Debug.LogError("Android Context Null!");
            return;
        }

        try
        {
            // The proxy class name is LIB_NAME_PREFIX plus GoogleConversionTrackingProxy; it is
            // created on each call and disposed after its static method receives the activity and
            // the four tracking arguments.
            AndroidJavaClass jc = new AndroidJavaClass(LIB_NAME_PREFIX + "GoogleConversionTrackingProxy");

            if (jc != null)
            {
                jc.CallStatic("_GoogleConversionTracking", activityContext, stat_id, stat_label, stat_value, stat_is_repeatable);
                jc.Dispose();
            }
            else
            {
                Debug.LogError("Android GoogleConversionTrackingProxy NULL!");
                return;
            }
        }
        catch (AndroidJavaException ae)
        {
            // A Java-side failure is logged and swallowed, so callers get no signal that tracking
            // failed.
            Debug.LogError("AndroidJavaException:" + ae.Message);
        }

    }
}
