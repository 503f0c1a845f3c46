/*
 * Drifts one pooled cloud across the area the same way birds fly. CloudRandomMove loads one of
 * five sprites, spawns the cloud 10 units beyond a random edge and tweens it linearly along a
 * random heading. When the move ends it defers to CloudBirdAniControl.DestoryItem, which calls
 * ExtendMoveTime while the cloud is inside the area or returns it to the pool. Init must run
 * before either move method.
 */
using UnityEngine;
using DG.Tweening;

public class CloudAni : MonoBehaviour
{
    private CloudBirdAniControl m_control;
    private Vector2 m_area;
    private Vector3 m_start_point;
    private Vector3 m_end_point;
    private Vector3 m_speed;
    private float m_size;
    private TransContainer m_ui_container;
    private string m_asset_path = "animation/effect/scene_effect/CloudImg/";
    private string m_cloud_prename = "7_97_";
    public void Init(CloudBirdAniControl ctl,Vector2 area,float size)
    {
        m_control = ctl;
        m_area = area;
        m_size = size;
        m_ui_container = new TransContainer(transform);
    }

    public void CloudRandomMove(Vector3 center_pos)
    {
TweenAlpha.Begin(gameObject,0.5f,0.8f);
        // An index from 0 to 4 is appended to the path and prefix to choose the sprite asset.
        int random_index = Random.Range(0,5);
        m_ui_container[transform].sortingLayerID = 4;
        Transform render_trans = m_ui_container[transform]["CloudSpriteRender"].transform;
        // Scale goes on the sprite child, not on this transform, and z is kept at 1.
        render_trans.localScale = new Vector3(m_size,m_size,1);
        SpriteRenderer render_res = render_trans.GetComponent<SpriteRenderer>();
        Sprite render_sprite = Resources.Load(m_asset_path + m_cloud_prename + random_index, typeof(Sprite)) as Sprite;
        render_res.sprite = render_sprite;
        //生成位置
        Vector3 start_pos = new Vector3();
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
        //生成速度
        m_speed = 10 * Random.Range(0.7f,1.5f) * speed_dir;
        //运动时间
        int up_time = Random.Range(10,21);
        m_start_point = start_pos;
        m_end_point = start_pos + m_speed * up_time;
        // Stops any earlier tween, so a reused cloud runs one move and gets no stale completion
        // callback.
        transform.DOKill();
        transform.DOLocalMove(m_end_point,up_time).SetEase(Ease.Linear).OnComplete(DestoryItem);
    }

    public void ExtendMoveTime()
    {
        int up_time = Random.Range(10,21);
        // Continues from the previous end point at the same velocity, so the path stays one
        // straight line.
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
