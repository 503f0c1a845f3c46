using LuaInterface;

/// <summary>
/// Gives Lua the C# classes that have a Wrap in this project.
/// </summary>
public static class LuaBinder
{
    public static void Bind(LuaState L)
    {
        NetReqWrap.Register(L);
        RewardWrap.Register(L);
        LYItemPoolWrap.Register(L);
        System_Collections_HashtableWrap.Register(L);
    }
}
