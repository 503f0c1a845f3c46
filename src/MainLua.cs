using LuaInterface;

/// <summary>
/// C# side of Main.lua.
/// </summary>
public static class MainLua
{
    /// <summary>
    /// Runs Main.lua's LoadBasePkg, which loads the base Lua package; Manager.ManagerInit calls it
    /// before it passes the registered plugins on.
    /// </summary>
    public static void LoadBasePkg()
    {
        LuaFunction func = Manager.GameLua.GetFunction("LoadBasePkg");
        if (func == null)
        {
            Debuger.LogError("LoadBasePkg not found in Main.lua");
            return;
        }
        func.Call();
        func.Dispose();
    }
}
