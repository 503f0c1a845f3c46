/*
 * Pools item Transforms under one parent so UI lists can be refilled without creating objects each
 * time. There are two separate modes. In the first, two Init overloads set one template, and
 * Instantiate, AddItem and ReturnItem hand out slots from the parallel lists create_item_list and
 * item_in_use_list, placed on a grid of equal cells. In the second, the Init taking an Item list
 * and GopInstantiate keep a pool per item type in two dictionaries and stack blocks of different
 * heights downward over successive calls.
 */
using UnityEngine;
using System.Collections.Generic;

//物品，列表创建帮助类
public class ObjInstantian
{
    /// <summary>
    /// Describes one item type: m_name is matched against child names, m_width and m_height size
    /// the widget and layout cell, and m_line_num is the number of items per row.
    /// </summary>
    public struct Item
    {
        //传递Item 属性
        public string m_name;   
        public int m_height;
        public int m_width;
        public int m_line_num;
    }

    public Transform cur_parent;                        //预制父物件
    /// <summary>
    /// Parallel to item_in_use_list: index i in both lists is the same slot, so every add or remove
    /// touches both.
    /// </summary>
    private List<Transform> create_item_list = new List<Transform>();   //实例化本体
    private List<bool> item_in_use_list = new List<bool>();             //item是否使用中
    /// <summary>
    /// Cloned when no free slot exists; in the child-based Init it is also slot 0 of
    /// create_item_list.
    /// </summary>
    private GameObject instantiate_obj;                 //实例化原型        
    private float create_item_height;
    private float create_item_width;
    /// <summary>
    /// Kept as float, so the modulo and division in Instantiate's position formula are float
    /// operations.
    /// </summary>
    private float create_item_line_num;
    private string create_item_name;

    private List<Item> m_item_list = new List<Item>();
    /// <summary>
    /// Running distance below the parent of the current GopInstantiate row, positive downward. It
    /// persists between calls, so a later call continues under an earlier one, and
    /// m_last_trans_height supplies the previous item's half height.
    /// </summary>
    private float m_insert_position_y;
    private float m_last_trans_height;


    /// <summary>
    /// Keyed by index into m_item_list, not by name; each list holds every Transform registered or
    /// cloned for that type.
    /// </summary>
    private Dictionary<int, List<Transform>> m_has_create_trans_dict = new Dictionary<int, List<Transform>>();     //记录原型生成的实例物件
    /// <summary>
    /// Per type, the leading part of the created list that is placed now; its count is the index of
    /// the next reusable created entry.
    /// </summary>
    private Dictionary<int, List<Transform>> m_has_used_trans_dict = new Dictionary<int, List<Transform>>();       //记录使用中的物件 line属性

    private string m_last_trans_ui_name = string.Empty;

    //通过获取父节点上子节点初始化
    public void Init(Transform parent, GameObject instantiate, float height = 0, float width = 0, int line_num = 1)
    {
        cur_parent = parent;
        Transform transform_temp = null;
        // Only direct children are searched. If the template is one of them, a copy made at the
        // scene root becomes the template and the child is destroyed, so it no longer shows among
        // the items.
        for (int i = 0; i < parent.childCount; ++i)
        {
            if (parent.GetChild(i) == instantiate.transform)
            {
                transform_temp = parent.GetChild(i);
                break;
            }
        }

        if (transform_temp == null)
        {
            instantiate_obj = instantiate;
            create_item_name = instantiate_obj.name;
        }
        else
        {
            instantiate_obj = GameObject.Instantiate(transform_temp.gameObject);
            create_item_name = transform_temp.name;
            GameObject.DestroyImmediate(transform_temp.gameObject);
        }
        // Sizes come straight from the arguments; with the zero defaults, every Instantiate cell
        // lands at the origin.
        create_item_height = height;
        create_item_width = width;
        create_item_line_num = line_num;
    }

