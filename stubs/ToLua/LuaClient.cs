// Stand-in for ToLua's LuaClient (global namespace, as in ToLua): the component that owns the
// main Lua state. Awake makes the loader and the state, binds the C# classes, adds a LuaLooper and
// runs the main script; subclasses change InitLoader, Bind, StartMain and CallMain.
using LuaInterface;
using UnityEngine;

public class LuaClient : MonoBehaviour
{
    public static LuaClient Instance { get; protected set; }
    protected LuaState luaState;
    protected LuaLooper loop;

    public static LuaState GetMainState()
    {
        return Instance != null ? Instance.luaState : null;
    }

    protected virtual LuaFileUtils InitLoader()
    {
        return LuaFileUtils.Instance;
    }

    protected virtual void Bind()
    {
    }

    protected virtual void StartMain()
    {
        luaState.DoFile("Main.lua");
        CallMain();
    }

    protected virtual void CallMain()
    {
        LuaFunction main = luaState.GetFunction("Main");
        main.Call();
        main.Dispose();
    }

    protected void StartLooper()
    {
        loop = gameObject.AddComponent<LuaLooper>();
        loop.luaState = luaState;
    }

    protected virtual void Init()
    {
        InitLoader();
        luaState = new LuaState();
        Bind();
        StartLooper();
        StartMain();
    }

    protected virtual void Awake()
    {
        Instance = this;
        Init();
    }

    public virtual void Close()
    {
        if (luaState == null)
            return;
        if (loop != null)
            loop.luaState = null;
        luaState.Dispose();
        luaState = null;
        if (Instance == this)
            Instance = null;
    }

    protected virtual void OnDestroy()
    {
        Close();
    }

    protected virtual void OnApplicationQuit()
    {
        Close();
    }
}
