// Stand-in for ToLua's LuaInterface.LuaDLL: the Lua C API calls and tolua helpers the Wrap files
// make, over KeraLua. Errors are never raised with lua_error here (a longjmp must not cross managed
// frames): luaL_throw/toluaL_exception leave the message for the dispatcher, which returns it to
// the Lua trampoline that raises it; luaL_check* throw a LuaException that the Wraps catch.
using System;
using KeraLua;

namespace LuaInterface
{
    public static class LuaDLL
    {
        public static int lua_gettop(IntPtr L) { return LuaState.LuaOf(L).GetTop(); }
        public static void lua_settop(IntPtr L, int top) { LuaState.LuaOf(L).SetTop(top); }
        public static void lua_pushvalue(IntPtr L, int idx) { LuaState.LuaOf(L).PushCopy(idx); }
        public static void lua_pushnil(IntPtr L) { LuaState.LuaOf(L).PushNil(); }
        public static void lua_pushboolean(IntPtr L, bool value) { LuaState.LuaOf(L).PushBoolean(value); }
        public static void lua_pushinteger(IntPtr L, long value) { LuaState.LuaOf(L).PushInteger(value); }
        public static void lua_pushnumber(IntPtr L, double value) { LuaState.LuaOf(L).PushNumber(value); }

        public static void lua_pushstring(IntPtr L, string str)
        {
            Lua lua = LuaState.LuaOf(L);
            if (str == null)
                lua.PushNil();
            else
                ToLua.PushStr(lua, str);
        }

        public static double luaL_checknumber(IntPtr L, int stackPos)
        {
            Lua lua = LuaState.LuaOf(L);
            if (!lua.IsNumber(stackPos))
                throw ArgError(lua, stackPos, "number");
            return lua.ToNumber(stackPos);
        }

        public static bool luaL_checkboolean(IntPtr L, int stackPos)
        {
            Lua lua = LuaState.LuaOf(L);
            if (lua.Type(stackPos) != LuaType.Boolean)
                throw ArgError(lua, stackPos, "boolean");
            return lua.ToBoolean(stackPos);
        }

        public static void tolua_pushint64(IntPtr L, long n) { LuaState.LuaOf(L).PushInteger(n); }

        public static long tolua_checkint64(IntPtr L, int stackPos)
        {
            Lua lua = LuaState.LuaOf(L);
            if (lua.IsInteger(stackPos))
                return lua.ToInteger(stackPos);
            if (lua.Type(stackPos) != LuaType.Number)
                throw ArgError(lua, stackPos, "int64");
            return (long)lua.ToNumber(stackPos);
        }

        // Replaces the object on the top with a proxy whose indexing calls get(obj, key) and
        // set(obj, key, value).
        public static void tolua_bindthis(IntPtr L, LuaCSFunction get, LuaCSFunction set)
        {
            LuaState state = LuaState.Get(L);
            Lua lua = LuaState.LuaOf(L);
            int obj = lua.GetTop();
            state.PushBoot(lua, "bindthis");
            lua.PushCopy(obj);
            state.PushFunction(lua, get, 3);
            state.PushFunction(lua, set, 3);
            lua.PCall(3, 1, 0);
            lua.Remove(obj);
        }

        public static int luaL_throw(IntPtr L, string message)
        {
            LuaState.s_pending_error = message;
            return 0;
        }

        public static int toluaL_exception(IntPtr L, Exception e, string msg = null)
        {
            LuaState.s_pending_error = msg ?? e.Message;
            return 0;
        }

        internal static LuaException ArgError(Lua lua, int stackPos, string expected)
        {
            return new LuaException("bad argument #" + stackPos + " (" + expected + " expected, got " + lua.TypeName(lua.Type(stackPos)) + ")");
        }
    }
}
