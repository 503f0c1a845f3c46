/*
 * Reads an advertising identifier on Android through a Java proxy class, and reports whether
 * Google Play services are available. Both methods share a cached Unity activity, fetched once
 * from UnityPlayer.currentActivity and passed to the proxy's static calls. GetIdfa also caches its
 * result in idfa. When the services check fails it falls back to the device unique identifier, and
 * it returns an empty string on any error.
 */
using UnityEngine;

public class AndroidSetting{
	const string LIB_NAME_PREFIX = "symera.android.notification.";
	static string idfa = string.Empty;
	static AndroidJavaObject activityContext = null;
	public static string GetIdfa(){
		// A non-empty cached value is returned at once. Every failure path leaves idfa empty or
		// returns early, so the next call tries the Java side again.
		if (string.Empty != idfa)
			return idfa;
		
		//get UnityPlayer's activity
		if(activityContext == null){
			AndroidJavaClass jcContext = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			if(jcContext != null){
				activityContext = jcContext.GetStatic<AndroidJavaObject>("currentActivity");
			}else{
				Debug.LogError("Android Player Null!");
				return string.Empty;
			}
		}//activityContext == null
		
		//the activity == null
		if(activityContext == null){
			Debug.LogError("Android Context Null!");
			return string.Empty;
		}
		//call java so
		try{
			AndroidJavaClass jcProxy = new AndroidJavaClass(LIB_NAME_PREFIX + "GooglePlayServiceProxy");
			if(jcProxy != null){
				if(jcProxy.CallStatic<bool>("IsGooglePlayServicescEnable",activityContext)){
					idfa = jcProxy.CallStatic<string>("GetIdfa",activityContext);
				}else{
					idfa = SystemInfo.deviceUniqueIdentifier;
				}
				jcProxy.Dispose();
			}else{
				Debug.LogError("Android GooglePlayServiceProxy NULL!");
				return string.Empty;
			}
		}catch(AndroidJavaException ae){
			Debug.LogError("AndroidJavaException:" + ae.Message);
			return string.Empty;
		}
		
		// A returned string containing "Exception" is taken as a failure and cleared, so it is
		// neither cached nor returned.
		if(idfa.Contains("Exception"))
			idfa = string.Empty;
		
		
		return idfa;
	}	
	public static bool IsGooglePlayServiceEnabled(){
		
		//get UnityPlayer's activity
		if(activityContext == null){
			AndroidJavaClass jcContext = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			if(jcContext != null){
				activityContext = jcContext.GetStatic<AndroidJavaObject>("currentActivity");
			}else{
				Debug.LogError("Android Player Null!");
				return false;
			}
		}//activityContext == null
		
		//the activity == null
		if(activityContext == null){
			Debug.LogError("Android Context Null!");
			return false;
		}
		
		//call java so
		AndroidJavaClass jcProxy = new AndroidJavaClass(LIB_NAME_PREFIX + "GooglePlayServiceProxy");
		if(jcProxy == null)
			return false;
		
		bool is_enabled = jcProxy.CallStatic<bool>("IsGooglePlayServicescEnable",activityContext);
		jcProxy.Dispose();
		return is_enabled;

	}
}
