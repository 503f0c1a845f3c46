/*
 * Keeps one current copy of each table and brings it up to date from BinDatabase when the table is
 * read.
 */
using System.Collections.Generic;

public class TableItem
{
    public long m_data_seq = 0;
    public byte[] m_data = null;
}

public class Database
{
    private static Dictionary<string, TableItem> m_table_data_map = new Dictionary<string, TableItem>();

    public static void Init()
    {
        m_table_data_map.Clear();
    }

    public static void UnInit()
    {
        m_table_data_map.Clear();
    }

    public static TableItem GetTable(string table_name)
    {
        TableItem tb = null;
        if (!m_table_data_map.ContainsKey(table_name))
        {
            // 客户端没有此份数据
            tb = new TableItem();
            tb.m_data_seq = 0;
            tb.m_data = null;
            m_table_data_map[table_name] = tb;
        }
        else
        {
            tb = m_table_data_map[table_name];
        }

        // Each pass copies the head of BinDatabase's queue and pops it. For example, with a local
        // sequence of 0 and queued items 2 and 5, the copy takes 2, then 5. GetSeqNo then returns
        // 0 and the loop ends with sequence 5.
        while (tb.m_data_seq < BinDatabase.GetSeqNo(table_name))
        {
            // 更新时才使用0地址表数据
            BinTableItem bin_tb = BinDatabase.GetTable(table_name);

            tb.m_data_seq = bin_tb.m_data_seq;
            tb.m_data = bin_tb.m_data;
                
            BinDatabase.PopTable(table_name);
        }

        return tb;
    }
}
