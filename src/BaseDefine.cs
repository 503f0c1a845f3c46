/*
 * Holds shared type definitions with no behaviour of their own: small data structs for downloaded
 * assets, bases, reward-collect effects and buff rewards; a family of callback delegates; enums
 * for name-check results, numeric result codes, text colours, buff kinds, purchase promotion
 * kinds, collect effect kinds, connection kinds, stored settings and game centre operations; and
 * one interface for types that fill themselves from a JSONObject. Nothing here holds state or
 * calls anything, so the rules a maintainer must keep live in the numbers. Several enums fix their
 * values explicitly, and code or data elsewhere may hold those integers, so renumbering a member
 * changes its meaning wherever it was stored or compared.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Value type pairing an AssetInfo with one flag. Assigning it copies both fields, and its default
/// value has m_asset_info at AssetInfo's own default and m_is_local false.
/// </summary>
public struct DownloadedAssetInfo
{
    public AssetInfo m_asset_info ; 
    public bool      m_is_local  ; 
}

/// <summary>
/// Callback and Callback2 are each declared several times with different numbers of type
/// parameters. C# treats these as distinct types, so Callback, Callback&lt;T&gt;, Callback&lt;T,
/// U&gt; and Callback&lt;T, U, V&gt; can coexist. The non-generic and generic Callback forms all
/// return nothing.
/// </summary>
public delegate void Callback() ; 
/// <summary>
/// The Callback2 forms return a value of type K; this one takes no argument.
/// </summary>
public delegate K Callback2<K>() ; 
/// <summary>
/// The result type comes first and the argument type second, the reverse of Func&lt;T, TResult&gt;,
/// so Callback2&lt;int, string&gt; takes a string and returns an int.
/// </summary>
public delegate K Callback2<K, T>(T arg1) ; 
public delegate void Callback<T>(T arg1) ; 
public delegate void Callback<T, U>(T arg1, U arg2) ;
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3) ;  

/// <summary>
/// No explicit values, so name_empty_err is 0 and none, the last member, is 5. A default or
/// uninitialised EnumErrType therefore reads as name_empty_err, not none, and code testing for the
/// absence of an error must compare against none explicitly.
/// </summary>
public enum EnumErrType
{
	name_empty_err, 
	name_short_err, 
	name_sp_char_err, 
	name_length_err, 
	mail_reciever_empty, 
	none, 
}
/// <summary>
/// Every member has an explicit number, so declaration order carries no meaning and members can be
/// moved freely, while changing a number changes what any stored or compared integer means. Numbers
/// are grouped in ranges per the marker lines, with gaps inside and between them. Casting an
/// integer that matches no member still succeeds, and ToString then returns the digits instead of a
/// name.
/// </summary>
public enum ERR_CODE
{
	/// <summary>
	/// Zero, so default(ERR_CODE) and any uninitialised field of this type equal SUCCESS.
	/// </summary>
	SUCCESS                        =    0, // "成功"
	CONFIRM_DELETE_MAILS            =   8, // 非err, 操作批量删除邮件所需要的. 
///*** 1000-1999 coomon 
	UNEXPECTED                     = 1000, // "发生异常错误" 
///*** 10000-10999 说明前缀客户端原因产生的错误 
	NET_ERROR                      =10000, // "网络不通"
	/// <summary>
	/// The client-side range is not contiguous; for example 10002 and 10003 have no member, so a
	/// cast from either yields an unnamed value.
	/// </summary>
	TROOP_SLOT_LACK                =10001, // "部队槽位不足，无法集结"
	MARCH_SLOT_LACK                =10004, // "部队槽位不足，无法行军"
	TROOP_OVER_LOADED              =10005, // "部队负重超过上限"
	LAB_NOT_BUILDED                =10007, // "实验室未建成"
	TEXT_INPUT_INVALID             =10008, // "输入非法"
	TROOP_SIZE_ZERO                =10009, // "选兵数量为0"
	RECHARGE_FAIL                  =10014, // "充值失败"
	NO_SCOUT_RESEARCH              =10015, // "无可升级的侦察科技"
	BUILD_BUILDING_FIRST           =10018, // "未生产任何建筑"
	EMPTY_MAIL                     =10020, // "要发送的邮件为空"
	ALLIANCE_RESOURCE_ERROR        =10027, // "联盟捐献资源不足"
	NO_SELECT_TROOP_ERROR          =10028, // "未选取士兵"
	SAME_NAME_NOT_CHANGE           =10032, // "名称未改变"
	CAN_NOT_PAY                    =10037, // "当前无法启动支付"
	CAN_NOT_GET_PRODUCT_LIST       =10038, // "商品列表获取失败"
	MAIL_HAS_INCRRECT_NAME         =10039, // "包含不存在的角色名"
	HEAL_SLOT_LACK                 =10043, // "治疗队列已满"
	NO_BUILDPLACE                  =10075, // "造城点数量不足"	
	DISK_OVERLOAD                  =10096, // "磁盘空间不足"
	APPLE_NOT_INIT                 =10102, // "apple商城未初始化"
	APPLE_INIT_FAIL                =10103, // "apple商城初始化失败"
	APPLE_PURCHASE_FAIL            =10104, // "apple商城购买失败"
	SERVER_PURCHASE_FAIL           =10105, // "后台购买失败"
	MAX_MARCH_NUM                  =10107, // "上限：玩家之间只能存在5支行军部队"
	MAX_TROOP_NUM                  =10108, // "上限：玩家之间只能存在{0}支部队"
	NO_ALLIANCE_MEMBER             =10109, // "没有符合条件的玩家"
	APPLE_PURCHASE_CANCEL          =10110, // "取消购买"
	NO_HERO                        =10111, // "无英雄"
	BUILDING_BE_REMOVE             =10113, // "建筑不存在"
	NO_SELECT_RESOURCE             =10114, // "资源不存在"
	MARKET_LEVEL_LIMIT             =10115, // "集市等级不够"
	MAIL_RECEIVER_NAME_EMPTY       =10116, // "邮件收件人为空"
	MARCH_SIZE_LIMIT               =10118, // "转移队伍数目达上限"
	INVALID_USER_NAME              =10123, // "角色名称不合法"
	MAIL_HAS_TOO_MANY_RECEIVERS    =10124, // "一次发送邮件收件人数过上限"
	HERO_EQUIP_POS_LOCK            =10125, // "英雄该部位已经锁住"
	NO_EQUIP_OF_THIS_PART          =10126, // "此部位下没有装备"
	/// <summary>
	/// From here several members are confirmation prompts or notices rather than failures, so a
	/// value other than SUCCESS does not by itself mean that an operation failed.
	/// </summary>
	CANCEL_CONFIRM                 =10129, // 继续等待
	DESTORY_CANCEL_CONFIRM         =10134, // 继续拆除
	AGE_CHANGE_CONFIRM             =10136, // 时代更替提示
	EDIT_CANCLE_CONFIRM            =10137, // 放弃编辑界面
	STAR_MAIL                      =10138, // 邮件收藏
	NO_JOIN_ALLIANCE               =10139, // 没有加入联盟
	CONFIRM_DELETE_MAIL            =10140, // 确认删除邮件
	ALLIANCE_NAME_NICKNAME_EMPTY   =10143, // 联盟名称和简称不能为空
	ALLIANCE_HAS_REQUEST           =10144, // 正在申请加入其他联盟
	NO_BLACKSMITH_FOR_EQUIP        =10145, // 强制锻造匠人进入城堡
	UNCLAIMED_REWARDS_MAIL         =10146, // 警告：有未领取附件的邮件
	ALLIANCE_NICK_NAME_LENGTH      =10148, // 联盟简称长度限制
	ALLIANCE_PROTMOE_CHANCELLOER   =10149, // 晋升军团长
	ALLIANCE_DIPLOMACY_NOT_CHANGE  =10150, // 外交关系不变，无需更改
	ALLIANCE_REQUEST_EXPIRED       =10151, // 申请联盟过期
	ALLIANCE_VICE_CHANCELLOR_LIMIT =10152, // 外交大臣和军师人数达上限
	RALLY_REINFORCE_LIMIT          =10153, // 集结援助人数上限
	RALLY_PRIVATE_LOCK             =10154, // 私密集结不能援助
	COORD_NOT_EXIST                =10155, // 坐标不存在
	JOIN_ALLIANCE_TO_RALLYWAR      =10156, // 您还未加入联盟，不能组织联盟战争
	JOIN_ALLIANCE_TO_EVENT         =10157, // 您还未加入联盟，不能参与联盟活动
	RESOURCE_NOT_OPEN              =10159, // 资源没有开启
	NO_RESOURCE_BUILDING           =10160, // 没有资源建筑可以摧毁
	NO_BLACKSMITH                  =10161, // 没有铁匠铺
	NOT_REACH_RESOURCE_AGE         =10162, // 未开启时代无法切换
	OVER_REINFORCE_LIMIT           =10163, // 援助人数达到上限
	LACK_MOVE_SVR_ITEM             =10164, // 缺少转移服务器道具
	RALLY_WAR_CITY_LV              =10165, // 集结战争需要主城等级达到25级
	JOIN_ALLIANCE_TO_ATTACK_SCOUT  =10166, // 您还未加入联盟，不能攻击侦察营
	SVR_CHANGE_HAS_MARCH_LIST      =10167, // 请先召回该区域内的行军部队再进行服务器的转移。
	SVR_CHANGE_HAS_REINFORCE       =10168, // 请先撤回友好玩家或友好联盟驻防在当前服务器的部队。
	SVR_CHANGE_HERO_CAPTURED       =10169, // 你有英雄被玩家俘

	SVR_CHANGE_CAPTURE_OTHER_HERO  =10170, // 你抓捕了其他玩家的英雄
	INPUT_NULL_EMPTY_TEXT          =10171, // 输入框为空
	CHOSE_NO_TROOP                 =10173, // 未选择部队
	PLAYER_ALREADY_HAVE_TITLE      =10175, // 玩家已经拥有此头衔

	SERVER_NOT_EXIST               =10176, // 服务器不存在
	NO_EQUIP_TIPS                  =10182, // 提示框:无装备
	SVR_CHANGE_JOIN_ALLIANCE       =10183, // 如果确定转服，你将离开你所在的联盟
	JOIN_ALLIANCE                  =10184, // 玩家未加入联盟
	OVER_MAX_MARCH_DISTACE         =10185, // 超过最大行军距离
	RESEARCH_NOT_BUILD             =10186, // 研究所未建造
	FORGE_NOT_BUILD                =10187, // 铁匠铺未建造
	CITYWALL_NOT_BUILD             =10188, // 城墙未建造
	MOVE_CITY_SAME_SVR             =10189, // 不能迁城到相同服务器

	/// <summary>
	/// Same description as COORD_NOT_EXIST but a different number, 10190 against 10155, so an
	/// equality check against one never matches the other.
	/// </summary>
	COORD_NOT_EXIST_ONE            =10190, // 坐标不存在
	/// <summary>
	/// Likewise a separate number from SERVER_NOT_EXIST at 10176; both must be checked if either
	/// meaning should be caught.
	/// </summary>
	SERVER_NOT_EXIST_ONE           =10191, // 区域服不存在
	REINFORCE_NO_EMBASSY           =10192, // 援助没有使馆
	TRANSPORT_NO_MARKET            =10193, // 转移没有市场
	ADD_MARCH_SIZE_LIMIT           =10194, // 追加兵不能超过{0}
	ACTION_TASK_NOT_EXIST          =10195, // 活动行动任务不存在，加载失败
	RALLY_WAR_NO_EMBASSY           =10196, // 集结没有使馆
	ALLIANCE_REQUEST_MARKET        =10197, // 行动不能超过市场1000距离
	CONFIRM_JOIN_ALLIANCE          =10198, // 你还未离开父盟，请先离开
	ALLIANCE_NOTICE_TOP_NUM_MAX    =10200, // 您最多只能提升3条联盟动态
	ALLIANCE_NOTICE_CONTENT_EMPTY  =10201, // 发布联盟动态时，内容不能为空

	BLOCK_SELF                     =10202, // 不能屏蔽自己
	CANNOT_EQUIP_HERO_ESCORT       =10203, // "英雄正在转移中，无法装备
	CANNOT_EQUIP_HERO_DEAD         =10204, // 英雄死亡，无法装备
	TARGET_IS_IN_OTHER_SVR         =10205, // 目标已经迁服
	MUST_SELECT_KNIGHT             =10206, // 至少一名骑士
	THRONE_TRANSPORT_NO_MARKET     =10207, // 王城不需要市场
	KNIGHT_EXP_MAX                 =10208, // 骑士经验已达上限
	NO_DRAGON                      =10209, // 该英雄没有霸仇之龙
	MANOR_DONATE_DISPEAR           =10211, // 领地冒险消失

	CASTAL_LEVEL_NOT_ENOUGH        =10212, // 主堡等级不足
	CANT_UNLOCK_PERSONAL_SLOT      =10214, // 只有主城才能解锁个人槽位队列
	EDIT_IN_MAIN_SCENE             =10215, // 叛变回归需要在主城编辑军队
	TRANSPORT_NO_HOTEL             =10216, // 转移没有驿馆
	TRANSPORT_SIZE_LIMIT           =10217, // 转移队伍数量达上限
	NO_FREE_KNIGHT                 =10218, // 没有空闲的骑士
	RESOURCE_LACK_CLIENT           =10219, // 缺少资源
	RALLY_WAR_UNLOCK_DRAGON        =10220, // 霸王之弈禁止使用霸仇之龙
	THRONE_TRANSPORT_NO_HOTEL      =10221, // 王城不需要驿馆
	MAIL_TO_LONG                   =10223, // 邮件内容超长
	MAIL_LINE_TO_MUCH              =10224, // 邮件行数超过上限
	CAN_NOT_SELECT_DRAGON_MARCHING =10225, // 霸仇之龙行军
	CAN_NOT_SELECT_DRAGON_CATCH    =10226, // 霸仇之龙被捕
	CAN_NOT_SELECT_DRAGON_DEAD     =10227, // 霸仇之龙死亡
	CAN_NOT_SELECT_DRAGON_LOCK     =10228, // 在霸王之弈中霸仇之龙被锁
	REINFORCE_NO_RALLY_FIELD       =10230, // 地域属于强敌，不可驻防
	MOVE_TO_SWAMP_CONFIRM          =10231, // 点击确定您将立即迁往熔岩湖
	MOVE_TO_SWAMP_WITH_NEWHAND_PROTECT= 10232, // 在新手保护期，系统将自动取消新手保护罩。是否点击确定立即前往熔岩湖？
	MOVE_TO_NORMAL_CONFIRM         =10233, // 您当前处于熔岩湖，如果迁移到常规服，熔岩湖内的全部资源将会丢失，请确认是否要迁移
	HAS_SPONSORED_A_RALLYWAR       =10234, // 您已发起集结或援助或正在行军
	UNDER_PROTECT_CANT_REINFORCE   =10235, // 您目前正处于新手保护禁止援助
	THRONE_REINFORCE_REACH_LIMIT   =10240,  // 驻守王城人数已达上限，目前只有VIP6级以上玩家可派遣支援队前往
	ONLY_REINFORCE_ONE_PLAYER_ONCE =10241, // 在活动地图上只能驻防一个玩家
	ONLY_REINFORCE_THRONE_ONCE     =10242, // 王城只能驻防一次
	FILE_UNAUTHORIZED              =10243, // 设备在非安全状态
	VIP_POINT_FULL                 =10244, // VIP入城失败，请确认VIP状态和点数是否充足
	VIP_STAGE_LOCK                 =10245, // 当前VIP状态无法迁往铁浮塔，阶段解锁中
	NEED_TRIAL                     =10251, // 需要先完成该龙神的试炼

	CAN_NOT_MOVE                   =10255, // 您目前正处于新手保护禁止迁城

///*** 20000-20999 包含服务器资源校验的错误 
	TRANSPORT_COORD_INVALID        =20000, // "转移坐标不一致"
	/// <summary>
	/// Start of the 20000 range. Numbers ascend in declaration order here except for NO_RALLY_FIELD
	/// further down.
	/// </summary>
	ATTACK_COORD_INVALID           =20001, // "目标坐标不一致"
	REASSIGN_COORD_INVALID         =20002, // "调配坐标不一致"
	REINFORCE_COORD_INVALID        =20003, // "援助坐标不一致"
	MOVE_CITY_COORD_INVALID        =20004, // 迁移坐标不一致
	KNIGHT_UNVAILABEL              =20005, // "骑士不可用"
	PLAYER_NAME_EXIST              =20006, // "玩家昵称已存在"
	TARGET_UNDER_PROTECT           =20007, // "保护罩中目标无法攻击"
	RESOURCE_LACK                  =20008, // "资源不足"
	GEM_LACK                       =20009, // "宝石不足"
	TROOP_LACK                     =20010, // "行军数大于可用数"
	MAIL_RECEIVER_INVALID          =20011, // "邮件收件人变更"
	HAS_LOG_IN                     =20012, // "已经登入过"
	POPULATION_LACK                =20013, // "人口不足"
	ITEM_LACK                      =20014, // "道具不足"
	ALLIANCE_NAME_EXIST            =20015, // "联盟名称已经存在"
	YOURSELF_UNDER_PROTECT         =20016, // "保护罩中无法被攻击"
	GEM_SEQ_NO_INVALID             =20017, // "服务器存储不一致"
	CAN_NOT_LEAVE_ALLIANCE         =20018, // "当前处于战争或事件，不能退出联盟"
	POPULATION_OVERLOAD            =20019, // "增加人口上限"
	ALLIANCE_OVERLOAD              =20020, // "达到联盟成员上限"
	HAPPYNESS_OVERLOAD             =20021, // "幸福已经顶满"
	KNIGHT_EXP_OVERLOAD            =20022, // "骑士经验 已经顶满"
	NO_DESTROY_ITEM                =20023, // "没有拆除令"
	PLAYER_NAME_RESERVED           =20024, // "玩家昵称已被保留"
	TO_END_PEACE_TIME              =20025, // "安全时间还没到期"
	NOT_IN_ALLIANCE                =20026, // "玩家未加入联盟"
	THE_PALYER_IS_NOT_IN_ALLIANCE  =20027, // "指定玩家没有加入联盟"
	THE_ALLIANCE_NOT_EXIST         =20028, // "指定的联盟不存在"
	HAS_ALLIANCE_ALREADY           =20029, // "已经是成员了"
	NO_EMPTY_SPACE                 =20054, // "没有可以放置建筑的空闲空间"
	TARGET_CONSULATE_NOT_EXIST     =20103, // "目标区域内没有主堡"
	ALLIANCE_CASTLE_LEVEL_LOWER5   =20105, // 建造联盟堡垒必须等级大于5
	LOBBIE_ARE_OVER_FLOW           =20106, // 大厅没有建造成功
	ALREADY_IN_RALLY_WAR           =20107, // 您正在战争中无法进行该操作
	SURE_USE_ITEM                  =20116, // 确定使用
	DRAGON_FULL_HP                 =20119, // 满血
	EQUIP_NOT_ENOUGH_PACKAGE_SLOT  =20128, // 没有装备包裹空间

	SHUT_DOWN_FUNCTION              =20161, // 功能暂时关闭
	DRAGON_HALL_CAPACITY_LIMIT      =20162, // 由于龙厅等级限制开启装备格子数
	EQUIP_EVENT_LOAD_FAILED         =20163, // 加载装备事件失败
	HAVE_NO_EQUIPMENT               =20164, // 没有装备
	NO_EQUIPMENT_AVAILABLE          =20165, // 没有可用装备, ShowErrorTipsFromServer
	NO_EQUIPMENT_PACKAGE            =20172, // 没有装备包裹
	SELF_CONSULATE_NOT_EXIST        =20217, // 源区域内没有主堡
	/// <summary>
	/// Declared after SELF_CONSULATE_NOT_EXIST (20217) although its own number is lower.
	/// Enum.GetValues sorts by value, so in that listing this member comes first.
	/// </summary>
	NO_RALLY_FIELD                  = 20177, // 该区域没有地域(或与我方地域相邻),不能发起
	ABSORB_NOT_OPEN                 = 20512, // 活动尚未开启
///*** 40000~40999 非serverside错误 
	SYS_ERROR                      =40000, // 完全没有想到的系统错误 
	DATA_ERROR                     =40001, // 数据格式错误
	NO_SAVE_PROGRESS               =40002, // 当前号没有存档
	PROGRESS_ALREADY_BOUNG         =40003, // 指定Progress已经绑定

	INVALID_MAIL                   =40004, // 非法的邮箱
	MAIL_ALREADY_REGISTED          =40005, // 邮箱地址已被注册
	MAIL_NOT_REGISTED              =40006, // 邮箱地址未注册
	PASSWORD_ERR                   =40007, // 错误的密码
	INVALID_LOGIN                  =40008, // 非法登录
	NOT_BOUNG_ANY_PROGRESS         =40009, // 未绑存档
	NOT_BOUNG_CUR_PROGRESS         =40010, // 错误的

	REQUEST_EXPIRED                =40011, // 请求已失效
	INVALID_REQUEST                =40012, // 请求不明确
	MAIL_ALREADY_BOUNG             =40013, // 该邮箱已经绑定过存档了。
	ENTER_PASSWORD_INCONFORMITY    =40014, // 请确认两次输入的密码一致！
	EMAIL_FORMAT_ERR               =40015, // 邮箱格式错误
	/// <summary>
	/// A success notice carried as a nonzero code, so any test written as "not SUCCESS" classes it
	/// with the failures.
	/// </summary>
	CHANGE_PASSWORD_SUCCESS        =40016, // 密码修改成功
	MULTI_DEVICE_LOGIN_ERR         =40017, // 账号已在其他设备登录，游戏将
	PASSWORD_FORMAT_ERR            =40018, // 密码格式有误，必须是两个或以上字母或数字组成
}
/// <summary>
/// Numbers run from 0 to 112 with no gaps and no repeats, 113 members in all, so an integer in that
/// range always names a member and anything outside it does not. The members fall into naming
/// families (Color_GT_ names, role names such as Button and WindowTitle, plain colour names and
/// Color_ names), but the enum itself holds no colour data.
/// </summary>
public enum EnumColor
{
	Color_GT_Black1 = 0, 
	Color_GT_Green1 = 1, 
	Color_GT_Red1 = 2, 
	Color_GT_White1 = 3, 
	Color_GT_White2 = 4, 
	Color_GT_Brown1 = 5, 
	Color_GT_Brown2 = 6, 
	Color_GT_Brown3 = 7, 
	Color_GT_Brown4 = 8, 
	Color_GT_Brown5 = 9, 
	Color_GT_Brown6 = 10, 
	Color_GT_Grey1 = 11, 
	Color_GT_Violet = 12, 
	Color_GT_Blue1 = 13, 
	Color_GT_Blue2 = 14, 
	Color_GT_Yellow1 = 15, 
	Color_GT_Yellow2 = 16, 
	Color_GT_Green2 = 17, 
	Color_GT_Red2 = 18, 
	Color_GT_Black2 = 19, 
	Color_GT_Black3 = 20, 
	Color_GT_White3 = 21, 
	Color_GT_White4 = 22, 
	Color_GT_Yellow3 = 23, 
	Color_GT_White5 = 24, 
	Color_GT_Yellow4 = 25, 
	Color_GT_Yellow5 = 26, 
	Color_GT_White6 = 27, 
	Color_GT_White7 = 28, 
	Color_GT_White8 = 29, 
	Color_GT_White9 = 30, 
	Color_GT_Black9 = 31, 
	Color_GT_Yellow9 = 32, 
	Color_GT_Yellow8 = 33, 
	Color_GT_Yellow7 = 34, 
	Color_GT_Yellow10 = 35, 
	Color_GT_Green3 = 36, 
	Color_GT_EVENT = 37, 
	Color_GT_Red3 = 38, 
	Color_GT_Red4 = 39, 
	Basic = 40, 
	Button = 41,    
	Coordinate = 42,   
	ListItemTitle = 43,   
	ListItemDesc = 44,     
	InputText = 45, 
	TabSelected = 46,   
	TabUnselected = 47,   
	TimeCountDown = 48,   
	WindowTitle = 49, 
	BuildingOwnedNotMeet = 50, 
	BuildingItemNotMeet = 51, 
	BuildingResourceNotMeet = 52, 
	Skilllock = 53, 
	SkillUnlock = 54, 
	SkillFullLevel = 55, 
	ChatPrivate = 56,  
	ChatPersonal = 57, 
	/// <summary>
	/// The plain colour names run from 58 to 70. They are distinct members from similarly named
	/// ones such as Color_GT_Black1 or Color_Red, which have their own numbers.
	/// </summary>
	Black = 58,     
	Blue = 59,     
	Cyan = 60,     
	Gray = 61,     
	Orange = 62,     
	Red = 63,     
	Violet = 64,     
	White = 65,     
	Yellow = 66,     
	TurkeyGreen = 67, 
	LightYellow = 68, 
	DarkBlue = 69, 
	LightOrange = 70, 
	Color_Ochre = 71, 
	Color_Brown = 72, 
	Color_Brown_1 = 73, 
	Color_Brown_2 = 74, 
	Color_Deep_Red = 75, 
	Color_Green = 76, 
	Color_Brown_3 = 77, 
	Color_Grey = 78, 
	Color_Grey_2 = 79, 
	Color_Red = 80, 
	Color_Red_1 = 81, 
	Color_Blue = 82, 
	Color_Yellow = 83, 
	Color_Yellow_1 = 84, 
	Color_Deep_Yellow = 85, 
	Color_Light_Yellow_2 = 86, 
	Color_Orange = 87, 
	Color_Green_2 = 88, 
	Color_Violet = 89, 
	Color_Violet_1 = 90, 
	Color_BigRed = 91, 
	Color_DeepGrey = 92, 
	Color_Grey_3 = 93, 
	Color_Green_3 = 94, 
	Color_Orange_1 = 95, 
	Color_Blue_1 = 96, 
	Color_Yellow_2 = 97, 
	Color_Grey_4 = 98, 
	Color_Yellow_3 = 99, 
	Color_Yellow_5 = 100, 
	Color_Promote_green = 101, 
	Color_Yellow_6 = 102, 
	Color_Purple = 103, 
	Color_Big_Yellow = 104, 
	Color_Violet_2 = 105, 
	Color_GT_Blue3 = 106, 
	Color_RT_Blue = 107, 
	Color_RT_Grey = 108, 
	Color_RT_White = 109, 
	Color_BoB_DeepRed = 110, 
	Color_BoB_Yellow = 111, 
	Color_BoB_White = 112, 
}
/// <summary>
/// BEGIN and END bracket the members at 0 and 500, but the numbers in between are not contiguous:
/// 174 is unused, and after 211 only 242 and 246 appear. A loop from BEGIN to END therefore visits
/// 501 integers, of which 214 are named and most have no member. Casting such an integer, for
/// example (BUFF_TYPE)174, still succeeds and yields an unnamed value.
/// </summary>
public enum BUFF_TYPE
{
	BEGIN                                        = 0,   
	GOLD_PRODUCTION_PERCENT	                     = 1,   //金币产量+%
	FOOD_PRODUCTION_PERCENT	                     = 2,   //粮食产量+%
	WOOD_PRODUCTION_PERCENT	                     = 3,   //木材产量+%
	STON_PRODUCTION_PERCENT	                     = 4,   //石料产量+%
	ORE_PRODUCTION_PERCENT	                     = 5,   //矿石产量+%
	RESOURCE_CAPACITY	                         = 6,   //资源储量+%
	RESOURCE_PROTECTION	                         = 7,   //资源保护
	BUILDING_SPEED_UP_PERCENT	                 = 8,   //建筑速度+%
	RESEARCH_SPEED_UP_PERCENT	                 = 9,   //研究速度+%
	SIEGE_ATTACK	                             = 10,  //器械攻击+%
	SIEGE_LIFE	                                 = 11,  //器械生命+%
	SOWAR_ATTACK	                             = 12,  //骑兵攻击+%
	SOWAR_LIFE	                                 = 13,  //骑兵生命+%
	INFANTRY_ATTACK	                             = 14,  //步兵攻击+%
	INFANTRY_LIFE	                             = 15,  //步兵生命+%
	REMOTE_ATTACK	                             = 16,  //弓兵攻击+%
	REMOTE_LIFE	                                 = 17,  //弓兵生命+%
	/// <summary>
	/// The sixteen PROMOTE_TROOP_TYPE members sit 17 above their suffix: PROMOTE_TROOP_TYPE_1 is 18
	/// and PROMOTE_TROOP_TYPE_16 is 33. Any conversion between a troop type number and these
	/// members has to account for that offset.
	/// </summary>
	PROMOTE_TROOP_TYPE_1 	                     = 18,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。对于TroopType 0，Sqlite数据库用到了。
	PROMOTE_TROOP_TYPE_2	                     = 19,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_3	                     = 20,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_4	                     = 21,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_5	                     = 22,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_6	                     = 23,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_7	                     = 24,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_8	                     = 25,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_9	                     = 26,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_10	                     = 27,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_11	                     = 28,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_12	                     = 29,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_13	                     = 30,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_14	                     = 31,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_15	                     = 32,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。
	PROMOTE_TROOP_TYPE_16	                     = 33,  //请勿改变BUFF_TYPE值，小退存档。新加BUFF，在其结尾处添加。对于TroopType 17，Sqlite数据库用到了。
	/// <summary>
	/// Generic buffs resume at 34, directly after the troop block, so there is no free number
	/// between PROMOTE_TROOP_TYPE_16 and TROOP_LOAD.
	/// </summary>
	TROOP_LOAD	                                 = 34,  //部队载重+%
	MARCH_SPEED	                                 = 35,  //行军速度
	ALL_RESOURCE_PRODUCTION_PERCENT              = 36,  //全资源产量
	ALL_RESOURCE_CAPACITY                        = 37,  //全资源储量
	ALL_RESOURCE_PROTECTION_PERCENT              = 38,  //全种类资源保护概率
	ALL_TROOP_TRAIN_SPEED                        = 39,  //全兵种造兵速度
	ALL_TROOP_TRAIN_COST                         = 40,  //全兵种造兵消耗
	ALL_TROOP_ATTACK                             = 41,  //全兵种攻击
	ALL_TROOP_LIFE                               = 42,  //全兵种生命
	ALL_TROOP_UPKEEP                             = 43,  //全兵种粮食消耗
	QUEUE_NUM                                    = 44,  //队列槽位
	PEACE_TIME                                   = 45,  //免战期保护时间
	COLLECT_SPEED                                = 46,  //采集速度
	VIP_ACTIVATE                                 = 47,  //VIP激活
	TROOP_SIZE                                   = 48,  //部队编制数量
	FOOD_COLLECT_SPEED                           = 49,  //粮食采集速度
	WOOD_CLLECT_SPEED                            = 50,  //木材采集速度
	STONE_COLLECT_SPEED                          = 51,  //石料采集速度
	ORE_COLLECT_SPEED                            = 52,  //矿石采集速度
	GOLD_COLLECT_SPEED                           = 53,  //金币采集速度
	BUILD_WALL_SPEED                             = 54,  //城墙建造速度
	WALL_ATTACK                                  = 55,  //城墙攻击力
	WALL_DEFENSE                                 = 56,  //城墙防御力
	WALL_LIFE                                    = 57,  //城墙生命值
	SIEGE_DEFENSE                                = 58,  //器械防御
	SOWAR_DEFENSE                                = 59,  //骑兵防御
	REMOTE_DEFENSE                               = 60,  //弓兵防御
	INFANTRY_DEFENSE                             = 61,  //步兵防御
	ALL_TROOP_DEFENSE                            = 62,  //所有兵种防御
	ASSIGN_QUEUE_NUM                             = 63,  //调配队列数量
	EACH_TROOP_SIZE                              = 64,  //每支队伍人数
	REINFORCE_QUEUE_NUM                          = 65,  //援助队列数
	REINFORCE_SPEED_UP_PERCENT                   = 66,  //援助行进速度
	FOOD_PROTECTION                              = 67,  //粮食保护概率
	WOOD_PROTECTION                              = 68,  //木材保护概率
	STONE_PROTECTION                             = 69,  //石料保护概率
	ORE_PROTECTION                               = 70,  //矿石保护概率
	POPULATION_CAPICATY                          = 71,  //容纳民众
	HOSPITAL_CAPICATY                            = 72,  //伤兵上限
	GOLD_CAPICATY                                = 73,  //保护金币容量
	FOOD_CAPICATY                                = 74,  //保护粮食容量
	WOOD_CAPICATY                                = 75,  //保护木材容量
	STONE_CAPICATY                               = 76,  //保护石料容量
	ORE_CAPICATY                                 = 77,  //保护矿石容量
	REDUCE_ALTER_RESOURCE                        = 78,  //减少资源建筑变换时间
	REDUCE_ALTER_GEM                             = 79,  //减少宝石建筑变换时间
	KNIGHT_NUM                                   = 80,  //骑士编制数量
	OUT_CITY_BLOCK                               = 81,  //城外出口阻塞时间
	IN_CITY_BLOCK                                = 82,  //城内入口阻塞时间
	REDUCE_TRANSPORT_RATE                        = 83,  //运输资源给予时间
	ADD_FORCE                                    = 84,  //提高战力
	WALL_CAPICATY                                = 85,  //城内入口阻塞时间
	/// <summary>
	/// GOLD_PRODUCTION through ORE_PRODUCTION (86 to 90) are separate members from the percent
	/// forms GOLD_PRODUCTION_PERCENT through ORE_PRODUCTION_PERCENT (1 to 5), so each of these
	/// resources has two distinct buff numbers.
	/// </summary>
	GOLD_PRODUCTION                              = 86,  //金币产量buff value
	FOOD_PRODUCTION                              = 87,  //粮食产量buff value
	WOOD_PRODUCTION                              = 88,  //木材产量buff value
	STRON_PRODUCTION                             = 89,  //石料产量buff value
	ORE_PRODUCTION                               = 90,  //矿石产量buff value
	FREE_INSTANT_FINISH_TIME                     = 91,  //免费立即完成时间
	ALLIANCE_HELP_NUM                            = 92,  //联盟帮助数量
	DAILY_QUEST_NUM                              = 93,  //[缺少]每日一次数量
	ALLIANCE_NUM                                 = 94,  //联盟数量buff，策划这边一般用不上。计算到了alliance成员数量的)
	VIP_QUEST_NUM                                = 95,  //VIP任务数量
	AUTO_FINISH_DAILY                            = 96,  //每日一次自动完成
	AUTO_FINISH_ALLIANCE                         = 97,  //联盟帮助自动完成   //根本就没有。
	UPGRADE_EQUIP_SPEED                          = 98,  //装备升级速度
	GOLD_PROTECTION                              = 99,  //攻击掠夺金币概率降低
	ASSIGN_TROOP_TOTAL_SIZE                      = 100, //调配部队总数
	CAN_REFINFORCE_TROOP_TOTAL_SIZE              = 101, //在部落联盟区域内最多援助部队数
	TROOP_TRAINING_QUEUE_NUM                     = 102, //士兵训练队列
	TROOP_HEALING_QUEUE_NUM                      = 103, //士兵治疗队列
	FORT_TRAINING_QUEUE_NUM                      = 104, //防御士兵训练队列
	TRANSPORT_LIMIT                              = 105, //转移限制
	SECOND_BUILD                                 = 106, //双建造
	FORT_HOSPITAL_CAPICATY                       = 107, //防御士兵治疗上限//component没有执行，无从诠释。
	DEFNESE_TROOP_SIZE                           = 108, //防御士兵队列上限//component没有执行，无从诠释。
	UNLOCK_BLOCK_LIMIT                           = 109, //解锁区域上限
	MARCH_QUEUE_SIZE                             = 110, //行军队列数量
	INFANTRY_TRAIN_SPEED                         = 111, //士兵训练队列
	REMOTE_TRAIN_SPEED                           = 112, //弓兵训练速度
	SOWAR_TRAIN_SPEED                            = 113, //骑兵训练速度
	SIEGE_TRAIN_SPEED                            = 114, //器械训练速度
	INFANTRY_POPULATION                          = 115, //步兵人口消耗
	REMOTE_POPULATION                            = 116, //弓兵人口消耗
	SOWAR_POPULATION                             = 117, //骑兵人口消耗
	SIEGE_POPULATION                             = 118, //器械人口消耗
	OBSTACLE_LEVEL                               = 119, //障碍物等级是否影响？
	HERO_ATTACK                                  = 120, //英雄攻击
	HERO_CRIT                                    = 121, //英雄暴击
	MONSTER_DEFENSE_DOWN                         = 122, //VIP状态下，益多益少。碰到移位功能需改动。
	HERO_MARCH_TIME                              = 123, //行军时间
	HERO_COLLECT                                 = 124, //科技-英雄采集
	HERO_COMBO                                   = 125, //科技-英雄连击
	HERO_STAMINA_RECOVER                         = 126, //科技-英雄耐力恢复
	HERO_STAMINA_USE                             = 127, //科技-英雄耐力消耗
	DRAGON_STAMINA_LIMIT                         = 128, //科技-英雄耐力上限
	JAIL_LIMIT                                   = 129, //监狱数目上限buff，跟local_data一起用
	RALLY_WAR_SIZE                               = 130, //一座设施最大部队数量
	EXECUTE_TIME                                 = 131, //英雄处决的时间
	INFANTRY_TRAIN_SPEED_ONLY                    = 132, //步兵训练速度buff
	INFANTRY_HEAL_SPEED_ONLY                     = 133, //步兵治疗速度buff
	INFANTRY_MARCH_SPEED_ONLY                    = 134, //步兵行军速度buff
	REMOTE_TRAIN_SPEED_ONLY                      = 135, //弓兵训练速度buff
	REMOTE_HEAL_SPEED_ONLY                       = 136, //弓兵治疗速度buff
	REMOTE_MARCH_SPEED_ONLY                      = 137, //弓兵行军速度buff
	SOWAR_TRAIN_SPEED_ONLY                       = 138, //骑兵训练速度buff
	SOWAR_HEAL_SPEED_ONLY                        = 139, //骑兵治疗速度buff
	SOWAR_MARCH_SPEED_ONLY                       = 140, //骑兵行军速度buff
	SIEGE_TRAIN_SPEED_ONLY                       = 141, //器械训练速度buff
	SIEGE_HEAL_SPEED_ONLY                        = 142, //器械治疗速度buff
	SIEGE_MARCH_SPEED_ONLY                       = 143, //器械行军速度buff
	SRATEGIC_INFANTRY_ATTACK                     = 144, //战略科技步兵攻击
	SRATEGIC_INFANTRY_DEFENSE                    = 145, //战略科技步兵防御
	SRATEGIC_INFANTRY_LIFE                       = 146, //战略科技步兵生命
	SRATEGIC_REMOTE_ATTACK                       = 147, //战略科技弓兵攻击
	SRATEGIC_REMOTE_DEFENSE                      = 148, //战略科技弓兵防御
	SRATEGIC_REMOTE_LIFE                         = 149, //战略科技弓兵生命
	SRATEGIC_SOWAR_ATTACK                        = 150, //战略科技骑兵攻击
	SRATEGIC_SOWAR_DEFENSE                       = 151, //战略科技骑兵防御
	SRATEGIC_SOWAR_LIFE                          = 152, //战略科技骑兵生命
	FORT_HEAL_SPEED                              = 153, //防御部队治疗速度
	HERO_LEAD_TROOP_ATTACK                       = 154, //英雄攻击，客户端直接算，用来显示。
	HERO_LEAD_TROOP_DEFENSE                      = 155, //英雄防御，客户端直接算，用来显示。
	HERO_LEAD_TROOP_LIFE                         = 156, //英雄生命，客户端直接算，用来显示。
	EQUIPMENT_CRAFT_SPEED                        = 157, //装备打造速度，and more
	EQUIPMENT_CRAFT_COST                         = 158, //装备打造消耗
	CORE_GATHERING_RATE                          = 159, //核心掉率，未使用
	PARTS_GATHERING_RATE                         = 160, //核心部件掉率，未使用
	MATERIAL_GATHERING_RATE                      = 161, //材料掉率，未使用
	CRYSTAL_GATHERING_RATE                       = 162, //水晶掉率
	CORE_EQUIPMENT_DURATION                      = 163, //核心装备buff持续时间，未使用
	CORE_EQUIPMENT_LUCK                          = 164, //核心装备打开运气，未使用
	RALLY_WAR_SPEED                              = 165, //集结战争总行军速度
	RALLY_WAR_INFANTRY_SPEED                     = 166, //集结战争步兵行军速度
	RALLY_WAR_REMOTE_SPEED                       = 167, //集结战争弓兵行军速度
	RALLY_WAR_SOWAR_SPEED                        = 168, //集结战争骑兵行军速度
	RALLY_WAR_SIEGE_SPEED                        = 169, //集结战争器械行军速度
	FORT_QUEUE_NUM                               = 170, //防御部队队列数
	THRONE_BUFF                                  = 171, //王城疆域的buff
	PROVINCE_BUFF                                = 172, //全国疆域的buff
	CITY_OTHER_BLOCK                             = 173, //对方城池堵塞时间
	/// <summary>
	/// 174 is skipped, so TRADE_QUEUE_NUM_MEANWHILE at 175 follows CITY_OTHER_BLOCK at 173
	/// directly.
	/// </summary>
	TRADE_QUEUE_NUM_MEANWHILE                    = 175, //交易队列数，跟集市数目一样。
	MARKET_REQUEST_RESOURCE                      = 176, //市场单次请求资源上限
	REINFORCE_ATTACK                             = 177, //援助攻击+%
	REINFORCE_DEFENSE                            = 178, //援助防御+%
	REINFORCE_LIFE                               = 179, //援助生命+%
	RALLY_ATTACK                                 = 180, //集结队伍攻击+%
	RALLY_DEFENSE                                = 181, //集结队伍防御+%
	RALLY_LIFE                                   = 182, //集结队伍生命+%
	ALL_TROOP_ONLY_TRAIN_SPEED                   = 183, //每个兵种的训练速度不会叠加到ALL_TROOP_TRAIN_SPEED
	ALL_TROOP_ONLY_HEAL_SPEED                    = 184, //和182一样
	TRANSPORT_SPEED                              = 185, //转服速度+%
	TRANSPORT_QUEUE_NUM                          = 186, //转服队列数
	TRAIN_TROOP_NUM                              = 187, //每次可训练，治疗的军队数量
	MARCH_DISTANCE                               = 188, //行军距离加。 烽火台使用
	INFANTRY_TRAIN_COST                          = 189, //步兵训练消耗
	ARCHER_TRAIN_COST                            = 190, //弓兵训练消耗
	CAVALRY_TRAIN_COST                           = 191, //骑兵训练消耗
	SIEGE_TRAIN_COST                             = 192, //器械训练骑兵
	FORT_TRAIN_COST                              = 193, //防御部队训练骑兵
	EXCUTE_WAIT_TIME                             = 194, //英雄处决等待时间
	DRAGON_LEVEL_LIMIT                           = 195, //龙神等级限制buff
	DRAGON_ATTACK_EXP_ADD                        = 196, //龙神获得经验+%buff
	BUILD_BASIC_TIME_REDUCE                      = 197, //基础研究速度减少时间buff
	RESEARCH_BASIC_TIME_REDUCE                   = 198, //基础建造速度减少时间buff
	BE_REINFORCED_NUM                            = 199, //被援助次数
	DRAGON_BUILDING_BLOCK                        = 200, //被龙神建筑减少的建筑位数.[留给计划组在游戏中运用，在新丝绸之路叛变龙神，投奔新月。]
	KIGHT_BASE_BONUS                             = 201, //能增加骑士经验
	ACTIVE_THRD_JEWELRY                          = 202, //激活上三套首饰
	INCREACE_DRAGON_SKILL_POINT                  = 203, //龙之技能+point
	INCREACE_LORD_SKILL_POINT                    = 204, //主君技能+point
	INCREACE_MONSTER_SKILL_POINT                 = 205, //魔神技能+point
	LORD_EXP_ADD                                 = 206, //主君经验+%
	ANTI_SCOUT                                   = 207, //反侦察
	/// <summary>
	/// With the divisor of 1000 in this note, a stored value of 1500 reads as a multiple of 1.5,
	/// and 1000 as a multiple of 1.
	/// </summary>
	OPEN_CRYSTAL_MULTI                           = 208, //开出水晶倍数 /1000
	OPEN_MATERAIL_MULTI                          = 209, //开出材料倍数 /1000
	DESERT_MARCH_SPEED                           = 210, // 沙漠行军速度
	DESERT_COLLECT_SPEED                         = 211, // 沙漠采集速度
	/// <summary>
	/// Numbering jumps from 211 to 242 and then to 246, leaving 212 to 241 and 243 to 245 without
	/// members.
	/// </summary>
	GATHERING_MARCH_SPEED                        = 242, //集结行军速度
	KVK_MOVE_END_TIME                            = 246, //保护结束时间
	/// <summary>
	/// Sentinel above every real member. The highest real buff number is 246, so END is not one
	/// past the last member and cannot serve as a count of buffs.
	/// </summary>
	END                                          = 500    
}
/// <summary>
/// FIRST to LIMITE take 0 to 5, and NONE sits apart at 100. Since NONE is not 0, a default or
/// uninitialised value reads as IAP_PROMOTE_FIRST, so code meaning "no promotion" has to set NONE
/// explicitly.
/// </summary>
public enum ENUM_IAP_PROMOTE_TYPE
{
	IAP_PROMOTE_FIRST   = 0, 
	IAP_PROMOTE_SINGLE  = 1, 
	IAP_PROMOTE_MULTI   = 2, 
	IAP_PROMOTE_ACCUM   = 3, 
	IAP_PROMOTE_CHANCE  = 4, 
	IAP_PROMOTE_LIMITE  = 5, 
	
	NONE                = 100, 
};
/// <summary>
/// Only INVALID has an explicit number, -1; each later member takes the previous value plus one, so
/// HERO_EXP is 0, RESOURCE_GOLD is 8 and UNIVERSAL is 18. The default value is therefore HERO_EXP,
/// not INVALID, and inserting a member anywhere shifts the numbers of every member after it.
/// </summary>
public enum COLLECT_EFFECT_TYPE
{
	INVALID = -1,  //无特效
	HERO_EXP,  //英雄经验
	FORCE,  //征服者积分
	GEMS,   //钻石
	ITEM,    //道具
	RESOURCE_FOOD,  //食物
	RESOURCE_WOOD,  //木材
	RESOURCE_STONE,  //石料
	RESOURCE_IRON,   //铁矿
	RESOURCE_GOLD,	//金币
	SCROLL,   //卷轴
	OTHER,   //其他
	/// <summary>
	/// CRYSTAL and the members below it have no notes; they continue the count from 11 through 18.
	/// </summary>
	CRYSTAL,
	LUCKY_BAG,
	Err,
	TROOP_Shield,
	BUILDING_FOOD,
	TROOP_VALUE,
	QUICK_USE,
	UNIVERSAL,
}
/// <summary>
/// Groups an id, a BaseBasic and a protection status held as a plain int, so nothing here limits
/// which status numbers can be stored. As a struct it is copied on assignment; whether copies share
/// m_base's contents depends on whether BaseBasic is a class or a struct.
/// </summary>
public struct BaseDetail
{
	public int m_id;
	public BaseBasic m_base;
	public int m_protect_status;
}
/// <summary>
/// The three List fields are references. Copying this struct copies the references, so both copies
/// read and change the same lists, and in a default value all three lists are null.
/// </summary>
public struct CollectEffectParam
{
	public Vector3 screen_pos_start;
    /// <summary>
    /// Holds several start positions alongside the single screen_pos_start; nothing in this struct
    /// ties the two together or keeps them consistent.
    /// </summary>
    public List<Vector3> screen_pos_start_list;
	public Vector3 scale_start;
	public Vector3 screen_pos_end ;
	public List<Reward> reward_list;
	public List<BuffReward> buff_list;
	public bool play_immediately;
	public bool m_is_lucky_bag;
	public bool m_end_pos_need_move;
};
/// <summary>
/// Describes an effect for one Reward, where CollectEffectParam carries lists. The effect kind is
/// an int rather than COLLECT_EFFECT_TYPE, so storing an enum value needs a cast, and any integer
/// can be stored, including ones with no member.
/// </summary>
public struct CollectEffectBrief
{
	public int collect_efffect_type;
	public Vector3 screen_pos_start;
	public Vector3 scale_start;
	public Reward reward;
	public string icon_name;
	public string m_prefab_name;
	public Vector3 screen_pos_end;
	public int m_collect_count;
	public Vector3 init_wrold_pos_end;
	public bool play_immediately;
	public Vector3 m_dragon_trial_pos;
	public bool m_end_pos_need_move;
};
/// <summary>
/// Keeps a raw value m_val as a long and a separate m_display_val as a float. Nothing here derives
/// one from the other, so whoever fills this struct must set both. m_type is a plain int with no
/// link to BUFF_TYPE enforced, and m_display_order and m_is_display default to 0 and false.
/// </summary>
public struct BuffReward
{
	public int m_id;
	public int m_type;
	public long m_val;
	public float m_display_val;
	public int m_category;
	public string m_name;
	public string m_icon_name;
	public int m_display_order;
	public bool m_is_display;
};
/// <summary>
/// Two members with implicit numbers 0 and 1, so Connection is the default value.
/// </summary>
public  enum ConnectionType
{
	Connection,
	ModifyNode
}

/// <summary>
/// Implicit numbers run from RemoteNotification at 0 to MetaVersion at 28, 29 members in all. If
/// these members are stored by number, inserting one before the end shifts every later number. If
/// they are stored by name through ToString, renaming one changes the stored key.
/// </summary>
public enum ConfigType
{
	RemoteNotification,
	SoundOn,
	MusicOn,
	LanguageId,
	TranslateAutoOn,
	URL_TYPE, 
	VERSION, 
	Account, 
	IsAccountReplaced, 
	MainSceneBubbleOn,
	USE_QUICK_LOGIN,
	QUICK_LOGIN_KEY, 
	MainSceneTaskOn,
	MainSceneRallyWarOn,
	MainSceneAttackOn,
	AttackAnimationOn,
	MAIN_SCENE_BROADCAST, 
	ForgeScrollNumOn, 
	RallyWarAnimationOn,
	MaxMapOn, 
	BIG_LUCKY_BAG, 
	DRAGON_TRIAL_ATTACK, 
	DRAGON_VIOLENT_TRIAL_ATTACK, 
	ChatWorldViewTime, //聊天界面-世界页签-已看聊天消息时间戳
	ChatAllianceViewTime,//聊天界面-联盟页签-已看聊天消息时间戳
	LastUid,
	MetaMD5, 
	BlogLastReadTimeDict, 
	MetaVersion
}
/// <summary>
/// Declared internal, so only code in the same assembly can use it, unlike every other type here,
/// which is public. Values run 0 to 5 explicitly, with UNKOWN last rather than at 0, so the default
/// value is OPEN_LEADER_BOARD.
/// </summary>
internal enum ENUM_GAMECENTER_OPERATOR
{
	OPEN_LEADER_BOARD = 0, 
	OPEN_ACHIEVEMENT = 1, 
	LOG_IN = 2, 
	FINISH_ACHIEVEMENT = 3, 
	REPORT_SCORE = 4, 
	UNKOWN = 5, 
}
/// <summary>
/// Contract for types that fill themselves from a JSONObject and report the outcome as a bool. The
/// interface says nothing about how a partly read object is left when false is returned, so any
/// all-or-nothing behaviour depends on the implementing type.
/// </summary>
public interface BaseData
{
	bool TryParse(JSONObject json) ; 
}