    /// <summary>
    /// 特别高度和下一个的宽度  
    /// </summary>
    /// <param name="height"></param>
    /// <param name="line_num"></param>
    /// <param name="force_bouns"></param>
    public void Init(Transform parent,float height = 0,float width = 0, int line_num = 1, bool force_bouns = false)
    {
        // Every existing child becomes a free slot, switched off through Util.SetActive, and is
        // reused before any clone is made.
        for (int i = 0, j = parent.childCount; i < j; ++i)
        {
            create_item_list.Add(parent.GetChild(i));
            item_in_use_list.Add(false);
            Util.SetActive(create_item_list[i], false);
        }
         
        cur_parent = parent;
        // Needs at least one child: slot 0 is both the first slot and the template, and on an
        // empty list this index throws.
        create_item_name = create_item_list[0].name;
        instantiate_obj = create_item_list[0].gameObject;


        create_item_line_num = line_num;
        // With force_bouns the caller's sizes are used; otherwise the cell is the NGUI widget
        // bounds of the first child.
        if (force_bouns)
        {
            create_item_height = height;
            create_item_width = width;
        }
        else
        {
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(create_item_list[0],true);

            create_item_height = bounds.size.y;
            create_item_width = bounds.size.x;
        }
    }

    //清空数据
    public void Clear()
    {
        // Destroys every slot immediately rather than hiding it; both lists are then emptied. The
        // child-based Init's template is slot 0, so it is only hidden and stays for later clones.
        for (int i = 0; i < create_item_list.Count; ++i)
        {
            if(create_item_list[i] != null && create_item_list[i].gameObject != instantiate_obj)
                GameObject.DestroyImmediate(create_item_list[i].gameObject);
            else if(create_item_list[i] != null)
                Util.SetActive(create_item_list[i], false);
        }

        create_item_list.Clear();
        item_in_use_list.Clear();
    }


    //实例化 返回
    public void Instantiate(int need_num, ref List<Transform> need_list,bool re_pos = true)
    {
        need_list.Clear();
        Transform transform_temp = null;
        
        // Slots are taken from index 0 upward, whatever earlier AddItem or ReturnItem calls did;
        // once the existing slots run out, new template clones are appended to both lists.
        for(int i = 0 ,j = need_num ,k = create_item_list.Count;i < j ; ++i)
        {
            //未实例化
            if (i < k)
            {
                transform_temp = create_item_list[i];
                item_in_use_list[i] = true;
            }
            else
            {
                transform_temp = GameObject.Instantiate(instantiate_obj).transform;
                create_item_list.Add(transform_temp);
                item_in_use_list.Add(true);
            }
            transform_temp.parent = cur_parent;
            transform_temp.name = create_item_name;
            transform_temp.localScale = Vector3.one;

            if (re_pos)
            {
                float between_offset = 0;
                // Column is i % line_num times width, row is (int)(i / line_num) times height,
                // shifted down half a cell. Example: line_num 3, width 100, height 50, i 4 gives x
                // 100 and y -(1*50) - 25 = -75.
                transform_temp.localPosition = new Vector3((i % create_item_line_num) * create_item_width,-(int)(i / create_item_line_num) * (create_item_height + between_offset) - (0.5f * create_item_height),0);
            }
            transform_temp.localEulerAngles = Vector3.zero;
            Util.SetLayer(transform_temp.gameObject, cur_parent.gameObject.layer);
            Util.SetActive(transform_temp, true);
            // Only the last item gets its shadow_trans child switched off and every earlier one
            // gets it switched on, so a reused slot does not keep the state it had in a longer
            // list.
            if (i == j - 1)
            {
                //scollview does not need shadow_trans 
                Transform shadow_tran = transform_temp.FindChild("shadow_trans");
                if (shadow_tran != null)
                    shadow_tran.gameObject.active = false;
            }
            else
            {
                Transform shadow_tran = transform_temp.FindChild("shadow_trans");
                if (shadow_tran != null)
                    shadow_tran.gameObject.active = true;
            }

            need_list.Add(transform_temp);
        }

        // Slots past need_num are marked free and switched off; with need_num 0 every slot is
        // released.
        for(int i = need_num ,j = create_item_list.Count;i < j; ++i)
        {
            create_item_list[i].name = create_item_name;
            item_in_use_list[i] = false;
            Util.SetActive(create_item_list[i], false);
        }
    }

    public List<Transform> Instantiate(int need_num, bool re_pos = true)
    {
        List<Transform> need_list = new List<Transform>();
        Instantiate(need_num,ref need_list,re_pos);
        return need_list;
    }


