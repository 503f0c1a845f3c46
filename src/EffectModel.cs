/*
 * Turns reward and buff lists into CollectEffectBrief entries that describe collect animations.
 * Each entry holds an effect type, start and end screen positions, a scale and the reward it
 * shows. Callers build a CollectEffectParam with a GetSimpleCollectParam overload or
 * GetResearchCollectParam and pass it to one of the two list builders. ParseReward and
 * ParseBuffReward map each entry to an effect type, and entries typed INVALID are dropped. The
 * free-map scene container is found lazily and cached in a static field that Init clears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectModel
{
    private static TransContainer container = null;                       // 免费地图界面容器.
    public static bool m_is_playing_tween;
    /// <summary>
    /// Looks up FreeMap_scene only while the cache is empty. If the object is absent it returns
    /// null without caching, so a later access retries; Init clears the cache so a newly loaded
    /// scene object is found again.
    /// </summary>
    public static TransContainer free_map_trans_container
    {
        get
        {
            if (container == null)
            {
                GameObject container_obj = GameObject.Find("FreeMap_scene");
                if (container_obj == null)
                {
                    return null;
                }
                container = new TransContainer(container_obj.transform);
            }

            return container;
        }
    }



    public static void Init()
    {
        container = null;
    }



    /// <summary>
    /// The current age is fixed at OBSERVER_II, so GetNextAge always gives the value after it
    /// unless that is already the maximum.
    /// </summary>
    public static int GetCurrentAge()
    {
        return (int)AGE_TYPE.OBSERVER_II;
    }
    /// <summary>
    /// Adds one to the integer value, so the result is the next AGE_TYPE member only when the enum
    /// values are consecutive. At the maximum, the age is returned unchanged.
    /// </summary>
    public static int GetNextAge()
    {
        int cur_age = GetCurrentAge();
        if (cur_age != GetMaxAge())
        {
            cur_age += 1;
        }
        return cur_age;
    }
    /// <summary>
    /// Scans every AGE_TYPE value for the largest; with an empty enum it would return int.MinValue.
    /// </summary>
    private static int GetMaxAge()
    {
        int max_age = int.MinValue;
        foreach (int age in Enum.GetValues(typeof(AGE_TYPE)))
        {
            if (max_age < age)
            {
                max_age = age;
            }
        }
        return max_age;
    }
    /// <summary>
    /// Each reward takes its start position from screen_pos_start_list at the same index. That list
    /// needs at least as many entries as reward_list, or indexing throws
    /// ArgumentOutOfRangeException. Buffs and the lucky-bag flag are not read here.
    /// </summary>
    public static List<CollectEffectBrief> GetCollectEffectBriefListWithPosList(CollectEffectParam param)
    {
        List<CollectEffectBrief> list = new List<CollectEffectBrief>();

        CollectEffectBrief brief;


        if (param.reward_list != null)
        {

            for (int i = 0; i < param.reward_list.Count; i++)
            {
                brief = ParseReward(param.screen_pos_start_list[i], param.reward_list[i], param.screen_pos_end);
                brief.scale_start = param.scale_start;
                brief.play_immediately = param.play_immediately;
                if (brief.collect_efffect_type != (int)COLLECT_EFFECT_TYPE.INVALID)
                {
                    list.Add(brief);
                }
            }//end for i
        }//end if
        return list;
    }
    /// <summary>
    /// 获取收取特效的简要列表.
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public static List<CollectEffectBrief> GetCollectEffectBriefList(CollectEffectParam param)
    {
        List<CollectEffectBrief> list = new List<CollectEffectBrief>();
        CollectEffectBrief brief;

        
        if (param.reward_list != null)
        {
            
            // Every reward starts at the single screen_pos_start unless the lucky-bag branch below
            // replaces it.
            for (int i = 0; i < param.reward_list.Count; i++)
            {
                brief = ParseReward(param.screen_pos_start, param.reward_list[i], param.screen_pos_end);
                brief.scale_start = param.scale_start;
                brief.play_immediately = param.play_immediately;

                // Lucky-bag mode overrides whatever type ParseReward chose and always stores the
                // reward, which the type 5 case otherwise leaves unset.
                if(param.m_is_lucky_bag)
                {
                    brief.collect_efffect_type = (int)COLLECT_EFFECT_TYPE.LUCKY_BAG;
                    // The single-position overload gives no list: every reward starts at screen_pos_start.
                    if (param.screen_pos_start_list != null)
                    {
                        brief.screen_pos_start = param.screen_pos_start_list[i];
                    }
                    brief.reward = param.reward_list[i];
                    brief.m_end_pos_need_move = param.m_end_pos_need_move;
                }
                if (brief.collect_efffect_type != (int)COLLECT_EFFECT_TYPE.INVALID)
                {
                    list.Add(brief);
                }
            }//end for i
        }//end if

        // Buffs use screen_pos_start and get no end position; only a SHIELD buff gets an effect,
        // and others become INVALID and are skipped. Example without lucky bag: rewards of type 5
        // and of type 3 with the FOOD id, plus one non-shield buff, give two briefs, GEMS and
        // RESOURCE_FOOD.
        if (param.buff_list != null)
        {
            for (int i = 0; i < param.buff_list.Count; i++)
            {
                brief = ParseBuffReward(param.screen_pos_start, param.buff_list[i]);
                brief.scale_start = param.scale_start;
                brief.play_immediately = param.play_immediately;
                if (brief.collect_efffect_type != (int)COLLECT_EFFECT_TYPE.INVALID)
                {
                    list.Add(brief);
                }
            }
        }
        return list;
    }
    /// <summary>
    /// 解析buff 的收取特效.
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="buff"></param>
    /// <returns></returns>
    private static CollectEffectBrief ParseBuffReward(Vector3 pos, BuffReward buff)
    {
        CollectEffectBrief brief = new CollectEffectBrief();
        brief.screen_pos_start = pos;

        switch (buff.m_id)
        {
            case (int)BYTE_BUFF.SHIELD:
                //盾牌
                brief.collect_efffect_type = (int)COLLECT_EFFECT_TYPE.TROOP_Shield;
                break;
            default:
                //无特效，暂时不播放.
                brief.collect_efffect_type = (int)COLLECT_EFFECT_TYPE.INVALID;
                break;
        }

        return brief;
    }
    /// <summary>
    /// Chooses the effect type from reward.m_type, sending type 3 through the resource id and
    /// giving any unlisted type UNIVERSAL. Every case except 5 also keeps the reward on the brief,
    /// so a type 5 brief carries no reward data.
    /// </summary>
    private static CollectEffectBrief ParseReward(Vector3 pos, Reward reward, Vector3 end_pos)
    {
        CollectEffectBrief brief = new CollectEffectBrief();
        brief.screen_pos_start = pos;
        brief.init_wrold_pos_end = end_pos;
        switch (reward.m_type)
        {
            case 5:
                brief.collect_efffect_type = (int)COLLECT_EFFECT_TYPE.GEMS;
                break;
            case 0:
                brief.collect_efffect_type = (int)COLLECT_EFFECT_TYPE.BUILDING_FOOD;
                brief.reward = reward;
                break;
            case 1:
                brief.collect_efffect_type = (int)COLLECT_EFFECT_TYPE.ITEM;
                brief.reward = reward;
                break;
            case 3:
                brief.collect_efffect_type = (int)GetResourceCollectType(reward.m_id);
                brief.reward = reward;
                break;
            case 51:
                brief.collect_efffect_type = (int)COLLECT_EFFECT_TYPE.TROOP_VALUE;
                brief.reward = reward;
                break;
            case 24:
                brief.collect_efffect_type = (int)COLLECT_EFFECT_TYPE.QUICK_USE;
                brief.reward = reward;
                break;
            default :
                brief.collect_efffect_type = (int)COLLECT_EFFECT_TYPE.UNIVERSAL;
                brief.reward = reward;
                break;
        }
        return brief;
    }
    /// <summary>
    /// Resource ids not listed fall back to GEMS, the same as GEM.
    /// </summary>
    private static COLLECT_EFFECT_TYPE GetResourceCollectType(long resource_id)
    {
        COLLECT_EFFECT_TYPE res = COLLECT_EFFECT_TYPE.GEMS;

        switch ((int)resource_id)
        {
            case (int)RESOURCE_ID.FOOD:
                res = COLLECT_EFFECT_TYPE.RESOURCE_FOOD;
                break;
            case (int)RESOURCE_ID.GOLD:
                res = COLLECT_EFFECT_TYPE.RESOURCE_GOLD;
                break;
            case (int)RESOURCE_ID.ORE:
                res = COLLECT_EFFECT_TYPE.RESOURCE_IRON;
                break;
            case (int)RESOURCE_ID.STRONE:
                res = COLLECT_EFFECT_TYPE.RESOURCE_STONE;
                break;
            case (int)RESOURCE_ID.WOOD:
                res = COLLECT_EFFECT_TYPE.RESOURCE_WOOD;
                break;
            case (int)RESOURCE_ID.GEM:
                res = COLLECT_EFFECT_TYPE.GEMS;
                break;
        }

        return res;
    }
    /// <summary>
    /// Gets the building complete param.
    /// </summary>
    /// <returns>The building complete param.</returns>
    /// <param name="pos_id">建筑，升级的Pos_id</param>
    public static CollectEffectParam GetBuildingCollectParam(int pos_id)
    {
        CollectEffectParam param = new CollectEffectParam();

        return param;
    }

    /// <summary>
    /// Gets the research collect param.
    /// </summary>
    /// <returns>The research collect param.</returns>
    /// <param name="research_id">Research identifier.</param>
    /// <param name="research_level">Research level.</param>
    public static CollectEffectParam GetResearchCollectParam(int pos_id, int research_id, int research_level)
    {
        CollectEffectParam param = new CollectEffectParam();
        TransContainer container = free_map_trans_container;
        // Returns a default param, with a zero start position, when FreeMap_scene is not found.
        if (container == null) return param;

        Camera scene_camera = container["scene_camera"].gameObject.GetComponent<Camera>();

        // TransformPoint of the zero vector gives the scene root's world position, which is then
        // projected to screen space through the container's scene_camera.
        Vector3 research_pos_local = Vector3.zero;
        Vector3 trans_pos_world = container.root.transform.TransformPoint(research_pos_local);
        Vector3 trans_pos_ui_panel = scene_camera.WorldToScreenPoint(trans_pos_world);

        param.screen_pos_start = trans_pos_ui_panel;

        param.scale_start = Vector3.one;
        param.play_immediately = false;

        return param;
    }
    /// <summary>
    /// Gets the simple research collect parameter.
    /// </summary>
    /// <returns>The simple research collect parameter.</returns>
    /// <param name="screen_pos_start">Screen position start.</param>
    /// <param name="reward_list">Reward list.</param>
	public static CollectEffectParam GetSimpleCollectParam(Vector3 screen_pos_start, List<Reward> reward_list, List<BuffReward> buff_list, Vector3 screen_pos_end = new Vector3(), bool is_lucky_bag = false)
    {
        // The end position defaults to the zero vector, and m_end_pos_need_move keeps the
        // CollectEffectParam default.
        return new CollectEffectParam
        {
            screen_pos_start = screen_pos_start,
            scale_start = Vector3.one,
            play_immediately = false,
			reward_list = reward_list,
            buff_list = buff_list,
            screen_pos_end = screen_pos_end,
            m_is_lucky_bag = is_lucky_bag
        };
    }
	/// <summary>
	/// Leaves screen_pos_start at its default, so buffs passed to GetCollectEffectBriefList start
	/// there; move_end_pos defaults to true.
	/// </summary>
	public static CollectEffectParam GetSimpleCollectParam(List<Vector3> screen_pos_start_list,List<Reward> reward_list, List<BuffReward> buff_list, Vector3 screen_pos_end =  new Vector3(),bool is_lucky_bag = false,  bool move_end_pos = true)
    {
        return new CollectEffectParam
        {
            screen_pos_start_list = screen_pos_start_list,
            scale_start = Vector3.one,
            play_immediately = false,
			reward_list = reward_list,
            buff_list = buff_list,
            screen_pos_end = screen_pos_end,
            m_is_lucky_bag = is_lucky_bag,
            m_end_pos_need_move = move_end_pos
        };
    }

}
