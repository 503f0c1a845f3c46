/// <summary>
/// Explicit values 0 to 6 follow declaration order with no gaps.
/// </summary>
public enum MANOR_ICON_ID
{
    OCCUPY                   = 0,
    BONUS                    = 1,
    RESEARCH                 = 2,
    LOYOLA                   = 3,
    TRAITOR                  = 4,
    TAX                      = 5,
    RANK                     = 6
}
