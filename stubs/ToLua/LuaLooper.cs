// Stand-in for ToLua's LuaLooper (global namespace, as GameMain names it): the per-frame companion
// of LuaClient; here it gives the Lua garbage collector a step each frame.
using UnityEngine;
using LuaInterface;

public class LuaLooper : MonoBehaviour
{
    public LuaState luaState;

    void LateUpdate()
    {
        if (luaState != null)
            luaState.Step();
    }
}