    //获得一个物件 
    public Transform AddItem()
    {
        Transform transform_temp = null;
        // Takes the lowest-index free slot and clones only when none is free; the item goes to the
        // parent's origin, so the caller positions it.
        for(int i = 0 ;i < item_in_use_list.Count;++i)
        {
            if(!item_in_use_list[i])
            {
                transform_temp = create_item_list[i];
                item_in_use_list[i] = true;
                break;
            }
        }
        if(transform_temp == null)
        {
            transform_temp = GameObject.Instantiate(instantiate_obj).transform;
            create_item_list.Add(transform_temp);
            item_in_use_list.Add(true);
        }
        Util.SetActive(transform_temp, true);
        transform_temp.parent = cur_parent;
        transform_temp.name = create_item_name;
        transform_temp.localScale = Vector3.one;
        transform_temp.localPosition = Vector3.zero;
        transform_temp.localEulerAngles = Vector3.zero;
        Util.SetLayer(transform_temp.gameObject, cur_parent.gameObject.layer);
        return transform_temp;
    }

    //返还一个物件
    public void ReturnItem(Transform return_trans, bool set_status = false)
    {
        // set_status is the active state to leave it in. A Transform not found in create_item_list
        // is still set and reparented, but no slot is marked free.
        Util.SetActive(return_trans, set_status);
        if (return_trans.parent != cur_parent)
        {
            return_trans.parent = cur_parent;
        }
        for (int i = 0; i < create_item_list.Count; ++i)
        {
            if (create_item_list[i] == return_trans)
            {
                item_in_use_list[i] = false;
                create_item_list[i].name = create_item_name;
                break;
            }
        }
    }

    public int GetItemCount()
    {
        return create_item_list.Count;
    }

    //返回所有访问过的物件
    public void ReturnAllItem()
    {
        // Unlike Instantiate's trailing loop, this also reparents every slot, so items moved
        // elsewhere come back under cur_parent.
        for (int i = 0,j = create_item_list.Count; i<j; ++i)
        { 
            create_item_list[i].parent = cur_parent;
            create_item_list[i].name = create_item_name;
            item_in_use_list[i] = false;
            Util.SetActive(create_item_list[i], false);
        }
    }

    public void DeleteItem(Transform delete_trans)
    {
        for (int i = 0; i < create_item_list.Count; ++i)
        {
            if (create_item_list[i] == delete_trans)
            {
                create_item_list.RemoveAt(i);
                item_in_use_list.RemoveAt(i);
                GameObject.DestroyImmediate(delete_trans.gameObject);
                // Unity's == treats a destroyed object as null, so this holds when the deleted
                // item was the template itself (slot 0 in the child-based Init); the new first
                // slot then becomes the template.
                if (instantiate_obj == null && create_item_list.Count > 0)
                {
                    instantiate_obj = create_item_list[0].gameObject;
                }
                break;
            }
        }
    }

    public void DestoryAllItem()
    {
        // Deletes every slot except index 0, then returns that one switched off, so the
        // child-based template survives. Needs at least one slot, or create_item_list[0] throws.
        while (create_item_list.Count > 1)
        {
            DeleteItem(create_item_list[1]);
        }
        ReturnItem(create_item_list[0]);
    }

    //初始化method2
    public void Init(Transform parent, List<Item> item_list)
    {
        // The dictionaries are not cleared, so calling this again adds registrations on top of
        // earlier ones.
        cur_parent = parent;
        m_item_list = item_list;
        // Children are walked from last to first, so each type's list is in reverse sibling order,
        // and entry 0, the clone source in GopInstantiate, is the last matching child.
        for (int i = parent.childCount - 1; i >= 0; --i)
        {
            Transform trans_temp = parent.GetChild(i);
            // Every child gets a UIWidget whether or not it matches; a child whose name appears in
            // several items is registered under each of their indices.
            UIWidget widget = trans_temp.gameObject.AddComponent<UIWidget>();
            for (int j = item_list.Count - 1; j >= 0; --j)
            {
                Item cur_item = item_list[j];
                if (cur_item.m_name == trans_temp.name)
                {
                    widget.SetRect(0, 0, item_list[j].m_width, item_list[j].m_height);
                    List<Transform> list_temp = new List<Transform>();
                    if (m_has_create_trans_dict.ContainsKey(j))
                    {
                        list_temp = m_has_create_trans_dict[j];
                    }
                    else
                    {
                        m_has_create_trans_dict.Add(j, list_temp);
                    }
                    list_temp.Add(trans_temp);
                    Util.SetActive(trans_temp, false);
                }
            }
        }
    }


