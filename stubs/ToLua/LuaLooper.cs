// Stand-in for ToLua's LuaLooper (global namespace): the per-frame companion of LuaClient; here it
// gives the Lua garbage collector a step each frame.
using LuaInterface;
using UnityEngine;

public class LuaLooper : MonoBehaviour
{
    public LuaState luaState;

    void LateUpdate()
    {
        if (luaState != null)
            luaState.Step();
    }
}
