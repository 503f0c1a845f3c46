/*
 * Tracks HTTP requests from submission to completion, with one queue per request type and one
 * session per sequence number. AddRequest registers the session and queues it, dropping any queued
 * requests its abandon flags select. Each frame, SendPkg hands the head of every idle queue to
 * NetHttp, and the receive callback copies results into the session as RECEIVED.
 * HandleRequestStatus then loads the tables into BinDatabase, finishes the session, frees its
 * queue and drops it. Sessions older than their time-out are finished with NET_ERR instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetHttpProtocol : MonoBehaviour
{
    private enum REQUEST_STATUS
    {
        WAIT_SEND = 0,

        SENT = 1,

        TIMEOUT = 2,

        RECEIVED = 3,//收到response之后的finish回调

        FINISH = 4,//发完消息,收到response都算FINISH
    }

    /// <summary>
    /// Positive, so it never clashes with NetHttp's negative DATA_ERROR codes; it also marks
    /// abandoned and timed-out requests.
    /// </summary>
    public const int NET_ERR = 10000;//net error

    public static NetHttpProtocolHelper m_netHelper = null;

    /// <summary>
    /// One queue per m_request_type; a queue sends its next request only after the previous one is
    /// settled.
    /// </summary>
    private static Dictionary<int, NetReqQueue> m_type_to_queue_hash = new Dictionary<int, NetReqQueue>();
    /// <summary>
    /// Live requests keyed by m_seq_num; a request leaves this table once it is finished or
    /// abandoned.
    /// </summary>
    private static Dictionary<int, NetReq> m_session_hash = new Dictionary<int, NetReq>();

    public static void Init()
    {
        // Finishes every live session as timed out before the tables are cleared, so holders of
        // those NetReq objects see isDone and NET_ERR.
        SetAllReqTimeOut();
        ClearRequest();

        NetHttp.SetPackageReceiveCallback(ReceivePkgCallback);

        if (m_netHelper == null)
        {
            m_netHelper = Manager.GetManagerObj().AddComponent<NetHttpProtocolHelper>();
        }
    }

    public static void AddRequest(NetReq np)
    {
        //save session
        SetSession(np);

        // add to waitting queue
        bool add_ret = true;
        int type = np.m_request_type;
        np.m_begin_time = Time.realtimeSinceStartup;
        // Received data is held until HandleCanProcessReq sees that m_wait_time has elapsed since
        // m_begin_time.
        np.m_can_process_pkg = false;
        List<NetReq> abandon_req_list = new List<NetReq>();
        if (m_type_to_queue_hash.ContainsKey(type))
        {
            // Only requests still waiting in the queue can be dropped; the one already sent stays
            // in flight.
            if (np.m_abandon_other)
            {
                abandon_req_list = m_type_to_queue_hash[type].ClearAllRequest();
            }
            else if (np.m_abandon_by_commond)
            {
                abandon_req_list = m_type_to_queue_hash[type].ClearAbandonRequestByCommand(np.m_command);
            }
            else
            {
                abandon_req_list = m_type_to_queue_hash[type].ClearCanAbandonRequest();
            }
            add_ret = m_type_to_queue_hash[type].AddRequest(np);
            // A rejected request is abandoned too, so its own session is removed with NET_ERR.
            if (!add_ret)
            {
                abandon_req_list.Add(np);
            }
        }
        else
        {
            NetReqQueue req_queue = new NetReqQueue();
            req_queue.AddRequest(np);
            m_type_to_queue_hash.Add(type, req_queue);
        }

        for (int i = 0; i < abandon_req_list.Count; i++)
        {
            RemoveRequest(abandon_req_list[i].m_seq_num);
        }
    }

    /// <summary>
    /// Marks the request NET_ERR and forgets it; a response that arrives later finds no session and
    /// is ignored.
    /// </summary>
    public static void RemoveRequest(int seq)
    {
        if (m_session_hash.ContainsKey(seq))
        {
            m_session_hash[seq].m_err_code = NET_ERR;
            m_session_hash.Remove(seq);
        }
    }

    public static void ClearRequest()
    {
        m_session_hash.Clear();
        m_type_to_queue_hash.Clear();
    }

    /// <summary>
    /// Returns true for unknown or already removed seqs, so a finished request is still reported as
    /// finished after it leaves the session table.
    /// </summary>
    public static bool HasRequestFinish(int seq)
    {
        bool ret = true;
        if (m_session_hash.ContainsKey(seq))
        {
            if (m_session_hash[seq].m_status != (int)REQUEST_STATUS.FINISH)
            {
                ret = false;
            }
        }

        return ret;
    }

    public static void HandleRequestStatus()
    {
        // Finished sessions are collected and removed after the loop, because the dictionary
        // cannot change while it is being enumerated.
        List<NetReq> remove_list = new List<NetReq>();
        foreach (KeyValuePair<int, NetReq> item in m_session_hash)
        {
            NetReq temp = item.Value;
            // Receipt is handled before the time-out check, so a processable response ready in the
            // same frame as the deadline still takes effect.
            HandleReceivePkg(temp);
            ProcessReqTimeOut(temp);
            if (temp.m_status == (int)REQUEST_STATUS.FINISH)
            {
                remove_list.Add(temp);
            }
        }

        for (int i = 0; i < remove_list.Count; i++)
        {
            m_session_hash.Remove(remove_list[i].m_seq_num);
        }
    }

    private static void HandleReceivePkg(NetReq param)
    {
        if (param.m_status == (int)REQUEST_STATUS.RECEIVED && param.m_can_process_pkg)
        {
            int ret = param.m_err_code;
            // refresh_type stays 0, so any non-zero error code, NET_ERR included, skips loading
            // tables.
            int refresh_type = 0;
            param.m_status = (int)REQUEST_STATUS.FINISH;
            param.isDone = true;
            if (ret != 0 && refresh_type != 1)
            {
                SetCanRequest(param);
                return;
            }

            for (int i = 0; i < param.m_table_data_list.Count; i++)
            {
                NetReq.TableDataNode node = param.m_table_data_list[i];
                BinDatabase.AddTable(node.m_table_name, 0, node.m_data);
            }
            SetCanRequest(param);
        }
    }

    private static void ReceivePkgCallback(int seq,HttpPackage pkg)
    {
        if (m_session_hash.ContainsKey(seq))
        {
            NetReq request = m_session_hash[seq];
            request.m_table_data_list = pkg.m_data_list;
            request.m_err_code = pkg.m_ret_code;
            request.m_status = (int)REQUEST_STATUS.RECEIVED;
        }
    }

    public static void ProcessReqTimeOut(NetReq param)
    {
        // The deadline counts from AddRequest, so time spent waiting in the queue is included.
        // With the default 15 s and a begin time of 100.0, any unfinished request is timed out
        // after 115.0.
        float dead_line = param.m_begin_time + param.m_time_out;
        if (dead_line < Time.realtimeSinceStartup && param.m_status != (int)REQUEST_STATUS.FINISH)
        {
            SetReqTimeOut(param);
            Debuger.LogError("[Socket]" + param.m_command + " request timeout, now reconnect socket, seq:" + param.m_seq_num);
        }
    }

    private static void SetAllReqTimeOut()
    {
        foreach (KeyValuePair<int, NetReq> item in m_session_hash)
        {
            SetReqTimeOut(item.Value);
            Debuger.LogError("[Socket]Force Time out before reconnect, " + item.Value.m_command + " request timeout, now reconnect socket, seq:" + item.Value.m_seq_num);
        }
    }

    private static void SetReqTimeOut(NetReq param)
    {
        // Freeing the queue first lets its next request go out on the following SendPkg.
        SetCanRequest(param);

        param.m_status = (int)REQUEST_STATUS.FINISH;
        param.isDone = true;
        Debug.LogError("enter setreqtimeout");
        param.m_is_time_out = true;
        param.m_err_code = NET_ERR;
    }

    private static int SetSession(NetReq param)
    {
        if (m_session_hash.ContainsKey(param.m_seq_num))
        {
            m_session_hash.Remove(param.m_seq_num);
        }
        m_session_hash.Add(param.m_seq_num, param);
        return 0;
    }

    public static void SendPkg()
    {
        foreach (KeyValuePair<int, NetReqQueue> item in m_type_to_queue_hash)
        {
            // Sends at most one request per type per frame, and only while the queue has nothing
            // outstanding.
            if (item.Value.CanRequest())
            {
                NetReq temp = item.Value.GetRequest();
                
                NetHttp.AddPackage(new HttpPackage(temp));

                temp.m_status = (int)REQUEST_STATUS.SENT;
                Debuger.Log("[Http]send request type:" + item.Key + ", cmd:" + temp.m_command);
            }
        }
    }

    public static void SetCanRequest(NetReq param)
    {
        int type = param.m_request_type;
        if (m_type_to_queue_hash.ContainsKey(type))
        {
            m_type_to_queue_hash[type].SetCanRequest();
        }
    }

    public static void HandleCanProcessReq()
    {
        float cur_time = Time.realtimeSinceStartup;
        foreach (KeyValuePair<int, NetReq> item in m_session_hash)
        {
            NetReq req = item.Value;
            // The default m_wait_time of -1 makes a request processable on the first pass.
            if (req.m_begin_time + req.m_wait_time <= cur_time)
            {
                req.m_can_process_pkg = true;
            }
        }
    }
}
