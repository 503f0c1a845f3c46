/*
 * Sends Facebook app events in release builds only. InitFacebook skips the editors and iOS below
 * 7, initializes the SDK if needed, and reports app activation once initialization succeeds. After
 * an activation or a tracked event, 100 "ForceFlush" events are logged.
 */
using UnityEngine;
using Facebook.Unity;

public class FlurryStat : MonoBehaviour
{
	public static void InitFacebook() {
		if (Application.platform == RuntimePlatform.OSXEditor
			|| Application.platform == RuntimePlatform.WindowsEditor)
		{
			return;
		}
		// iOS versions below 7 are skipped here, while KochavaUtil also skips version 7 itself.
		if(Application.platform == RuntimePlatform.IPhonePlayer && Util.GetiOSVersion() < 7){
			return;
		}
		if (Const.IS_RELEASE) {
            if (FB.IsInitialized)
            {
                Debug.Log("send facebook activate app");
                TrackFacebookActivateApp();
            }
            else
            {
                Debug.Log("start init facebook");
                FB.Init(delegate
                    {
                        Debug.Log("init facebook suc");
                        TrackFacebookActivateApp();

                        Debug.Log("ActivateApp facebook suc");
                    }, null);
            }
        }
    }

    public static void TrackFacebookEvent(MATEvent mat_event)
    {
        string eventName = mat_event.ToString();
		Debug.Log("track fb event:" + eventName);
		// Events are only sent once the SDK is initialized, so an event tracked before init
		// completes is dropped.
		if (Const.IS_RELEASE && FB.IsInitialized) {
			FB.LogAppEvent(eventName);
			for (int i = 0; i < 100; i++) {
				FB.LogAppEvent("ForceFlush");
			}
		}
    }

    public static void TrackFacebookActivateApp()
    {
        FB.ActivateApp();
		for (int i = 0; i < 100; i++) {
			FB.LogAppEvent("ForceFlush");
		}
    }
}
