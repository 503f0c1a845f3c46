// Stand-in for ToLua's LuaInterface.LuaFunction (and the shared reference base of LuaFunction and
// LuaTable): a Lua value held in the registry, called from C# under pcall.
using System;
using System.Collections.Generic;
using KeraLua;

namespace LuaInterface
{
    public abstract class LuaBaseRef : IDisposable
    {
        protected LuaState m_state;
        protected int m_ref;

        protected LuaBaseRef(LuaState state, int reference)
        {
            m_state = state;
            m_ref = reference;
        }

        internal void Push(Lua lua)
        {
            lua.RawGetInteger(LuaRegistry.Index, m_ref);
        }

        public void Dispose()
        {
            if (m_state != null)
                m_state.Unref(m_ref);
            m_state = null;
        }
    }

    public class LuaFunction : LuaBaseRef
    {
        public LuaFunction(LuaState state, int reference) : base(state, reference) { }

        // Runs the function with the arguments; the results as C# values (see ToLua.ToVarObject),
        // null when it returns none. A Lua error becomes a LuaException.
        public object[] Call(params object[] args)
        {
            if (m_state == null)
                throw new LuaException("LuaFunction has been disposed");
            Lua lua = m_state.L;
            int top = lua.GetTop();
            m_state.PushTraceback();
            Push(lua);
            int count = args == null ? 0 : args.Length;
            for (int i = 0; i < count; i++)
                ToLua.Push(lua.Handle, args[i]);
            if (lua.PCall(count, -1, top + 1) != LuaStatus.OK)
            {
                string err = ToLua.ToStr(lua, -1);
                lua.SetTop(top);
                throw new LuaException(err);
            }
            List<object> results = new List<object>();
            for (int i = top + 2; i <= lua.GetTop(); i++)
                results.Add(ToLua.ToVarObject(lua.Handle, i));
            lua.SetTop(top);
            return results.Count == 0 ? null : results.ToArray();
        }
    }
}
