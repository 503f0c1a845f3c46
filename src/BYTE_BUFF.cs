/// <summary>
/// Buff ids (BuffReward.m_id) that have a collect effect. The shield is the peace-time protection
/// buff, BUFF_TYPE.PEACE_TIME.
/// </summary>
public enum BYTE_BUFF
{
    SHIELD = 45,
}
