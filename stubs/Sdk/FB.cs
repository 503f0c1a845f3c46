// Stand-in for the Facebook SDK's Facebook.Unity.FB: logs each call and sends nothing; Init completes at once.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool is_unity_shown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate on_init_complete, HideUnityDelegate on_hide_unity)
        {
            Debug.Log("[FB] Init");
            IsInitialized = true;
            if (on_init_complete != null) on_init_complete();
        }

        public static void ActivateApp()
        {
            Debug.Log("[FB] ActivateApp");
        }

        public static void LogAppEvent(string log_event)
        {
            Debug.Log("[FB] LogAppEvent " + log_event);
        }
    }
}
