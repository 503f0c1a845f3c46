/*
 * Names text label styles and declares a struct that holds one style's settings: font size and
 * style, color, a UILabel effect with its distance and color, and horizontal and vertical spacing.
 */
using UnityEngine;

public enum LabelStyle {
	/// <summary>
	/// None is -1, so Brown20N gets 0 and each later member counts up by declaration order;
	/// inserting or reordering members shifts every value after that point.
	/// </summary>
	None = -1,
    Brown20N,
    Brown20B,
    Brown20Nown,
    Brown22N,
    Brown22B,
    Brown22BOutlineIcon,
    Brown24N,
    Brown24B,
    Brown26B,
    Red28B,

    Gray18N,
    GrayWhite18N,
    White18B,
    White20BOutline,
    White20BOutlinejindutiaoanniu,
    White22BShadow,
    White22BOutline,
    White22BRedUnder,
    White24N,
    White24B,
    BackGroundWhite24B,
    White26NOutline,
    White26BOutline,
    Yellow20N,
    Yellow20NForgeInfo,
    Yellow20NEquipIcon,
    Yellow22N,
    Yellow22N2,
    Yellow22BOutline,
    Yellow22BShadow,
    LightYellow24BOutline,
    Yellow24BOutlineBlock,
    Yellow26BOutline,
    Yellow26BShadow,
    Yellow26Nxuanzhong,
    Yellow26Nweixuanzhong,
    LightYellow20N,
    Yellow24BOutline,
    LightYellow26BOutline,
    Green22BOutline,
    Green20N,
    Green24N,
    Green26B,
    Red20N,
    Red22BOutline,
    Red24B,
    Red24N2,
    Red24N,
    Blue22N,

    Black20B,
    Black22B,
    Black26B,
    Pink14BOutlineLevel,
    Pink14BName,
    Pink14Btime,
    ButtonOffWhite26BOutline,
    ButtonOffNumberWhite26NOutline,
    Free24B,
    AltarBoostOff24B,

    KnightName20BOutline,
    KnightLevel18BOutline,
    KnightAssign18NOutline,
    KnightLevelMax18BOutline,
    KnightOut18NOutline,
    
    TroopFortNameWhite18N,
    TroopFortNumberWhite18B,

    ResearchPointWhite18BOutline,
    ResearchNameWhite18NOutline,

    Blue24N,
    ToolbarWhite24N,
    TipsWhite24BOutline,
    White20B,
    Green24B,
    White22B,
    ButtonOffRed26N,
    TopBlock2White24B,
    Yellow22B,
    Yellow22Nresourcelow,
    Red22B,
    Green20B,
    White17Btag,
    Yellow36B,
    BlueTipsNumber22BOutline,
    Gift24B,
    Gift22N,
    ChatGiftTime22N,
    ChatGiftText22N,

    Yellow20B,
    Red20B,
    Tips26WhiteB,
    Tips24WhiteN,
    TrailFieldRed,
    TrailFieldYellow,
    TrailFieldBlue,
    Blue24B,
    EventKingdomYellow18N,
    TitleName,
    Chat24BrownN,
    BackCity,
    DecorationPop,
    BuildingPop,
    ThroneKingName,
    ThroneAllianceName,
    GemKindNameWhite18N,
    GemKindDayWhite18B
}

/// <summary>
/// Value type, so assigning it copies all fields; a default instance has size 0, FontStyle.Normal
/// and fully transparent black colors.
/// </summary>
public struct LabelStyleInfo
{
    public int fontSize;
    public FontStyle fontStyle;
    public Color color;
    public UILabel.Effect effectStyle;
    public Vector2 effectDistance;
    public Color effectColor;
    public int spacingX;
    public int spacingY;
}
