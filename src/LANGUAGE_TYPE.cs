/// <summary>
/// ALL is -1, below the concrete languages numbered 0 to 6.
/// </summary>
public enum LANGUAGE_TYPE
{
    ALL         = -1,
    ENGLISH     = 0,
    GERMAN      = 1,
    FRENCH      = 2,
    PORTUGUESE  = 3,
    SPAIN       = 4,
    RUSSIAN     = 5,
    CHINESE     = 6,
}
