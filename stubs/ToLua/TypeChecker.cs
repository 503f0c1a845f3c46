// Stand-in for ToLua's LuaInterface.TypeChecker: tells whether the Lua arguments from a stack
// position on fit the given C# parameter types (used to pick an overload).
using System;
using KeraLua;

namespace LuaInterface
{
    public static class TypeChecker
    {
        public static bool CheckTypes(IntPtr L, int begin, params Type[] types)
        {
            for (int i = 0; i < types.Length; i++)
            {
                if (!CheckType(L, begin + i, types[i]))
                    return false;
            }
            return true;
        }

        static bool CheckType(IntPtr L, int pos, Type t)
        {
            Lua lua = LuaState.LuaOf(L);
            LuaType type = lua.Type(pos);
            if (t == typeof(bool))
                return type == LuaType.Boolean;
            if (t.IsPrimitive || t == typeof(decimal))
                return type == LuaType.Number;
            if (type == LuaType.Nil)
                return !t.IsValueType;
            if (t == typeof(string))
                return type == LuaType.String;
            if (t == typeof(LuaFunction))
                return type == LuaType.Function;
            if (t == typeof(LuaTable))
                return type == LuaType.Table;
            object obj = ToLua.ToObject(L, pos);
            return obj != null ? t.IsInstanceOfType(obj) : t == typeof(object) && type != LuaType.None;
        }
    }
}
