/// <summary>
/// Ages of the game, read as int (EffectModel.GetMaxAge walks the values).
/// </summary>
public enum AGE_TYPE
{
    OBSERVER_II
}
