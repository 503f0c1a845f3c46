/*
 * Starts Lua with a LuaResLoader as the file loader, then executes Main.lua and calls its global
 * Main.
 */
using LuaInterface;

public class TestLuaClient : LuaClient
{
    protected override LuaFileUtils InitLoader()
    {
        return new LuaResLoader ();
    }

    protected override void CallMain()
    {
        // Main's handle is disposed in finally, so it is released even when the call throws.
        LuaFunction luaFunc = luaState.GetFunction("Main",true);
        try
        {
            luaFunc.Call();
        }
        finally
        {
            luaFunc.Dispose();
        }
    }

    protected override void StartMain()
    {
        luaState.DoFile("Main.lua");
        CallMain();               
    }

    void Awake()
    {
        base.Awake();
    }
    void OnApplicationQuit()
    {
        base.OnApplicationQuit();
    }
}
