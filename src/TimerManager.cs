/*
 * Runs scheduled TimerInfo callbacks against a simulated game clock, with all state static and
 * shared by every caller. Init attaches a component that uses Unity's repeating invoke to call
 * CheckTimer every Interval seconds. AddTimer keeps one entry per type other than -1, and
 * CheckTimer removes each due timer before calling its callback. Game time is the last accepted
 * SetGameTime value plus the whole real seconds elapsed since then.
 */
using UnityEngine;
using System;

public class TimerManager : Manager
{
    //管理器
    static TimerManager m_timer_manager;

    //每次延迟时间
    static float m_interval = 1;

    //计时器列表
    static BetterList<TimerInfo> m_timer_objects = new BetterList<TimerInfo>();

    //模拟的游戏时间, 游戏当前时间 = 记录的fake_time + 从上次设置的时间到现在经过的时间
    static long s_fake_time = 0;
    /// <summary>
    /// Real seconds since startup at the last accepted SetGameTime; while it is zero, GameTime
    /// counts from startup.
    /// </summary>
    static float s_last_sync = 0;
    static bool s_has_init_game_time = false;

    public static void Init()
    {
        // Clearing first means timers left from a previous session never fire on the new
        // component.
        m_timer_objects.Clear();

        m_timer_manager = Manager.GetManagerObj().AddComponent<TimerManager>();
        m_timer_manager.StartTimer();
    }

    public static void UnInit()
    {
        if (m_timer_manager != null)
        {
            m_timer_manager.StopTimer();
        }

        // UnInit only stops the invoke and leaves the component attached, but clearing the list
        // drops pending callbacks.
        m_timer_objects.Clear();
    }

    //开启计时器，启动自动的定时，就会轮询各个计时器
    public void StartTimer()
    {
        // CancelInvoke with no argument cancels every pending invoke on this component, so calling
        // StartTimer again never stacks two RunTimer loops.
        CancelInvoke();
        // The first run is immediate, and Interval is read only here, so a later change takes
        // effect on the next StartTimer.
        InvokeRepeating("RunTimer", 0, Interval);
    }

    //结束计时器
    public void StopTimer()
    {
        CancelInvoke("RunTimer");
    }

    private void RunTimer()
    {
        CheckTimer();
    }

    public static float Interval
    {
        get { return m_interval; }
        set { m_interval = value; }
    }

    // 添加一个计时器
    public static void AddTimer(TimerInfo item)
    {
        // Every existing entry with the same type is removed before appending; adding type 5 twice
        // leaves only the second one.
        if (item.m_type != -1)
        {
            // The index advances only when nothing was removed, because RemoveAt shifts the next
            // entry into the current slot.
            for (int index = 0; index < m_timer_objects.size; )
            {
                if (m_timer_objects[index].m_type == item.m_type)
                {
                    m_timer_objects.RemoveAt(index);
                }
                else
                {
                    index++;
                }
            }
        }

        m_timer_objects.Add(item);
    }

    // 获取一个计时器
    public static TimerInfo GetTimer(int type)
    {
        // Returns the first match in insertion order; for type -1 that is the oldest of possibly
        // many.
        for (int index = 0; index < m_timer_objects.size; ++index)
        {
            if (m_timer_objects[index].m_type == type)
            {
                return m_timer_objects[index];
            }
        }

        return null;
    }

    //移除一个计时器
    public static void RemoveTimer(int type)
    {
        for (int index = 0; index < m_timer_objects.size; ++index)
        {
            if (m_timer_objects[index].m_type == type)
            {
                m_timer_objects.RemoveAt(index);
                // Stepping back rechecks the entry that was shifted into this slot.
                --index;
            }
        }
    }

    //检测计时器
    public static void CheckTimer()
    {
        // Walking backwards lets RemoveAt run without skipping entries; timers that callbacks
        // append wait for the next tick, and a list that callbacks shrink is walked from its new end.
        for (int index = m_timer_objects.size - 1; index >= 0; index = Math.Min(index, m_timer_objects.size) - 1)
        {
            if (m_timer_objects[index].m_run_time <= GameTime())
            {
                if (m_timer_objects[index].m_check_can_request != null)
                {
                    if (!m_timer_objects[index].m_check_can_request(m_timer_objects[index]))
                    {
                        // A due timer whose check returns false stays in the list and is checked
                        // again on every tick.
                        continue;
                    }
                }

                TimerInfo obj = m_timer_objects[index];
                // Because removal happens before the callback runs, a callback that adds a timer
                // of the same type is not deleted afterward, and it does not run again in this
                // pass.
                m_timer_objects.RemoveAt(index);
                if (obj.m_call_back != null)
                {
                    obj.m_call_back(obj.m_param);
                }
            }
        }
    }

    //设置游戏时间
    public static void SetGameTime(long time, long timecost = 0)
    {
        // Calls with a cost of 2 or more leave the clock unchanged: SetGameTime(1000, 1) sets it,
        // while SetGameTime(1000, 3) is ignored.
        if (timecost < 2)
        {
            s_fake_time = time;
            s_last_sync = Time.realtimeSinceStartup;
        }
    }

    public static bool HasInitGameTime
    {
        get { return s_has_init_game_time; }
        set { s_has_init_game_time = value; }
    }

    //获取游戏时间
    public static long GameTime()
    {
        // Elapsed real time is truncated, so 2.9 seconds after a sync at 1000 gives 1001.
        return s_fake_time + (long)(Time.realtimeSinceStartup - s_last_sync);
    }

    public static float DeltaTime()
    {
        // Unlike GameTime, this keeps the fraction, and it measures time since the last sync
        // rather than per frame.
        return Time.realtimeSinceStartup - s_last_sync;
    }

    //获取unix时间
    public static long UnixTime()
    {
        long unix_time;
        DateTime now = System.DateTime.Now;
        // The constant is the tick count at 1970-01-01 UTC, and ticks are 100 ns each, so dividing
        // by 10,000,000 gives whole Unix seconds.
        unix_time = (now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000L;
        return unix_time;
    }
}
