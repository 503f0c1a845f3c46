/*
 * Declares plain value types used for requirement checks, map coordinates and base records.
 * Requirement marks unset numbers with -1, and CheckRequirement collects Requirement entries with
 * an overall result. BaseBasic compares records by id, coord id and name.
 */
using UnityEngine;
using System.Collections.Generic;

public struct Requirement
{
    public int m_type;                                      //Const.unit_classify
    public string m_name;                                   //名称: name, nameKey, tech_id
    public int m_id;                                        // 物品的数量， 建筑/科技的等级
    public int m_require;                                   //require（需求的数量）
    public long m_throne_research_resource_require;         //帝国科研某建筑资源需求
    public long m_own;                                      //拥有的数量
    public string m_desc;                                   //描述
    public string m_icon_name;                              //图标地址名称
    public bool m_meeted;                                   //资源足够，建造时间减少20%
    public bool m_is_the_limit;
    public float m_reduce_resource;                         // 建造减少材料数量 万分之一为单位
    /// <summary>
    /// Only a call with an argument, such as new Requirement(false), runs this constructor. new
    /// Requirement() gives the struct default instead, with every number 0 and the strings null
    /// rather than -1 and empty.
    /// </summary>
    public Requirement(
        bool is_limit = false
        )
    {
        m_type = -1;                                    
        m_name = string.Empty;
        m_id = -1;                                      
        m_require = -1;
        m_own = -1;
        m_icon_name = string.Empty;
        m_meeted = false;
        m_is_the_limit = is_limit;
        m_desc = string.Empty;
        m_throne_research_resource_require = -1;
        m_reduce_resource = 0;
    }
}
public struct Coord
{
    public int m_x;
    public int m_y;
    public Coord(int x = 0, int y = 0)
    {
        m_x = x;
        m_y = y;
    }
    public Coord(Coord cur_coord)
    {
        m_x = cur_coord.m_x;
        m_y = cur_coord.m_y;
    }
};

public struct CheckRequirement
{
    public int m_check_result;
    // 检测结果 0 OK
    // 非0 表示当前检查的种类没有达到标准
    public ulong m_lack_classify;       //需求种类
    public int m_time;
    public int m_max_gem_cost;          //最大钻石消耗
    public List<Requirement> m_require_list;
    /// <summary>
    /// In the same way, new CheckRequirement() skips this constructor and leaves m_require_list
    /// null, while new CheckRequirement(0) creates an empty list.
    /// </summary>
    public CheckRequirement(int result = 0)
    {
        m_lack_classify = 0;
        m_check_result = result;
        m_require_list = new List<Requirement>();
        m_time = 0;
        m_max_gem_cost = 0;
    }
}
public struct BaseBasic
{
    public int m_id;
    public int m_coord_id;
    public Coord m_coord;
    public string m_name;
    public int m_unlock_block;
    /// <summary>
    /// The operators look only at m_id, m_coord_id and m_name and ignore m_coord and
    /// m_unlock_block; != is the exact negation of ==.
    /// </summary>
    public static bool operator !=(BaseBasic a, BaseBasic b)
    {
        if (a.m_id != b.m_id)
        {
            return true;
        }
        if (a.m_coord_id != b.m_coord_id)
        {
            return true;
        }
        if (a.m_name != b.m_name)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Equals and GetHashCode are not overridden, so Equals and collections use ValueType's
    /// field-by-field comparison, which also includes m_coord and m_unlock_block.
    /// </summary>
    public static bool operator ==(BaseBasic a, BaseBasic b)
    {
        if (a.m_id != b.m_id)
        {
            return false;
        }
        if (a.m_coord_id != b.m_coord_id)
        {
            return false;
        }
        if (a.m_name != b.m_name)
        {
            return false;
        }
        return true;
    }
}
