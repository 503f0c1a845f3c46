/*
 * Queues short text report lines and sends them as UDP datagrams, one at a time, from the Unity
 * main loop. Init resolves the host asynchronously, and only then creates the client and endpoint
 * and sets m_is_init_suc. It also attaches UDPSenderHelper, whose Update calls RealSendMessage
 * every frame. The sendMessage methods append identifying fields under a lock. RealSendMessage
 * takes the oldest entry, starts BeginSend and holds m_is_sending until SendCallback ends the
 * send, so at most one datagram is in flight and the rest wait in arrival order.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

public class UDPSender : MonoBehaviour
{

private static IPEndPoint m_remoteEndPoint;
private static UdpClient m_client;
private static string m_ip = "203.0.113.10";
private static int m_port = 28001;
private static List<string> m_msg_list = new List<string>();
private static bool m_is_sending = false;
private static string m_did = Util.GetDeviceId();
private static System.Object m_msg_list_lock = new System.Object();
private static bool m_is_init_suc = false;

public static void Init()
{
    m_ip = "203.0.113.11";
    m_port = 28001;
    // Passes both values by ref so UrlReplaceModel can swap in another host and port before
    // resolution.
    UrlReplaceModel.ReplaceHost(ref m_ip, ref m_port);
    Debug.Log("[UDPSender]init, ip:" + UDPSender.m_ip + ", port:" + UDPSender.m_port);

    IPAddress ipAddress = null;
    System.Net.Dns.BeginGetHostEntry(UDPSender.m_ip, delegate(IAsyncResult result_addr) {
        try
        {
            IPHostEntry address = Dns.EndGetHostEntry(result_addr);
            // Takes the first IPv4 or IPv6 address in the order DNS returns them, and the
            // UdpClient is created for that address family.
            foreach (IPAddress addr in address.AddressList)
            {
                if (addr.AddressFamily == AddressFamily.InterNetworkV6 || addr.AddressFamily == AddressFamily.InterNetwork)
                {
                    ipAddress = addr;
                    break;
                }
            }
            Debug.Log("[UDPSender]host suc, ip:" + ipAddress.ToString());
            if (ipAddress != null)
            {
                UDPSender.m_remoteEndPoint = new IPEndPoint(ipAddress, m_port);
                UDPSender.m_client = new UdpClient(ipAddress.AddressFamily);
                m_is_init_suc = true;
            }
        }
        catch (Exception ex)
        {
            Debuger.Log("[Socket]udp get host:" + ex.Message);
        }
    }, new object());

    // Runs right after the lookup starts, without waiting for it; messages queued before the
    // callback sets m_is_init_suc stay in the list.
    UDPSender.m_is_sending = false;
    UDPSender.m_did = Util.GetDeviceId();
    Manager.GetManagerObj().AddComponent<UDPSenderHelper>();
}

public static void sendMessage(string message)
{
    // Fields are appended as |key=value pairs, so an input of "login" becomes "login|did=…|ts=…"
    // followed by uid, platform and advs.
    message = message + "|did=" + UDPSender.m_did + "|ts=" + TimerManager.GameTime() + "|uid=" + UtilUserData.GetUserId() + "|platform="
        + Util.GetPlatform() + "|advs=" + Const.CLIENT_AD_VERSION;
    lock (m_msg_list_lock) {
        m_msg_list.Add(message);
    }
}

public static void sendMessageOnlyDeviceid(string message)
{
    message = message + "|did=" + UDPSender.m_did;
    lock (m_msg_list_lock)
    {
        m_msg_list.Add(message);
    }
}

public static void RealSendMessage()
{
    if (m_msg_list.Count == 0 || m_is_sending == true || m_is_init_suc == false) return;
    m_is_sending = true;
    string msg_to_send = string.Empty;
    lock(m_msg_list_lock)
    {
        msg_to_send = m_msg_list[0];
        m_msg_list.RemoveAt(0);
    }
    try
    {
        if (msg_to_send != string.Empty)
        {
            Debuger.Log("[UDPSender]sending:" + msg_to_send);
            Byte[] sendBytes = Encoding.UTF8.GetBytes(msg_to_send);
            m_client.BeginSend(sendBytes, sendBytes.Length, m_remoteEndPoint, SendCallback, m_client);
        }
        else
        {
            m_is_sending = false;
        }

    }
    catch (Exception err)
    {
        Debuger.Log("[UDPSender]err:" + err.Message.ToString());
        m_is_sending = false;
    }
}

private static void SendCallback(System.IAsyncResult ar)
{
    try
    {
        UdpClient u = (UdpClient)ar.AsyncState;
        Debuger.Log("[UDPSender]number of bytes sent:" + u.EndSend(ar));
        m_is_sending = false;
    }
    catch (Exception ex)
    {
        Debuger.Log("[Socket]udp send call back, " + ex.Message);
        m_is_sending = false;
    }
}

} //end class


/// <summary>
/// udp发送帮助类
/// </summary>
public class UDPSenderHelper : MonoBehaviour
{
    void Update()
    {
        UDPSender.RealSendMessage();
    }
}
