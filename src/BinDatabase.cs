/*
 * Queues binary table payloads per table name, stamping each with a number from one counter shared
 * by all tables. It also tracks, per table, the sequence of the oldest item still queued, and
 * keeps an ordered list of table names waiting to be processed. AddTable appends to a table's
 * queue, records its sequence, notifies the sequence callback and lists the table for update.
 * GetTable peeks at the oldest item, and PopTable removes it and moves the recorded sequence to
 * the next item. The update list is consumed separately through GetTopUpdateTable and
 * PopUpdateTable. The class also holds the server id, user id and login flag, and forwards game
 * time to a callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One queued payload; the sequence and update type are fixed by AddTable when the item is created.
/// </summary>
public class BinTableItem
{
    /// <summary>
    /// Taken from the shared counter, so the values only increase across all tables; Database
    /// compares them with its cached copy to decide whether it is stale.
    /// </summary>
    public long m_data_seq;
    public int m_update_type;
    [LuaInterface.LuaByteBuffer]
    public byte[] m_data;

    public BinTableItem()
    {
        
    }
}

public class BinDatabase
{
    // 这里是设置游戏时间
    public delegate void SetGameTimeDelegate(long fake_gt, long sync_time);
    /// <summary>
    /// SetGameTime invokes this with the server time and the local seconds since startup.
    /// </summary>
    public static SetGameTimeDelegate m_set_game_time_cbk = null;

    /// <summary>
    /// 这里是用户信息从gs初始化后的回调
    /// </summary>
    public static Callback<string, long> m_set_table_seq_cbk = null;
    /// <summary>
    /// For each table, the sequence of the oldest item still queued; PopTable removes the entry
    /// when the queue empties.
    /// </summary>
    private static Dictionary<string, long> m_table_seq_map = new Dictionary<string, long>();
    /// <summary>
    /// For each table, a FIFO queue in arrival order; index 0 is always the oldest item.
    /// </summary>
    private static Dictionary<string, List<BinTableItem>> m_table_data_map = new Dictionary<string, List<BinTableItem>>();
    /// <summary>
    /// Pre-incremented by AddTable, so the first item after Init gets sequence 1.
    /// </summary>
    private static long m_seq_no = 0;

    // 更新列表
    private static List<string> m_need_update_table_list = new List<string>();
    
    // 服务器id和用户id
    private static int s_curr_sid = 0;
    private static int s_curr_uid = 0;

    private static bool s_login_over = false;

    public static void Init()
    {
        m_seq_no = 0;
        m_table_seq_map.Clear();
        m_table_data_map.Clear();

        m_need_update_table_list.Clear();

        s_curr_uid = 0;
        // The server id resets to -1 while the user id resets to 0.
        s_curr_sid = -1;

        s_login_over = false;
    }

    public static void UnInit()
    {
        // Only the callbacks are dropped; queued tables and counters stay until the next Init.
        m_set_game_time_cbk = null;
        m_set_table_seq_cbk = null;
    }

    // 需要一个 table_seq 时的回调
    public static void SetTableSeqCbk(Callback<string, long> cbk)
    {
        // A null callback is ignored and leaves any earlier one in place; a new callback is
        // immediately given the oldest sequence of every table that already has queued data.
        if (cbk != null)
        {
            m_set_table_seq_cbk = cbk;
            foreach (KeyValuePair<string, long> kvp in m_table_seq_map)
            {
                m_set_table_seq_cbk(kvp.Key, kvp.Value);
            }
        }
    }

    public static long GetSeqNo(string table_name)
    {
        // An unknown or drained table gives 0, which no item can have because sequences start at
        // 1.
        if (m_table_seq_map.ContainsKey(table_name))
        {
            return m_table_seq_map[table_name];
        }

        return 0;
    }

    public static BinTableItem GetTable(string table_name)
    {
        // Peeks without removing, so repeated calls return the same item until PopTable runs.
        if (m_table_data_map.ContainsKey(table_name) && m_table_data_map[table_name].Count > 0)
        {
            return m_table_data_map[table_name][0];
        }
        Debuger.Log("[BinDatabase]:no data, " + table_name);
        return null;
    }

    public static BinTableItem PopTable(string table_name)
    {
        if (m_table_data_map.ContainsKey(table_name) && m_table_data_map[table_name].Count > 0)
        {
            BinTableItem tb = m_table_data_map[table_name][0];

            m_table_data_map[table_name].RemoveAt(0);
            if (m_table_data_map[table_name].Count > 0)
            {
                // Moves the recorded sequence to the new head so GetSeqNo keeps reporting the
                // oldest queued item.
                m_table_seq_map[table_name] = m_table_data_map[table_name][0].m_data_seq;
            }
            else
            {
                m_table_seq_map.Remove(table_name);
            }

            return tb;
        }
        return null;
    }

    public static void AddTable(string table_name, int update_type, byte[] bindata)
    {
        long seq_no = ++m_seq_no;

        BinTableItem tb = new BinTableItem();
        tb.m_data_seq = seq_no;
        tb.m_update_type = update_type;
        tb.m_data = bindata;

        if (m_table_data_map.ContainsKey(table_name))
        {
            List<BinTableItem> tb_list = m_table_data_map[table_name];

            tb_list.Add(tb);
            m_table_data_map[table_name] = tb_list;
        }
        else
        {
            List<BinTableItem> tb_list = new List<BinTableItem>();
            tb_list.Add(tb);
            m_table_data_map.Add(table_name, tb_list);
        }

        // The smaller value is kept, and the counter only grows, so an existing entry stays at the
        // oldest queued item; for example, items for "a" stamped 1 and 3 leave the map at 1 until
        // a pop.
        if (!m_table_seq_map.ContainsKey(table_name))
        {
            m_table_seq_map.Add(table_name, seq_no);
        }
        else if (m_table_seq_map[table_name] > seq_no)
        {
            m_table_seq_map[table_name] = seq_no;
        }
        
        // The callback receives the new item's sequence, not the oldest one stored in the map.
        if (m_set_table_seq_cbk != null)
        {
            m_set_table_seq_cbk(table_name, seq_no);
        }

        // A table name appears at most once in the list however many items are queued, in the
        // order it was first added.
        if (!m_need_update_table_list.Contains(table_name))
        {
            m_need_update_table_list.Add(table_name);
        }

    }

    public static bool HasTableUpdate()
    {
        if (GetTopUpdateTable() != string.Empty)
        {
            return true;
        }
        return false;
    }

    public static string PopUpdateTable()
    {
        string table_name = string.Empty;
        if (m_need_update_table_list.Count > 0)
        {
            table_name = m_need_update_table_list[0];
            m_need_update_table_list.RemoveAt(0);
        }
        return table_name;
    }

    public static string GetTopUpdateTable()
    {
        string table_name = string.Empty;
        if (m_need_update_table_list.Count > 0)
        {
            table_name = m_need_update_table_list[0];
        }
        return table_name;
    }

    public static void SetGameTime(long gametime, long cost_time)
    {
        // Only forwards when cost_time is below 2; for example, 1 passes and 2 is dropped.
        if (cost_time < 2 && m_set_game_time_cbk != null)
        {
            // The cast truncates the seconds since startup; for example, 12.9 becomes 12.
            long cur_time = (long)Time.realtimeSinceStartup;
            m_set_game_time_cbk(gametime, cur_time);
        }
    }

    #region get_set
    public static int ServerId
    {
        get { return s_curr_sid; }
        set { s_curr_sid = value; }
    }
    public static int UserId
    {
        get
        {
            // 非Const.IsRealese返回假uid 
            if (!Const.IS_RELEASE || Application.platform == RuntimePlatform.OSXEditor)
            {
                // In non-release builds or in the macOS editor, before login is marked over and
                // while quick login is configured, the configured key is returned instead of the
                // stored uid.
                if (!s_login_over && ConfigUtil.GetBoolField(ConfigType.USE_QUICK_LOGIN))
                {
                    return ConfigUtil.GetIntField(ConfigType.QUICK_LOGIN_KEY);
                }
            }

            return s_curr_uid;
        }
        set { s_curr_uid = value; }
    }

    public static bool LoginOver
    {
        get { return s_login_over; }
        set { s_login_over = value; }
    }

    #endregion
}
