/*
 * Shows a reward by fetching a styled template from a static pool shared by every instance, built
 * from the "UI/Reward/reward_root" prefab in Resources. It fills the template's icons and level
 * text from a Reward and parents it under this transform. UpdateView(Reward) calls Init each time
 * and drops the previous child before it chooses a template by reward type. It then sizes the
 * collider, links dragging to an enclosing LYScrollView's camera and stacks sprite depths on top
 * of this object's sprite. UpdateView(string) only reloads the icon on the target chosen last.
 */
using UnityEngine;

public class LYReward : MonoBehaviour
{

    private static string m_asset_path = "UI/Reward/";
    private static string path_default_reward = "default_reward";
    private static string path_equipment_reward = "equipment_reward";
    private static string path_equip_matter_reward = "equip_matter_reward";
    /// <summary>
    /// Shared by all instances; set up by Init.
    /// </summary>
    private static LYItemPool m_item_pool;
    private static GameObject m_reward_root;

    public Reward data = new Reward();
    public string style = "default_reward";
    /// <summary>
    /// Divides the collider size, so a smaller scale makes a larger collider.
    /// </summary>
    public float scale = 1f;
    /// <summary>
    /// Set by UpdateView(Reward); UpdateView(string) relies on an earlier call having set it.
    /// </summary>
    private Transform target;

    /// <summary>
    /// Builds the pool again whenever either static is null; Unity's == also treats a destroyed
    /// root as null. If the prefab is missing, the pool is created without Init and an error is
    /// logged, and the next call tries again because the root is still null.
    /// </summary>
    public static void Init()
    {
        if (m_item_pool == null || m_reward_root == null)
        {
            m_item_pool = new LYItemPool();
            if (LoadPrefab("reward_root", ref m_reward_root))
            {
                m_item_pool.Init(m_reward_root.transform);
                for (int i = 0; i < m_reward_root.transform.childCount; i++)
                {
                    Transform child = m_reward_root.transform.GetChild(i);
                    m_item_pool.AddItem(child, false);
                }
            }
            else
            {
                Debug.LogError("Can not find reward_root,please check path:" + m_asset_path);
            }
        }
    }
    /// <summary>
    /// The instance is always named "reward_root", whatever name is passed.
    /// </summary>
    static bool LoadPrefab(string name, ref GameObject root)
    {
        GameObject prefab = Resources.Load(m_asset_path + name) as GameObject;
        if (prefab != null)
        {
            root = Instantiate(prefab) as GameObject;
            root.name = "reward_root";
            return true;
        }
        return false;
    }



    public void UpdateView(string str)
    {
        IconUtil.LoadIcon(target, str);
    }

