// Stand-in for ToLua's LuaInterface.LuaState: one Lua 5.4 state (KeraLua) with the class
// registration (BeginClass/RegFunction/RegVar/EndClass) the Wrap files use and the object
// translator that keeps C# objects alive while Lua holds them as userdata.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using KeraLua;

namespace LuaInterface
{
    public class LuaException : Exception
    {
        /// <summary>
        /// Takes only the message; ToLua's LuaException also accepts an inner exception and a count
        /// of stack frames to skip.
        /// </summary>
        public LuaException(string msg) : base(msg) { }
    }

    public class LuaState : IDisposable
    {
        // Lua side of the bridge. Every C# function reaches Lua through wrap(): the C# dispatcher
        // returns true plus the results, or false plus a message, and wrap turns the latter into
        // error() so no longjmp crosses a managed frame.
        const string BOOT = @"
local pack, unpack, rawget, error, tostring, setmetatable = table.pack, table.unpack, rawget, error, tostring, setmetatable
local M = {}
function M.wrap(cf, level)
  return function(...)
    local r = pack(cf(...))
    if r[1] then return unpack(r, 2, r.n) end
    error(r[2], level)
  end
end
function M.class(name, base)
  local cls = { __name = name, ['.cs'] = true, ['.get'] = {}, ['.set'] = {}, ['.base'] = base }
  cls.__index = function(t, k)
    local c = cls
    while c do
      local v = rawget(c, k)
      if v ~= nil then return v end
      local g = c['.get'][k]
      if g then local v = g(t) return v end
      c = rawget(c, '.base')
    end
    return nil
  end
  cls.__newindex = function(t, k, v)
    local c = cls
    while c do
      local s = c['.set'][k]
      if s then s(t, v) return end
      c = rawget(c, '.base')
    end
    error('field or property ' .. tostring(k) .. ' does not exist or is read-only', 2)
  end
  return cls
end
function M.bindthis(obj, get, set)
  return setmetatable({}, { __index = function(_, k) local v = get(obj, k) return v end,
    __newindex = function(_, k, v) set(obj, k, v) end })
end
return M";

        static readonly Dictionary<IntPtr, LuaState> s_states = new Dictionary<IntPtr, LuaState>();
        [ThreadStatic] internal static string s_pending_error;

        internal Lua L;
        int m_boot_ref, m_cache_ref, m_object_class;
        readonly Dictionary<Type, int> m_classes = new Dictionary<Type, int>();
        readonly Dictionary<(LuaCSFunction, int), int> m_funcs = new Dictionary<(LuaCSFunction, int), int>();
        readonly List<KeraLua.LuaFunction> m_keep = new List<KeraLua.LuaFunction>();
        readonly Dictionary<int, object> m_objects = new Dictionary<int, object>();
        readonly Dictionary<object, int> m_handles = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        int m_next_handle = 1;
        string m_current_name;

        public LuaState()
        {
            L = new Lua(true);
            s_states[L.Handle] = this;
            if (L.LoadString(BOOT, "tolua") != LuaStatus.OK || L.PCall(0, 1, 0) != LuaStatus.OK)
                throw new LuaException(ToLua.ToStr(L, -1));
            m_boot_ref = L.Ref(LuaRegistry.Index);
            L.NewTable();
            L.NewTable();
            ToLua.PushStr(L, "v");
            L.SetField(-2, "__mode");
            L.SetMetaTable(-2);
            m_cache_ref = L.Ref(LuaRegistry.Index);
            // Types with no Wrap of their own still reach Lua as objects with tostring and __gc.
            m_object_class = NewClass("object", 0);
            L.RawGetInteger(LuaRegistry.Index, m_object_class);
            SetField(-1, "__tostring", ToLua.op_ToString, 2);
            L.Pop(1);
            L.GetGlobal("package");
            // Lua's require searches package.path directly with these patterns, which are read
            // once here. An overridden ReadFile, such as LuaResLoader's Resources fallback,
            // therefore never serves require; ToLua instead routes require through a loader that
            // calls LuaFileUtils.Instance.ReadFile.
            ToLua.PushStr(L, string.Join(";", LuaFileUtils.Instance.SearchPaths));
            L.SetField(-2, "path");
            L.Pop(1);
        }

        internal static LuaState Get(IntPtr l)
        {
            LuaState state;
            if (s_states.TryGetValue(l, out state))
                return state;
            Lua lua = Lua.FromIntPtr(l);
            if (lua != null && lua.MainThread != null && s_states.TryGetValue(lua.MainThread.Handle, out state))
                return state;
            throw new LuaException("unknown lua state");
        }

