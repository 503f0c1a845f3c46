/*
 * Holds the pending requests of one type and allows one outstanding request at a time. GetRequest
 * takes the head and, when responses are awaited, marks the queue busy until SetCanRequest clears
 * it. CanRequest is true only when the queue is idle and non-empty. The Clear methods remove
 * queued requests and return them for the caller to abandon.
 */
using UnityEngine;
using System.Collections.Generic;


public class NetReqQueue
{
    /// <summary>
    /// True from GetRequest until SetCanRequest when m_need_response is set; never set otherwise.
    /// </summary>
    private bool m_has_request = false;
    private BetterList<NetReq> m_request_list = new BetterList<NetReq>();
    private bool m_need_response = true;//是否等待返回,true 需要返回数据才会发下一条数据 ，false直接发下一条数据

    public NetReqQueue(bool need_response = true)
    {
        m_need_response = need_response;
    }

    public void RemoveTypeOfRequest(int type)
    {
        for (int i = 0; i < m_request_list.size; i++)
        {
            if (m_request_list[i].m_request_type == type)
            {
                m_request_list.RemoveAt(i);
                // Steps back so the element shifted into slot i is checked too.
                --i;
            }
        }
    }

    public bool AddRequest(NetReq param)
    {
        // A request marked m_can_abandon is refused while anything is queued or outstanding; all
        // other requests are accepted.
        if (m_request_list.size > 0 || m_has_request )
        {
			if (param.m_can_abandon)
            {
                return false;
            }
        }

        m_request_list.Add(param);
        return true;
    }

    public NetReq GetRequest()
    {
        // With m_need_response false the queue never becomes busy, so one request can go out on
        // every SendPkg pass.
        if (m_need_response)
        {
            m_has_request = true;
        }

        // Expects a non-empty queue; SendPkg checks CanRequest first.
        NetReq param = m_request_list[0];
        m_request_list.RemoveAt(0);
        return param;
    }

    public bool CanRequest()
    {
        if (!m_has_request && m_request_list.size > 0)
        {
            return true;
        }
        return false;
    }

    public List<NetReq> Uninit()
    {
        List<NetReq> ret = ClearAllRequest();
        // Unlike ClearAllRequest, this also unlocks the queue.
        m_has_request = false;
        return ret;
    }

    public List<NetReq> ClearAllRequest()
    {
        List<NetReq> reqList = new List<NetReq>();
        for (int i = 0; i < m_request_list.size; ++i)
        {
            reqList.Add(m_request_list[i]);
        }
        m_request_list.Clear();
        return reqList;
    }

    public List<NetReq> ClearAbandonRequestByCommand(string command)
    {
        List<NetReq> reqList = new List<NetReq>();
        int i = 0;
        while (i < m_request_list.size)
        {
            // i advances only when nothing was removed, since a removal shifts the next element
            // into slot i.
            if (m_request_list[i].m_command == command)
            {
                reqList.Add(m_request_list[i]);
                m_request_list.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
        return reqList;
    }

    public List<NetReq> ClearCanAbandonRequest()
    {
        List<NetReq> reqList = new List<NetReq>();
        int i = 0;
        while (i < m_request_list.size)
        {
            if (m_request_list[i].m_can_abandon)
            {
                reqList.Add(m_request_list[i]);
                m_request_list.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
        return reqList;
    }

    public BetterList<NetReq> GetAllRequest()
    {
        return m_request_list;
    }

    public void SetCanRequest()
    {
        m_has_request = false;
    }

    public int RequestNum()
    {
        return m_request_list.size;
    }
}
