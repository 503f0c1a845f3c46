// Stand-in for the Kochava tracker SDK's Kochava.Tracker: logs each event and sends nothing; the
// device id is the device's own identifier.
using UnityEngine;

namespace Kochava
{
    public static class Tracker
    {
        public static void SendEvent(string event_name, string event_info)
        {
            Debug.Log("[Kochava] SendEvent " + event_name + " " + event_info);
        }

        public static string GetDeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