        internal static Lua LuaOf(IntPtr l)
        {
            LuaState state;
            if (s_states.TryGetValue(l, out state))
                return state.L;
            return Lua.FromIntPtr(l);
        }

        public void Dispose()
        {
            if (L == null)
                return;
            IntPtr handle = L.Handle;
            L.Close();
            s_states.Remove(handle);
            L = null;
            m_objects.Clear();
            m_handles.Clear();
            m_funcs.Clear();
            m_keep.Clear();
        }

        // ---- scripts -------------------------------------------------------------------------

        public void DoFile(string fileName)
        {
            byte[] buffer = LuaFileUtils.Instance.ReadFile(fileName);
            if (buffer == null)
                throw new LuaException("cannot open " + fileName);
            Run(buffer, "@" + fileName);
        }

        public void DoString(string chunk, string chunkName = "LuaState.cs")
        {
            Run(Encoding.UTF8.GetBytes(chunk), chunkName);
        }

        void Run(byte[] buffer, string chunkName)
        {
            int top = L.GetTop();
            PushTraceback();
            if (L.LoadBuffer(buffer, chunkName) != LuaStatus.OK || L.PCall(0, 0, top + 1) != LuaStatus.OK)
            {
                string err = ToLua.ToStr(L, -1);
                L.SetTop(top);
                throw new LuaException(err);
            }
            L.SetTop(top);
        }

        internal void PushTraceback()
        {
            L.GetGlobal("debug");
            L.GetField(-1, "traceback");
            L.Remove(-2);
        }

        bool PushGlobal(string name)
        {
            L.PushGlobalTable();
            foreach (string part in name.Split('.'))
            {
                if (L.Type(-1) != LuaType.Table)
                {
                    L.Pop(1);
                    L.PushNil();
                    break;
                }
                ToLua.PushStr(L, part);
                L.RawGet(-2);
                L.Remove(-2);
            }
            return true;
        }

        /// <summary>
        /// Each call takes a new registry reference that only Dispose on the result releases; ToLua
        /// instead hands back the same cached LuaFunction for a name while it is still alive.
        /// </summary>
        public LuaFunction GetFunction(string name, bool beLogMiss = true)
        {
            PushGlobal(name);
            if (L.Type(-1) == LuaType.Function)
                return new LuaFunction(this, L.Ref(LuaRegistry.Index));
            L.Pop(1);
            if (beLogMiss)
                UnityEngine.Debug.LogWarning("Lua function " + name + " not exists");
            return null;
        }

        public LuaTable GetTable(string name, bool beLogMiss = true)
        {
            PushGlobal(name);
            if (L.Type(-1) == LuaType.Table)
                return new LuaTable(this, L.Ref(LuaRegistry.Index));
            L.Pop(1);
            if (beLogMiss)
                UnityEngine.Debug.LogWarning("Lua table " + name + " not exists");
            return null;
        }

        // ---- classes -------------------------------------------------------------------------

        internal void PushBoot(Lua lua, string field)
        {
            lua.RawGetInteger(LuaRegistry.Index, m_boot_ref);
            ToLua.PushStr(lua, field);
            lua.RawGet(-2);
            lua.Remove(-2);
        }

        int NewClass(string name, int base_ref)
        {
            PushBoot(L, "class");
            ToLua.PushStr(L, name);
            if (base_ref != 0)
                L.RawGetInteger(LuaRegistry.Index, base_ref);
            else
                L.PushNil();
            L.PCall(2, 1, 0);
            SetField(-1, "__gc", Collect, 2);
            return L.Ref(LuaRegistry.Index);
        }

        /// <summary>
        /// Returns nothing, unlike ToLua's BeginClass, which returns the class reference. The class
        /// is not placed in a module: EndClass makes it a global under the short type name or the
        /// given name, so same-named types from different namespaces overwrite each other. ToLua
        /// instead nests classes in the tables opened by BeginModule.
        /// </summary>
        public void BeginClass(Type t, Type baseType, string name = null)
        {
            int base_ref = 0;
            if (baseType != null)
                m_classes.TryGetValue(baseType, out base_ref);
            m_current_name = name ?? t.Name;
            m_classes[t] = NewClass(m_current_name, base_ref);
            L.RawGetInteger(LuaRegistry.Index, m_classes[t]);
        }

        public void RegFunction(string name, LuaCSFunction func)
        {
            SetField(-1, name, func, 2);
        }

        // Getters go to the class's '.get' table, setters to '.set'; a null setter leaves the
        // member read-only.
        public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
        {
            foreach (var (part, func) in new[] { (".get", get), (".set", set) })
            {
                if (func == null)
                    continue;
                ToLua.PushStr(L, part);
                L.RawGet(-2);
                SetField(-1, name, func, 3);
                L.Pop(1);
            }
        }

