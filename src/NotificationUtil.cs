/*
 * Fetches a GCM push registration ID and hands it to the callers. ServerNotification subscribes
 * the success and failure handlers once and asks for registration. It then runs a coroutine on a
 * shared NotiHelper component that polls every 0.1 seconds until the success handler has stored an
 * ID. m_waiting_num counts the coroutines still waiting.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System;

public class NotificationUtil
{
    private static int m_badge_num = 0;

    private static NotiHelper notiHelper = null;
    private static string m_register_id = string.Empty;
    /// <summary>
    /// This guard subscribes the handlers only once; repeated += would call them once per
    /// subscription.
    /// </summary>
    private static bool m_has_init_cbk = false;
    private static int m_waiting_num = 0;

    public static void Notification(long time, string str_notify, string alertAction = "")
    {
	}

    public static void ResetBadgeNumber()
    {
    }

    public static void ResetBadgeCount()
    {
        m_badge_num = 0;
    }

    public static void ServerNotification(Action<string> TokenCallback)
    {
        if (!m_has_init_cbk)
        {
            GoogleCloudMessagingManager.registrationSucceededEvent += registrationSucceededEvent;
            GoogleCloudMessagingManager.registrationFailedEvent += registrationFailedEvent;
            GoogleCloudMessaging.checkForNotifications();
            m_has_init_cbk = true;
        }
        GoogleCloudMessaging.register("YOUR_GCM_SENDER_ID");

        if (null == notiHelper)
        {
            notiHelper = Manager.GetManagerObj().AddComponent<NotiHelper>();
            // The count starts over with each new helper, because the old one is removed only
            // after its count reached zero.
            m_waiting_num = 0;
        }
        m_waiting_num++;
        notiHelper.StartCoroutine(GetAndSendNotiToken(TokenCallback));
    }

    private static void registrationSucceededEvent(string registrationId)
    {
        Debug.Log("registrationSucceededEvent: " + registrationId);
        m_register_id = registrationId;
    }
    private static void registrationFailedEvent(string error)
    {
        Debug.Log("registrationFailedEvent: " + error);
    }

    private static IEnumerator GetAndSendNotiToken(Action<string> TokenCallback)
    {
        // Once an ID is stored, the loop is skipped. In that case the whole coroutine, callback
        // included, runs inside StartCoroutine before ServerNotification returns.
        while (m_register_id == string.Empty)
        {
            yield return new WaitForSeconds(0.1f);
        }

        TokenCallback(m_register_id);

        // Removes only the component, once no other call still waits on it; the next call adds a
        // new one.
        if (--m_waiting_num == 0)
        {
            GameObject.Destroy(notiHelper);
        }
    }
}


public class NotiHelper : MonoBehaviour
{

}
