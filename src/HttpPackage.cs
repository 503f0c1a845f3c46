/*
 * Holds one HTTP request's sequence, URL and timeout, copied from a NetReq, together with fields
 * for its result code, error, timeout flag, time cost and received table nodes.
 */
using System.Collections.Generic;

public class HttpPackage
{
    public int m_seq;                         // 统一序列号
    public string m_url;                      // 请求url
    public float m_time_out ;                 // 超时时间
    public int m_ret_code ;                   // 返回值
    public string m_error;                    // 错误信息
    public bool m_is_time_out;	              // 是否超时
    public float m_time_cost;                 // 耗时
    public List<NetReq.TableDataNode> m_data_list;

    public HttpPackage(NetReq param)
    {
        // The list starts empty rather than null, so callers can add to it directly.
        m_data_list = new List<NetReq.TableDataNode>();
        m_seq = param.m_seq_num;
        m_url = param.ToUrl();
        m_time_out = param.m_time_out;
    }
}
