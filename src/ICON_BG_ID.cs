/// <summary>
/// Identifiers for background icons, each with an explicit integer value, so declaration order does
/// not decide the numbers. JAIL_BG is listed fifth but holds 22, between SCROLL_DETAIL_BG (21) and
/// JAIL_DECORATE (23). No member holds 6, so the values run from 1 to 41 with that one gap. No
/// member is zero, so default(ICON_BG_ID) names no member. Casting an int that matches no member
/// still gives an ICON_BG_ID, only an unnamed one. A new member needs a value not yet in use, or
/// two names will compare equal.
/// </summary>
public enum ICON_BG_ID
{
    MANOR_BG                                = 1,
    HERO_MAIN_BG                            = 2,
    FORGE_NORMAL_DETAIL_TITLE               = 3,
    FORGE_SOUL_DETAIL_TITLE                 = 4,
    FORGE_COMPOSE_TITLE                     = 5,
    JAIL_BG                                 = 22,
    FORGE_MAIN_BG                           = 7,
    EVENT_BACKLIGHT                         = 8,
    TASK_BACKLIGHT                          = 9,
    BROADCAST_LIGHT                         = 10,
    THRONE_GUIDE_BG                         = 11,
    PROVINCE_GUIDE_BG                       = 12,
    BOUNTY_MAIN_BG                          = 13,
    TROOPS_QUEUE_BG                         = 14,
    MYSTERY_SHOP_ID                         = 15,
    DRAGON_UNLOCK                           = 16,
    FORGE_ITEM_BG                           = 17,
    DRAGON_LOCKED                           = 18,
    KNIGHT_ICON_BG                          = 19,
    FORGE_DETAIL_BG                         = 20,
    SCROLL_DETAIL_BG                        = 21,
    JAIL_DECORATE                           = 23,
    MANOR_TITLE_KING                        = 24,
    MANOR_TITLE_PRO                         = 25,
    UNLOCK_PACK                             = 26,
    KUASHIDAI                               = 27,
	LABA                                    = 28,
    DRAGON_TRIAL                            = 29,
    DRAGON_TRIAL_VIOLENT                    = 30,
    BG_WINDOW_BACKGROUND                    = 31,
    BG_BIG_FRAME                            = 32,
    BG_RIBBON_SLICED                        = 33,
    BG_SMALL_FRAME                          = 34,
    BG_RIBBON_SIMPLE                        = 35,
    TOP_REWARD                      = 36,
    BG_NEWHAND_WINDOW_BACKGROUND            = 37,
    BG_RIBBON_AXIS                          = 38,
    TOP_REWARD_BG                   = 39,
    WINDOW_GUIDE                          = 40,
    GEM_FACTORY_FRAME                     = 41
}
