/*
 * Flies one pooled bird across a rectangular area. BirdRandomMove places it just outside a random
 * edge, picks a heading, swaps in a matching child prefab and starts a linear DOTween move. When
 * the move ends, CloudBirdAniControl.DestoryItem either calls ExtendMoveTime to keep the same
 * velocity or returns the bird to the pool. Init must run first, because both move methods use the
 * controller, area and size it stores.
 */
using UnityEngine;
using DG.Tweening;

public class BirdAnim : MonoBehaviour
{
    private TransContainer m_ui_container;
    private CloudBirdAniControl m_control;
    private Vector2 m_area;
    private Vector3 m_start_point;
    private Vector3 m_end_point;
    private Vector3 m_speed;
    private float m_size;
    private string m_asset_path = "animation/";
    /// <summary>
    /// Holds the prefab variant currently under this object. It starts empty, so the first
    /// BirdRandomMove always loads one, and later calls reload only when the variant changes.
    /// </summary>
    private string last_prefab_name = string.Empty;
    private string bird_animation_name = "MapBird";
    public  void Init(CloudBirdAniControl ctl,Vector2 area,float size)
    {
        m_control = ctl;
        m_area = area;
        m_size = size;
        m_ui_container = new TransContainer(transform);
    }

    public void BirdRandomMove(Vector3 center_pos)
    {
TweenAlpha.Begin(transform.gameObject,0.5f,1);
        transform.localScale = Vector3.one * m_size;
        //生成位置
        Vector3 start_pos = new Vector3();
        // Picks one of four edges, and the bird starts 10 units beyond it at a random spot along
        // it. With area (100,60) around (0,0), case 0 gives x = -60 and y in [-30,30].
        int random_pos = Random.Range(0,4);
        switch (random_pos) {
            case 0:
                start_pos.x = center_pos.x - (m_area.x/2 + 10);
                start_pos.y = center_pos.y + Random.Range(-m_area.y/2, m_area.y/2);
                break;
            case 1:
                start_pos.x = center_pos.x + (m_area.x/2 + 10);
                start_pos.y = center_pos.y + Random.Range(-m_area.y/2, m_area.y/2);
                break;
            case 2:
                start_pos.x = center_pos.x + Random.Range(-m_area.x/2, m_area.x/2);
                start_pos.y = center_pos.y - (m_area.y/2 + 10);
                break;
            case 3:
                start_pos.x = center_pos.x + Random.Range(-m_area.x/2, m_area.x/2);
                start_pos.y = center_pos.y + (m_area.y/2 + 10);
                break;
        }
        start_pos.z = 0;
        transform.localPosition = start_pos;
        //生成方向
        int random_dir = Random.Range(-180,180);
        Vector3 speed_dir = new Vector3(Mathf.Cos(Mathf.Deg2Rad *random_dir), Mathf.Sin(Mathf.Deg2Rad * random_dir), 0);
        string bird_prefab_path;
        // Headings at or below zero have a non-positive sine, meaning level or downward flight,
        // and load MapBird1 instead of MapBird.
        if(random_dir <= 0 || random_dir == 180)
            bird_prefab_path = "MapBird1";
        else
            bird_prefab_path = "MapBird";

        // Headings between 0 and 90 exclusive, and at -90 or lower, get a 180-degree turn about y;
        // every other heading keeps no rotation.
        if(random_dir >= 90)
        {
            transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else if(random_dir > 0 && random_dir < 90)
        {
            transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
        }
        else if(random_dir > -90 && random_dir <= 0)
        {
            transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
        }
        if(last_prefab_name != bird_prefab_path)
        {
            Object.Destroy(m_ui_container[bird_animation_name].gameObject);
            GameObject bird_obj = ResourceManager.LoadInstantiate(m_asset_path + bird_prefab_path);
            if (bird_obj == null)
            {
                Debuger.LogError("[bird_obj not exist]: " + bird_obj);
                return;
            }
            m_ui_container[bird_obj].layer = transform.gameObject.layer;
            bird_obj.name = bird_animation_name;
            m_ui_container[bird_obj].parent = transform;
            m_ui_container[bird_obj].transform.localScale = Vector3.one;
            last_prefab_name = bird_prefab_path;
        }
        m_ui_container[transform].sortingLayerID = 3;
        // Speed is 12 to 15 units per second along the heading. For example, 12 units per second
        // over a 15-second move covers 180 units.
        m_speed = 10 * Random.Range(1.2f,1.5f) * speed_dir;
        int up_time = Random.Range(10,21);
        m_start_point = start_pos;
        m_end_point = start_pos + m_speed * up_time;
        // Stops any running tween first, so a reused bird runs a single move with no earlier
        // completion callback.
        transform.DOKill();
        transform.DOLocalMove(m_end_point,up_time).SetEase(Ease.Linear).OnComplete(DestoryItem);
    }

    public void ExtendMoveTime()
    {
        // Continues from the last end point at the velocity BirdRandomMove set, for another 10 to
        // 20 seconds.
        int up_time = Random.Range(10,21);
        m_start_point = m_end_point;
        m_end_point = m_start_point + m_speed * up_time;
        transform.DOKill();
        transform.DOLocalMove(m_end_point,up_time).SetEase(Ease.Linear).OnComplete(DestoryItem);
    }

    private void DestoryItem()
    {
        m_control.DestoryItem(transform);
    }

}
