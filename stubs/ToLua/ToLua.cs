// Stand-in for ToLua's LuaInterface.ToLua: pushing C# values to Lua and reading, checking and
// converting Lua values for the Wrap files.
using System;
using System.Text;
using KeraLua;

namespace LuaInterface
{
    public static class ToLua
    {
        public static void CheckArgsCount(IntPtr L, int count)
        {
            int n = LuaDLL.lua_gettop(L);
            if (n != count)
                throw new LuaException("no overload for method takes '" + n + "' arguments");
        }

        public static object ToObject(IntPtr L, int stackPos)
        {
            return LuaState.Get(L).ToObject(LuaState.LuaOf(L), stackPos);
        }

        public static object CheckObject(IntPtr L, int stackPos, Type type)
        {
            Lua lua = LuaState.LuaOf(L);
            if (lua.Type(stackPos) == LuaType.Nil)
                return null;
            object obj = ToObject(L, stackPos);
            if (obj == null || !type.IsInstanceOfType(obj))
                throw LuaDLL.ArgError(lua, stackPos, type.FullName);
            return obj;
        }

        public static object CheckUnityObject(IntPtr L, int stackPos, Type type)
        {
            return CheckObject(L, stackPos, type);
        }

        public static string CheckString(IntPtr L, int stackPos)
        {
            Lua lua = LuaState.LuaOf(L);
            // Only a Lua string passes; nil raises a bad-argument error here, while ToLua's
            // CheckString gives null for nil.
            if (lua.Type(stackPos) != LuaType.String)
                throw LuaDLL.ArgError(lua, stackPos, "string");
            return ToStr(lua, stackPos);
        }

        // Any Lua value as C#: numbers as double (integers beyond a double's exact range as long),
        // tables and functions as references, userdata as the C# object it stands for.
        public static object ToVarObject(IntPtr L, int stackPos)
        {
            Lua lua = LuaState.LuaOf(L);
            LuaState state = LuaState.Get(L);
            switch (lua.Type(stackPos))
            {
                case LuaType.Boolean: return lua.ToBoolean(stackPos);
                case LuaType.String: return ToStr(lua, stackPos);
                case LuaType.Number:
                    if (lua.IsInteger(stackPos))
                    {
                        long n = lua.ToInteger(stackPos);
                        if (n > (1L << 53) || n < -(1L << 53))
                            return n;
                    }
                    return lua.ToNumber(stackPos);
                case LuaType.Table:
                    lua.PushCopy(stackPos);
                    return new LuaTable(state, lua.Ref(LuaRegistry.Index));
                case LuaType.Function:
                    lua.PushCopy(stackPos);
                    return new LuaFunction(state, lua.Ref(LuaRegistry.Index));
                case LuaType.UserData: return state.ToObject(lua, stackPos);
                default: return null;
            }
        }

        // A Vector3 from a table with x, y, z fields or from a Vector3 object.
        public static UnityEngine.Vector3 ToVector3(IntPtr L, int stackPos)
        {
            Lua lua = LuaState.LuaOf(L);
            if (lua.Type(stackPos) == LuaType.Table)
            {
                float[] v = new float[3];
                string[] keys = { "x", "y", "z" };
                for (int i = 0; i < 3; i++)
                {
                    lua.GetField(stackPos, keys[i]);
                    v[i] = (float)lua.ToNumber(-1);
                    lua.Pop(1);
                }
                return new UnityEngine.Vector3(v[0], v[1], v[2]);
            }
            object obj = ToObject(L, stackPos);
            return obj is UnityEngine.Vector3 ? (UnityEngine.Vector3)obj : UnityEngine.Vector3.zero;
        }

        public static void Push(IntPtr L, object obj)
        {
            Lua lua = LuaState.LuaOf(L);
            switch (obj)
            {
                case null: lua.PushNil(); break;
                case bool b: lua.PushBoolean(b); break;
                case string s: PushStr(lua, s); break;
                case int i: lua.PushInteger(i); break;
                case long n: lua.PushInteger(n); break;
                case uint u: lua.PushInteger(u); break;
                case short h: lua.PushInteger(h); break;
                case ushort uh: lua.PushInteger(uh); break;
                case byte y: lua.PushInteger(y); break;
                case sbyte sy: lua.PushInteger(sy); break;
                case float f: PushNumber(lua, f); break;
                case double d: PushNumber(lua, d); break;
                case LuaBaseRef r: r.Push(lua); break;
                // Vector3, Quaternion, Color and other structs land here as userdata through the
                // object translator, whereas ToLua pushes those Unity value types as Lua tables
                // with their own metatables.
                default: PushObject(L, obj); break;
            }
        }

        public static void PushObject(IntPtr L, object obj)
        {
            if (obj == null)
                LuaState.LuaOf(L).PushNil();
            else
                LuaState.Get(L).PushObject(LuaState.LuaOf(L), obj);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        public static int op_ToString(IntPtr L)
        {
            object obj = ToObject(L, 1);
            LuaDLL.lua_pushstring(L, obj != null ? obj.ToString() : "null");
            return 1;
        }

        // Whole numbers go as Lua integers, so they print and concatenate as in ToLua's Lua.
        static void PushNumber(Lua lua, double d)
        {
            if (d == Math.Floor(d) && Math.Abs(d) < 9007199254740992.0)
                lua.PushInteger((long)d);
            else
                lua.PushNumber(d);
        }

        internal static void PushStr(Lua lua, string s)
        {
            lua.PushBuffer(Encoding.UTF8.GetBytes(s));
        }

        internal static string ToStr(Lua lua, int index)
        {
            byte[] bytes = lua.ToBuffer(index, false);
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }
    }
}
