/*
 * Describes one scheduled callback: the time it becomes due, a type key, a parameter table passed
 * to the callback, and an optional check that can hold it back. TimerManager reads these fields
 * each time it polls.
 */
using UnityEngine;
using System.Collections;

public class TimerInfo
{
    public long m_run_time;                  //运行时间点
    public long m_type;                      //类型，如果为-1，表示可以存在多个，否则就是唯一的
    public Callback<Hashtable> m_call_back;  //回调
    public Hashtable m_param;                //回调参数
    public Callback2<bool, TimerInfo> m_check_can_request;  //是否可以回掉

    //添加全局计时器
    public TimerInfo(long run_time, Callback<Hashtable> call_back = null, long timer_type = -1, Callback2<bool, TimerInfo> check_can_request = null)
    {
        m_run_time = run_time;
        m_call_back = call_back;
        m_type = timer_type;
        // The table is always created here, so AddParam and the callback never receive a null
        // table from a new timer.
        m_param = new Hashtable();
        m_check_can_request = check_can_request;
    }

    public void AddParam(object k, object v)
    {
        // Hashtable.Add throws on a duplicate key, so any existing entry is removed first and the
        // last value for a key wins.
        if (m_param.Contains(k))
        {
            m_param.Remove(k);
        }

        m_param.Add(k, v);
    }
}
