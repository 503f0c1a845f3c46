using LuaInterface;

/// <summary>
/// The Lua client on the scene object "Game": its state is the main one (Manager.GameLua). On
/// Awake it binds the Wrap classes, runs Main.lua and calls Main; UnInit closes the state.
/// </summary>
public class LuaManager : LuaClient
{
    bool m_wait_inited = false;

    protected override void Bind()
    {
        base.Bind();
        LuaBinder.Bind(luaState);
    }

    void Update()
    {
        // LuaWaitSeconds keeps its helper on the managers' object, which Manager.Init makes; it
        // takes the state once that object is there and Main.lua has defined CheckCoroutine.
        if (!m_wait_inited && luaState != null && Manager.GetManagerObj() != null)
        {
            LuaWaitSeconds.Init(luaState);
            m_wait_inited = true;
        }
    }

    public void UnInit()
    {
        Close();
    }
}
