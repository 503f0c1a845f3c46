/// <summary>
/// Values are implicit from 0: the eleven guide stages take 0–10, open and gem-purchase members
/// take 11–19, and castle members take 20–24. BUY_10_GEMS comes after BUY_1600_GEMS, so its value
/// is 19.
/// </summary>
public enum MATEvent
{
    FINISH_FIRST_GUIDE_STAGE,
    FINISH_ACADEMY_GUIDE_STAGE,
    FINISH_MILITARY_GUIDE_STAGE,
    FINISH_HERO_HALL_GUIDE_STAGE,
    FINISH_LEVEL_UP_KING_SKILL_GUIDE_STAGE,
    FINISH_CONSTRUCT_FORGE_STAGE,
    FINISH_OPEN_DRAGON_CITY,
    FINISH_CONSTRUCT_DRAGON_FORGE,
    FINISH_OCCUPY_RESOURCE,
    FINISH_ASSIGN_HERO_SKILL,
    FINISH_ALL_GUIDE_STAGE,

    OPEN_GAME,
    DAILY_FIRST_OPEN,
    BUY_50_GEMS,
    BUY_100_GEMS,
    BUY_240_GEMS,
    BUY_375_GEMS,
    BUY_665_GEMS,
    BUY_1600_GEMS,
    BUY_10_GEMS,

    CASTLE_6,
    CASTLE_9,
    CASTLE_14,
    CASTLE_20,
    CASTLE_25
}
