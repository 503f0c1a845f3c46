/*
 * Keeps a pool of bird or cloud items around a center point. InitCtl loads the root prefab for the
 * chosen type into an ObjInstantian, GenerateItem takes items from it and starts their movement,
 * and each item's tween end calls DestoryItem back. That callback keeps items moving while they
 * are inside the area grown by m_extra_area on every side. Only then does it return them to the
 * pool and drop them from m_trans_list, which drives both count limits.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class CloudBirdAniControl : MonoBehaviour
{
    private ObjInstantian m_instant = new ObjInstantian();
    private List<Transform> m_trans_list = new List<Transform>();
    private int m_max_count = 0;
    private int m_area_max_count = 0;
    /// <summary>
    /// 0 means birds and 1 means clouds. Any other value leaves the root name empty and skips the
    /// per-type setup.
    /// </summary>
    private int m_type = 0;
    private Vector2 m_area;
    private Vector3 m_center_pos;
    private float m_size;
    private string m_plugin_path = "animation/";
    //目前单位再区域内多走几秒后消失
    private int m_extra_area = 10;

    public void InitCtl(Transform parent,Vector2 area,int type,int max_count=10,int area_max_count=3,float size=1)
    {
        m_max_count = max_count;
        m_area_max_count = area_max_count;
        m_area = area;
        m_type = type;
        m_size = size;
        string root_name = string.Empty;
        switch (type) {
            case 0:
                root_name = "BirdRoot";
                break;
            case 1:
                root_name = "CloudRoot";
                break;
        }
        GameObject item_root_res = (GameObject) ResourceManager.Load(m_plugin_path + root_name);
        m_instant.Init(parent,item_root_res);
    }

    public void Close()
    {
        // The returned items stop moving and are no longer counted, so no tween returns one again.
        foreach (Transform item in m_trans_list)
            item.DOKill();
        m_trans_list.Clear();
        m_instant.ReturnAllItem();
    }

    public void Clear()
    {
        m_instant.Clear();
        m_trans_list.Clear();
    }

    public void GenerateItem(Vector3 center_pos)
    {
        m_center_pos = center_pos;
        // Spawns 0, 1 or 2 items per call, and the loop returns early the first time either limit
        // is hit.
        int random_num = Random.Range(0,3);
        for(int i = 0;i < random_num;i++)
        {
            // m_max_count caps all live items, while m_area_max_count caps only those currently
            // inside the grown area.
            if(m_trans_list.Count < m_max_count && CaculateBirdNumInArea() < m_area_max_count)
            {
                Transform item = m_instant.AddItem();
                m_trans_list.Add(item);
                if(m_type == 0)
                {                    
                    BirdAnim bird = item.GetComponent<BirdAnim>();
                    bird.Init(this,m_area,m_size);
                    bird.BirdRandomMove(m_center_pos);
                }
                else if(m_type == 1)
                {                    
                    CloudAni cloud = item.GetComponent<CloudAni>();
                    cloud.Init(this,m_area,m_size);
                    cloud.CloudRandomMove(m_center_pos);
                }
            }
            else
            {
                return;
            }
        }        
    }

    private int CaculateBirdNumInArea()
    {
        int num = 0;
        foreach (var item in m_trans_list)
        {
            if(CheckInArea(item.localPosition))
                num++;
        }

        return num;
    }

    private bool CheckInArea(Vector3 cur_pos)
    {
        bool result = false;
        // Uses strict bounds. With area (100,60) around (0,0), a point counts only if -60 < x < 60
        // and -40 < y < 40.
        if(cur_pos.x > m_center_pos.x - m_area.x/2 - m_extra_area && cur_pos.x < m_center_pos.x + m_area.x/2 + m_extra_area &&
        cur_pos.y > m_center_pos.y - m_area.y/2 - m_extra_area && cur_pos.y < m_center_pos.y + m_area.y/2 + m_extra_area)
            result = true;
        return result;
    }
    public  void DestoryItem(Transform trans)
    {
        // An item whose tween ended still inside the grown area gets another 10 to 20 seconds on
        // its velocity instead of being returned.
        if(CheckInArea(trans.localPosition))
        {
            if(m_type == 0)
            {                    
                BirdAnim bird = trans.GetComponent<BirdAnim>();
                bird.ExtendMoveTime();
            }
            else if(m_type == 1)
            {    
                CloudAni cloud = trans.GetComponent<CloudAni>();
                cloud.ExtendMoveTime();
            }
            return;
        }
        m_instant.ReturnItem(trans);
        m_trans_list.Remove(trans);
    }
}