    public void UpdateView(Reward reward)
    {

        Init();
        Transform popTrans;
        // The first child, if any, is given to the pool and destroyed at once before a new target
        // is fetched.
        if (transform.childCount > 0)
        {
            popTrans = transform.GetChild(0);
            m_item_pool.AddItem(popTrans, false);
            DestroyImmediate(popTrans.gameObject);
        }
        data = reward;
        // m_type is stored as an int and cast to the enum here.
        switch ((RewardType)reward.m_type)
        {
            case RewardType.Equipment:
                target = m_item_pool.GetItem(path_equipment_reward);
                IconUtil.LoadIcon(target.FindChild("equipment_icon"), reward.m_icon_name);
                IconUtil.LoadIcon(target.FindChild("quality_icon"), reward.m_quality_icon);
                break;
            case RewardType.EquipMatter:
            case RewardType.NewReward:
                target = m_item_pool.GetItem(path_equip_matter_reward);
                IconUtil.LoadIcon(target.FindChild("equipment_icon"), reward.m_icon_name);
                IconUtil.LoadIcon(target.FindChild("equipment_icon"), reward.m_icon_name);
                target.FindChild("level_info/level").GetComponent<UILabel>().text = "LV." + reward.m_level;
                IconUtil.LoadIcon(target.FindChild("quality_icon"), reward.m_quality_icon);
                break;
            case RewardType.EquipMatterIncomplete:
            case RewardType.EquipMatterDetail:
            case RewardType.EquipMatterDetailIncomplete:
                target = m_item_pool.GetItem(path_equip_matter_reward);
                IconUtil.LoadIcon(target.FindChild("equipment_icon"), reward.m_icon_name);
                target.FindChild("level_info/level").GetComponent<UILabel>().text = "LV." + reward.m_level;
                IconUtil.LoadIcon(target.FindChild("quality_icon"), reward.m_quality_icon);
                break;
            case RewardType.Item:
                {
                    target = m_item_pool.GetItem(path_default_reward);
                    // Special gems always use the normal icon; other items use the big icon when
                    // m_big_icon is set.
                    if (reward.m_special_gem == false)
                    {
                        IconUtil.LoadIcon(target, reward.m_big_icon ? reward.m_big_icon_name : reward.m_icon_name);
                    }
                    else
                    {
                        IconUtil.LoadIcon(target, reward.m_icon_name);
                    }
                }
                break;
            default:
                // An empty reward marked as a chest uses the equipment template with the chest
                // icons; anything else falls back to the default template.
                if (reward.m_type == (int)RewardType.Empty && reward.m_is_chest)
                {
                    target = m_item_pool.GetItem(path_equipment_reward);
                    IconUtil.LoadIcon(target.FindChild("equipment_icon"), reward.m_chest_icon_name);
                    IconUtil.LoadIcon(target.FindChild("quality_icon"), reward.m_chest_quality_name);
                }
                else
                {
                    target = m_item_pool.GetItem(path_default_reward);
                    IconUtil.LoadIcon(target, reward.m_big_icon ? reward.m_big_icon_name : reward.m_icon_name);
                }
                break;
        }
        // Clickability follows m_show_dialog.
        LYUI.SetClickable(target, reward.m_show_dialog);
        target.parent = transform;
        target.localPosition = Vector3.zero;
        target.localScale = Vector3.one;
        // The target takes this transform's name.
        target.name = transform.name;

        RenderContainer renderContainer = transform.GetComponent<RenderContainer>();
        // This object's own sprite is hidden, but its depth is still read below as the base.
        transform.GetComponent<UIBasicSprite>().enabled = false;
        BoxCollider collider_comp = target.GetComponent<BoxCollider>();
        if (collider_comp != null)
        {
            // The collider matches this container scaled by 1/scale: a 100×100 container at scale
            // 0.5 gives a 200×200 collider.
            collider_comp.size = new Vector3(renderContainer.m_size.x / scale, renderContainer.m_size.y / scale, 0);
            LYScrollView tmp_scrollview = target.GetComponentInParent<LYScrollView>();
            UIDragCamera drag_scroll_view = target.gameObject.GetComponent<UIDragCamera>();
            if (drag_scroll_view == null)
            {
                // Added only when missing; it gets the scroll view's draggable camera only when
                // one exists among the parents.
                drag_scroll_view = collider_comp.gameObject.AddComponent<UIDragCamera>();
            }
            if (drag_scroll_view != null && tmp_scrollview != null)
            {
                drag_scroll_view.draggableCamera = tmp_scrollview.GetDraggableCamera();
            }
        }

        // Depth order above the base: quality icon +1, equipment icon +2, bg +3, level label +4;
        // each child is set only when it exists with a matching component.
        int renderDepth = transform.GetComponent<UIBasicSprite>().depth;
        if (target.GetComponent<UIBasicSprite>() != null)
        {
            target.GetComponent<UIBasicSprite>().depth = renderDepth;
        }
        if (target.Find("bg") != null && target.Find("bg").GetComponent<UIBasicSprite>() != null)
        {
            target.Find("bg").GetComponent<UIBasicSprite>().depth = renderDepth + 3;
        }
        if (target.Find("quality_icon") != null && target.Find("quality_icon").GetComponent<UIBasicSprite>() != null)
        {
            target.Find("quality_icon").GetComponent<UIBasicSprite>().depth = renderDepth + 1;
        }
        if (target.Find("equipment_icon") != null && target.Find("equipment_icon").GetComponent<UIBasicSprite>() != null)
        {
            target.Find("equipment_icon").GetComponent<UIBasicSprite>().depth = renderDepth + 2;
        }
        if (target.Find("level_info/level") != null && target.Find("level_info/level").GetComponent<UILabel>() != null)
        {
            target.Find("level_info/level").GetComponent<UILabel>().depth = renderDepth + 4;
        }
    }
}
