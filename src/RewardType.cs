/// <summary>
/// Display kind of a reward (Reward.m_type as read by LYReward); implicit values 0 to 7.
/// </summary>
public enum RewardType
{
    Empty,
    Equipment,
    EquipMatter,
    NewReward,
    EquipMatterIncomplete,
    EquipMatterDetail,
    EquipMatterDetailIncomplete,
    Item
}
