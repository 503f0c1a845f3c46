/// <summary>
/// DETAIL ENUM
/// </summary>
enum MYSTERYGIGT_STATUS
{
	/// <summary>
	/// Values run 0, 1, 2 by declaration order, so inserting a member renumbers the ones after it.
	/// </summary>
	NORMAL = 0,				//COMMON STATE
	ACC_SET,		        //ACCELERATE
	ACC_CLAIM,				//CLAIMED
}

//---------------------------
//超出服务器处理进度事件--维护服务器
//---------------------------
public enum MAINTAIN_STATUS
{
    NORMAL = 0,//不需要处理
    TO_MAINTAIN = 1,//未开始维护
    MAINTAINING = 2,//维护进行中，需要排队
    FORCE_UPDATE = 3,//强制更新
    ADVICE_UPDATE = 4,//建议更新--提示
}
//维护临界值
public struct MaintainInfo
{
    /// <summary>
    /// Holds a MAINTAIN_STATUS stored as int, so a value outside 0 to 4 is not checked here.
    /// </summary>
    public int        m_status;          // 对应MAINTAIN_STATUS
    public long       m_begin_time;      // 维护开始时间
    public long       m_end_time;        // 维护结束时间
    public string     m_app_url;         // 强制更新的网址
    public string     m_maintain_info;   // 游戏活动信息链接
}

public struct MysteryGift
{
    public bool m_is_valid;
    public long m_end_time;
    public Reward m_reward;	  //礼品
    /// <summary>
    /// Holds a MYSTERYGIGT_STATUS stored as int.
    /// </summary>
    public int m_status;
}
