/*
 * Exposes LYItemPool to Lua through the ToLua binding layer. Register opens a class table for the
 * type, binds each static callback under a Lua name, adds a "New" constructor and a __tostring
 * handler, then closes the class. Each callback reads its arguments from the Lua stack by
 * position, forwards them to the matching C# method and returns how many values it pushed back.
 * For method calls, slot 1 holds the pool instance. Exceptions raised while checking arguments or
 * running the call become Lua errors through toluaL_exception.
 */
using System;

public class LYItemPoolWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(LYItemPool), typeof(System.Object), null);
		// These RegFunction calls sit between BeginClass and EndClass so each name is stored in
		// the LYItemPool class table.
		L.RegFunction("Init", new LuaInterface.LuaCSFunction(Init));
		L.RegFunction("GetParent", new LuaInterface.LuaCSFunction(GetParent));
		L.RegFunction("AddItem", new LuaInterface.LuaCSFunction(AddItem));
		L.RegFunction("HasItem", new LuaInterface.LuaCSFunction(HasItem));
		L.RegFunction("GetItem", new LuaInterface.LuaCSFunction(GetItem));
		L.RegFunction("SetOtherDeactive", new LuaInterface.LuaCSFunction(SetOtherDeactive));
		L.RegFunction("SetOtherPosition", new LuaInterface.LuaCSFunction(SetOtherPosition));
		L.RegFunction("New", _CreateLYItemPool);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.EndClass();
	}

	/// <summary>
	/// The attribute marks the method as a native callback, so it can be handed to Lua as a
	/// LuaCSFunction under ahead-of-time compilation.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateLYItemPool(IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// New takes no arguments. For example, New(x) gives a count of 1 and falls through to
			// the error branch.
			if (count == 0)
			{
				LYItemPool obj = new LYItemPool();
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: LYItemPool.New");
			}
		}
		catch (Exception e)
		{
			// Exceptions from the LYItemPool constructor are also reported to Lua as errors here.
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Init(IntPtr L)
	{
		try
		{
			// The count includes the instance. For obj:Init(t), slot 1 holds obj and slot 2 holds
			// t, so the count is 2.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LYItemPool obj = (LYItemPool)LuaInterface.ToLua.CheckObject(L, 1, typeof(LYItemPool));
			// CheckUnityObject rejects a value in slot 2 that is not a Transform, raising an error
			// before Init runs.
			UnityEngine.Transform arg0 = (UnityEngine.Transform)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.Transform));
			obj.Init(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetParent(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LYItemPool obj = (LYItemPool)LuaInterface.ToLua.CheckObject(L, 1, typeof(LYItemPool));
			UnityEngine.Transform o = obj.GetParent();
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int AddItem(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			LYItemPool obj = (LYItemPool)LuaInterface.ToLua.CheckObject(L, 1, typeof(LYItemPool));
			UnityEngine.Transform arg0 = (UnityEngine.Transform)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.Transform));
			// Slot 3 must be a Lua boolean for the check to pass.
			bool arg1 = LuaInterface.LuaDLL.luaL_checkboolean(L, 3);
			obj.AddItem(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int HasItem(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LYItemPool obj = (LYItemPool)LuaInterface.ToLua.CheckObject(L, 1, typeof(LYItemPool));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			bool o = obj.HasItem(arg0);
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			// Returning 1 tells Lua that one value, the boolean, was pushed as the result.
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetItem(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LYItemPool obj = (LYItemPool)LuaInterface.ToLua.CheckObject(L, 1, typeof(LYItemPool));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			UnityEngine.Transform o = obj.GetItem(arg0);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int SetOtherDeactive(IntPtr L)
	{
		try
		{
			// The only argument is the pool instance itself, so the count is 1.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			LYItemPool obj = (LYItemPool)LuaInterface.ToLua.CheckObject(L, 1, typeof(LYItemPool));
			obj.SetOtherDeactive();
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int SetOtherPosition(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			LYItemPool obj = (LYItemPool)LuaInterface.ToLua.CheckObject(L, 1, typeof(LYItemPool));
			// Slot 2 is read through ToVector3 rather than one of the Check* helpers used for the
			// other arguments.
			UnityEngine.Vector3 arg0 = LuaInterface.ToLua.ToVector3(L, 2);
			obj.SetOtherPosition(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