        // The finished class table becomes the global of its name.
        public void EndClass()
        {
            L.SetGlobal(m_current_name);
        }

        void SetField(int table, string name, LuaCSFunction func, int level)
        {
            table = L.AbsIndex(table);
            ToLua.PushStr(L, name);
            PushFunction(L, func, level);
            L.RawSet(table);
        }

        // Pushes the Lua function standing for a C# function, made once per delegate and level:
        // a trampoline (see BOOT) around the raw C function, raising errors at that level.
        internal void PushFunction(Lua lua, LuaCSFunction func, int level)
        {
            int reference;
            if (!m_funcs.TryGetValue((func, level), out reference))
            {
                KeraLua.LuaFunction raw = l => Dispatch(func, l);
                m_keep.Add(raw);
                PushBoot(lua, "wrap");
                lua.PushCFunction(raw);
                lua.PushInteger(level);
                lua.PCall(2, 1, 0);
                reference = lua.Ref(LuaRegistry.Index);
                m_funcs[(func, level)] = reference;
            }
            lua.RawGetInteger(LuaRegistry.Index, reference);
        }

        static int Dispatch(LuaCSFunction func, IntPtr l)
        {
            Lua lua = LuaOf(l);
            s_pending_error = null;
            int n;
            try
            {
                n = func(l);
            }
            catch (Exception e)
            {
                s_pending_error = e.Message;
                n = 0;
            }
            if (s_pending_error != null)
            {
                string err = s_pending_error;
                s_pending_error = null;
                lua.SetTop(0);
                lua.PushBoolean(false);
                ToLua.PushStr(lua, err);
                return 2;
            }
            lua.PushBoolean(true);
            lua.Insert(-(n + 1));
            return n + 1;
        }

        // ---- objects -------------------------------------------------------------------------

        // A C# object goes to Lua as a userdata holding a handle into m_objects, with the class
        // table of its type (or nearest registered base) as metatable; the same object pushed
        // again gives the same userdata while Lua still holds it.
        internal void PushObject(Lua lua, object obj)
        {
            int handle;
            bool by_ref = !obj.GetType().IsValueType;
            if (by_ref && m_handles.TryGetValue(obj, out handle))
            {
                lua.RawGetInteger(LuaRegistry.Index, m_cache_ref);
                if (lua.RawGetInteger(-1, handle) == LuaType.UserData)
                {
                    lua.Remove(-2);
                    return;
                }
                lua.Pop(2);
            }
            handle = m_next_handle++;
            m_objects[handle] = obj;
            if (by_ref)
                m_handles[obj] = handle;
            IntPtr block = lua.NewUserData(sizeof(int));
            Marshal.WriteInt32(block, handle);
            lua.RawGetInteger(LuaRegistry.Index, ClassOf(obj.GetType()));
            lua.SetMetaTable(-2);
            lua.RawGetInteger(LuaRegistry.Index, m_cache_ref);
            lua.PushCopy(-2);
            lua.RawSetInteger(-2, handle);
            lua.Pop(1);
        }

        int ClassOf(Type t)
        {
            for (Type k = t; k != null; k = k.BaseType)
            {
                int reference;
                if (m_classes.TryGetValue(k, out reference))
                    return reference;
            }
            return m_object_class;
        }

        // The C# object behind a userdata this state made, or null for any other value.
        internal object ToObject(Lua lua, int index)
        {
            int handle = Handle(lua, index);
            object obj;
            return handle != 0 && m_objects.TryGetValue(handle, out obj) ? obj : null;
        }

        int Handle(Lua lua, int index)
        {
            if (lua.Type(index) != LuaType.UserData || !lua.GetMetaTable(index))
                return 0;
            ToLua.PushStr(lua, ".cs");
            lua.RawGet(-2);
            bool ours = lua.ToBoolean(-1);
            lua.Pop(2);
            return ours ? Marshal.ReadInt32(lua.ToUserData(index)) : 0;
        }

        // __gc of every class: frees the handle of the collected userdata.
        static int Collect(IntPtr l)
        {
            LuaState state = Get(l);
            int handle = state.Handle(LuaOf(l), 1);
            object obj;
            if (handle != 0 && state.m_objects.TryGetValue(handle, out obj))
            {
                state.m_objects.Remove(handle);
                int current;
                if (!obj.GetType().IsValueType && state.m_handles.TryGetValue(obj, out current) && current == handle)
                    state.m_handles.Remove(obj);
            }
            return 0;
        }

        public void Step()
        {
            L.GarbageCollector(LuaGC.Step, 0);
        }

        internal void Unref(int reference)
        {
            if (L != null)
                L.Unref(LuaRegistry.Index, reference);
        }
    }
}
