/// <summary>
/// Ids of the resources (Reward.m_id of a resource reward). The five resources follow the order of
/// their production buffs, BUFF_TYPE.GOLD_PRODUCTION_PERCENT (1) to ORE_PRODUCTION_PERCENT (5);
/// gems come next.
/// </summary>
public enum RESOURCE_ID
{
    GOLD    = 1,
    FOOD    = 2,
    WOOD    = 3,
    STRONE  = 4,
    ORE     = 5,
    GEM     = 6,
}
