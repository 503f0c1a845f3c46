// Stand-in for Prime31's Google Cloud Messaging plugin: no push service; register answers at once
// with a registration id derived from the sender id.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Prime31
{
    public static class GoogleCloudMessagingManager
    {
        public static Action<string> registrationSucceededEvent;
        public static Action<string> registrationFailedEvent;
    }

    public static class GoogleCloudMessaging
    {
        public static void checkForNotifications()
        {
            Debug.Log("[GoogleCloudMessaging] checkForNotifications");
        }

        public static void register(string gcm_sender_id)
        {
            Debug.Log("[GoogleCloudMessaging] register " + gcm_sender_id);
            string registration_id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(gcm_sender_id ?? ""))).ToLowerInvariant();
            if (GoogleCloudMessagingManager.registrationSucceededEvent != null) GoogleCloudMessagingManager.registrationSucceededEvent(registration_id);
        }
    }
}
