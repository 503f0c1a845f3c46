// Stand-in for ToLua's attributes and callback delegate: LuaCSFunction (a C function for Lua),
// MonoPInvokeCallbackAttribute, NoToLuaAttribute (member not exported) and LuaByteBufferAttribute
// (byte[] field passed to Lua as a string).
using System;

namespace LuaInterface
{
    public delegate int LuaCSFunction(IntPtr luaState);

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type t) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class NoToLuaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.ReturnValue | AttributeTargets.Parameter)]
    public sealed class LuaByteBufferAttribute : Attribute { }
}