    /// <summary>
    /// 实例化创建,从上往下
    /// </summary>
    /// <param name="need_num"></param>
    /// <param name="need_list"></param>
    /// <param name="obj_index"></param>
    /// <param name="is_first_line">是否是第一行，决定出创建的第一个物体的位置</param>
    public void GopInstantiate(int need_num, ref List<Transform> need_list, int obj_index, bool is_first_line = true, int top_empty_gap = 0)
    {
        // An out-of-range obj_index returns before need_list is cleared; a type with no registered
        // children returns after clearing it.
        if (m_item_list.Count <= obj_index)
        {
            UnityEngine.Debug.LogError("ERROR, NO THIS OBJECT");
            return;
        }

        //重置数据
        if (is_first_line)
        {
            m_has_used_trans_dict.Clear();
            foreach (var pair in m_has_create_trans_dict)
            {
                foreach (var cur in pair.Value)
                {
                    Util.SetActive(cur, false);
                }
            }
        }
		
        need_list.Clear();

        Transform current_using_transform = null;
        List<Transform> create_trans_list_with_current_type_obj = new List<Transform>();
        List<Transform> used_trans_list_with_current_type_obj = new List<Transform>();

        if (m_has_create_trans_dict.ContainsKey(obj_index))
        {
            create_trans_list_with_current_type_obj = m_has_create_trans_dict[obj_index];
        }
        else
        {
            UnityEngine.Debug.LogError("ERROR, NO THIS OBJECT");
            return;
        }

        if (m_has_used_trans_dict.ContainsKey(obj_index))
        {
            used_trans_list_with_current_type_obj = m_has_used_trans_dict[obj_index];
        }
        else
        {
            m_has_used_trans_dict.Add(obj_index, used_trans_list_with_current_type_obj);
        }


        float height = m_item_list[obj_index].m_height;
        float width = m_item_list[obj_index].m_width;
        int line_num = m_item_list[obj_index].m_line_num;



        // Centres the row on x 0: with line_num 3 and width 100 the offset is -100, giving columns
        // at -100, 0 and 100.
        Vector3 temp_parent_offset = new Vector3((-1) * ((line_num - 1)) * (width / 2.0f), 0, 0);




        // for no repition trans
        int free_items_count = create_trans_list_with_current_type_obj.Count - used_trans_list_with_current_type_obj.Count;






        for (int i = 0, j = need_num; i < j; ++i)
        {
            if (i < free_items_count)
            {
                current_using_transform = create_trans_list_with_current_type_obj[used_trans_list_with_current_type_obj.Count];
                used_trans_list_with_current_type_obj.Add(current_using_transform);
            }
            else
            {
                current_using_transform = GameObject.Instantiate(create_trans_list_with_current_type_obj[0].gameObject).transform;
                create_trans_list_with_current_type_obj.Add(current_using_transform);
                used_trans_list_with_current_type_obj.Add(current_using_transform);
            }

            Util.SetActive(current_using_transform, true);
            Util.SetLayer(current_using_transform.gameObject, cur_parent.gameObject.layer);
            current_using_transform.parent = cur_parent;
            current_using_transform.name = m_item_list[obj_index].m_name;
            current_using_transform.localScale = Vector3.one;

            // A new layout puts the first row's centre half a height down. A continuing call steps
            // past the previous item's lower half, a gap of one twentieth of the new height, and
            // the new upper half. A new row starts every line_num items. Example: height 40,
            // line_num 3, four items give rows at 20 and 60; a next call with height 60 starts at
            // 60 + 3 + 30 + 20 = 113.
            if (i == 0)
            {
                if (is_first_line)
                {
                    m_insert_position_y = height / 2f;
                }
                else
                {
                    m_insert_position_y += height / 20f;                            
                    m_insert_position_y += height / 2f;
                    m_insert_position_y += m_last_trans_height / 2f;
                }
                
                m_insert_position_y += top_empty_gap;
            }
            else
            {
                if (i % line_num == 0)
                {
                    m_insert_position_y += height;
                }
            }

            current_using_transform.localPosition = new Vector3((i % line_num) * width, -m_insert_position_y, 0) 
                                                        + temp_parent_offset;
            current_using_transform.localEulerAngles = Vector3.zero;

            m_last_trans_height = height;
            need_list.Add(current_using_transform);
        }

        // Created entries past the used count are switched off and renamed, so clones left from a
        // longer earlier block do not stay visible.
        for (int i = used_trans_list_with_current_type_obj.Count, j = create_trans_list_with_current_type_obj.Count; i < j; ++i)
        {
            create_trans_list_with_current_type_obj[i].name = m_item_list[obj_index].m_name;
            Util.SetActive(create_trans_list_with_current_type_obj[i], false);
        }
    }
}
