// Stand-in for ToLua's LuaInterface.LuaTable: a Lua table held from C#.
using System.Collections;
using KeraLua;

namespace LuaInterface
{
    public class LuaTable : LuaBaseRef
    {
        public LuaTable(LuaState state, int reference) : base(state, reference) { }

        // The table's pairs as C# values, enumerated as DictionaryEntry.
        public Hashtable ToDictTable()
        {
            Hashtable dict = new Hashtable();
            Lua lua = m_state.L;
            int top = lua.GetTop();
            Push(lua);
            lua.PushNil();
            while (lua.Next(top + 1))
            {
                object key = ToLua.ToVarObject(lua.Handle, -2);
                dict[key] = ToLua.ToVarObject(lua.Handle, -1);
                lua.Pop(1);
            }
            lua.SetTop(top);
            return dict;
        }
    }
}
