/// <summary>
/// TYPE_COUNT is last, so its value 2 counts the members before it.
/// </summary>
public enum LOG_TYPE
{
    DEBUG,
    CB,
    TYPE_COUNT
}
