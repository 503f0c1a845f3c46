/*
 * Exposes the Reward class to Lua scripts. Register declares the class, its constructor, a
 * tostring hook and one getter/setter pair per field. The runtime then calls these static
 * callbacks when a script creates a Reward or reads or writes one of its fields. Each field
 * callback takes the Reward from stack slot 1, and each setter takes the new value from slot 2.
 * Getters push one value and return 1, while setters store the value and return 0. Every callback
 * catches exceptions and passes them to toluaL_exception.
 */
using System;
using LuaInterface;
 
/// <summary>
/// Holds no instance state; every member is either a static callback or the routine that wires
/// those callbacks to the Reward type.
/// </summary>
public class RewardWrap
{
	/// <summary>
	/// Must run against a LuaState before scripts use Reward. The name strings here are the exact
	/// keys Lua code uses, so renaming a field in Reward means updating both the string and the
	/// matching getter and setter below.
	/// </summary>
	public static void Register(LuaState L)
	{
		// Opens the class for Reward with System.Object as its base, and the registrations that
		// follow attach to it.
		L.BeginClass(typeof(Reward), typeof(System.Object), null);
		// Lua builds instances through New, which maps to _CreateReward and accepts no arguments.
		L.RegFunction("New", new LuaCSFunction(_CreateReward));
		// Lets tostring() on a Reward from Lua dispatch to the library's generic op_ToString
		// callback.
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// Each RegVar binds a field name to a getter for reads and a setter for writes, so every
		// field listed here is both readable and writable from Lua.
		L.RegVar("m_type", new LuaCSFunction(get_m_type), new LuaCSFunction(set_m_type));
		L.RegVar("m_id", new LuaCSFunction(get_m_id), new LuaCSFunction(set_m_id));
		L.RegVar("m_num", new LuaCSFunction(get_m_num), new LuaCSFunction(set_m_num));
		L.RegVar("m_rate", new LuaCSFunction(get_m_rate), new LuaCSFunction(set_m_rate));
		L.RegVar("m_name", new LuaCSFunction(get_m_name), new LuaCSFunction(set_m_name));
		L.RegVar("m_desc", new LuaCSFunction(get_m_desc), new LuaCSFunction(set_m_desc));
		L.RegVar("m_price", new LuaCSFunction(get_m_price), new LuaCSFunction(set_m_price));
		L.RegVar("m_icon_name", new LuaCSFunction(get_m_icon_name), new LuaCSFunction(set_m_icon_name));
		L.RegVar("m_big_icon_name", new LuaCSFunction(get_m_big_icon_name), new LuaCSFunction(set_m_big_icon_name));
		// The key keeps the field's spelling m_dispaly_order, so Lua code must use that exact
		// spelling to reach it.
		L.RegVar("m_dispaly_order", new LuaCSFunction(get_m_dispaly_order), new LuaCSFunction(set_m_dispaly_order));
		L.RegVar("m_level", new LuaCSFunction(get_m_level), new LuaCSFunction(set_m_level));
		L.RegVar("m_quality_icon", new LuaCSFunction(get_m_quality_icon), new LuaCSFunction(set_m_quality_icon));
		L.RegVar("m_purple_price", new LuaCSFunction(get_m_purple_price), new LuaCSFunction(set_m_purple_price));
		L.RegVar("m_is_advance", new LuaCSFunction(get_m_is_advance), new LuaCSFunction(set_m_is_advance));
		L.RegVar("m_is_chest", new LuaCSFunction(get_m_is_chest), new LuaCSFunction(set_m_is_chest));
		L.RegVar("m_chest_icon_name", new LuaCSFunction(get_m_chest_icon_name), new LuaCSFunction(set_m_chest_icon_name));
		L.RegVar("m_chest_quality_name", new LuaCSFunction(get_m_chest_quality_name), new LuaCSFunction(set_m_chest_quality_name));
		L.RegVar("m_show_dialog", new LuaCSFunction(get_m_show_dialog), new LuaCSFunction(set_m_show_dialog));
		L.RegVar("m_big_icon", new LuaCSFunction(get_m_big_icon), new LuaCSFunction(set_m_big_icon));
		L.RegVar("m_special_gem", new LuaCSFunction(get_m_special_gem), new LuaCSFunction(set_m_special_gem));
		// Closes the class opened by BeginClass, so every registration above must stay between the
		// two calls.
		L.EndClass();
	}
	
	/// <summary>
	/// Marks this static method as a callback that native Lua code can invoke through the
	/// LuaCSFunction delegate, which ahead-of-time compiled targets need. Each callback below
	/// carries it for the same reason.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int _CreateReward(IntPtr L)
	{
		try
		{
			// lua_gettop gives the number of arguments on the stack, which decides between
			// building an instance and rejecting the call.
			int count = LuaDLL.lua_gettop(L);
	
			// Only the parameterless form exists. For example, Reward.New() yields count 0 and a
			// fresh Reward is pushed as the single result, while Reward.New(5) yields count 1 and
			// raises the error below.
			if (count == 0)
			{
				Reward obj = new Reward();
				// PushObject hands the new C# instance to Lua, and later field access on it
				// reaches the getters and setters registered above.
				ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				// Reports a wrong argument count as a Lua error with this message, and its return
				// value is passed straight back as the callback's result.
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: Reward.New");
			}
		}
		catch(Exception e)
		{
			// Any exception from constructing or pushing is forwarded with no custom message,
			// unlike the field callbacks, which supply one.
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_type(IntPtr L)
	{
		// o is declared outside try so the catch can tell whether a failure happened before an
		// object was obtained.
		object o = null;

		try
		{
			// Slot 1 holds the value Lua indexed; if ToObject yields null, o stays null for the
			// catch below.
			o = ToLua.ToObject(L, 1);
			// Casting null to Reward succeeds in C#, so a null o fails only at the field read
			// below with a NullReferenceException. A non-Reward object fails here with an
			// InvalidCastException while o is non-null.
			Reward obj = (Reward)o;
			int ret = obj.m_type;
			LuaDLL.lua_pushinteger(L, ret);
			// Getters return 1 because exactly one value, the field, was pushed onto the Lua
			// stack.
			return 1;
		}
		catch(Exception e)
		{
			// Picks the message from o: a null o yields the nil-index text, while any other
			// failure, such as a wrong object type, keeps e.Message.
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_type on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_id(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			Int64 ret = obj.m_id;
			// m_id is an Int64, so it is pushed with tolua_pushint64 instead of the
			// lua_pushinteger call the int fields use.
			LuaDLL.tolua_pushint64(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_id on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_num(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int ret = obj.m_num;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_num on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_rate(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int ret = obj.m_rate;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_rate on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string ret = obj.m_name;
			// String fields such as m_name are pushed with lua_pushstring, while int fields use
			// lua_pushinteger and bool fields use lua_pushboolean. The rest of each getter matches
			// get_m_type.
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_name on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_desc(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string ret = obj.m_desc;
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_desc on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_price(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int ret = obj.m_price;
			// Price fields such as m_price and m_purple_price are ints, so Lua receives them as
			// whole numbers through lua_pushinteger.
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_price on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_icon_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string ret = obj.m_icon_name;
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_icon_name on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_big_icon_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string ret = obj.m_big_icon_name;
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_big_icon_name on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_dispaly_order(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			// Reads the field under its m_dispaly_order spelling; renaming it in Reward means
			// changing this line, the setter and the registered key together.
			int ret = obj.m_dispaly_order;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_dispaly_order on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_level(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int ret = obj.m_level;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_level on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_quality_icon(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string ret = obj.m_quality_icon;
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_quality_icon on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_purple_price(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int ret = obj.m_purple_price;
			LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_purple_price on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_is_advance(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			bool ret = obj.m_is_advance;
			// Bool fields reach Lua as true or false through lua_pushboolean.
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_is_advance on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_is_chest(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			bool ret = obj.m_is_chest;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_is_chest on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_chest_icon_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string ret = obj.m_chest_icon_name;
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_chest_icon_name on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_chest_quality_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string ret = obj.m_chest_quality_name;
			LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_chest_quality_name on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_show_dialog(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			bool ret = obj.m_show_dialog;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_show_dialog on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_big_icon(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			bool ret = obj.m_big_icon;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_big_icon on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int get_m_special_gem(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			bool ret = obj.m_special_gem;
			LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch(Exception e)
		{
			// Each field's error text names its own field, so a nil failure here reads as an
			// m_special_gem index error.
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_special_gem on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_type(IntPtr L)
	{
		object o = null;

		try
		{
			// As in the getters, slot 1 is the Reward being written; the new value sits in slot 2.
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			// luaL_checknumber returns a double and the cast truncates toward zero, so assigning
			// 3.9 stores 3 and -2.7 stores -2. A non-number value raises a Lua error before the
			// field changes.
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_type = arg0;
			// Setters return 0 because nothing is pushed back to Lua.
			return 0;
		}
		catch(Exception e)
		{
			// Uses the same message choice as the getters: the nil-index text for a null o,
			// otherwise the exception's own text.
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_type on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_id(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			// m_id is read with tolua_checkint64 rather than luaL_checknumber plus an int cast,
			// matching its Int64 type.
			Int64 arg0 = LuaDLL.tolua_checkint64(L, 2);
			obj.m_id = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_id on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_num(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_num = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_num on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_rate(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_rate = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_rate on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			// ToLua.CheckString reads slot 2 as a string before assignment, and each string setter
			// below uses the same call.
			string arg0 = ToLua.CheckString(L, 2);
			obj.m_name = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_name on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_desc(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string arg0 = ToLua.CheckString(L, 2);
			obj.m_desc = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_desc on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_price(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_price = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_price on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_icon_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string arg0 = ToLua.CheckString(L, 2);
			obj.m_icon_name = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_icon_name on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_big_icon_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string arg0 = ToLua.CheckString(L, 2);
			obj.m_big_icon_name = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_big_icon_name on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_dispaly_order(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			// The same number check and truncation apply here, so assigning 1.5 to m_dispaly_order
			// stores 1.
			obj.m_dispaly_order = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_dispaly_order on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_level(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_level = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_level on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_quality_icon(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string arg0 = ToLua.CheckString(L, 2);
			obj.m_quality_icon = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_quality_icon on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_purple_price(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			int arg0 = (int)LuaDLL.luaL_checknumber(L, 2);
			obj.m_purple_price = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_purple_price on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_is_advance(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			// luaL_checkboolean reads slot 2 as a boolean; the setters for m_is_advance,
			// m_is_chest, m_show_dialog, m_big_icon and m_special_gem all use it.
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			obj.m_is_advance = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_is_advance on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_is_chest(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			obj.m_is_chest = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_is_chest on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_chest_icon_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			// The chest name fields follow the same string path; the check runs before assignment,
			// so a rejected value leaves the old name in place.
			string arg0 = ToLua.CheckString(L, 2);
			obj.m_chest_icon_name = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_chest_icon_name on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_chest_quality_name(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			string arg0 = ToLua.CheckString(L, 2);
			obj.m_chest_quality_name = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_chest_quality_name on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_show_dialog(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			obj.m_show_dialog = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_show_dialog on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_big_icon(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			obj.m_big_icon = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_big_icon on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	static int set_m_special_gem(IntPtr L)
	{
		object o = null;

		try
		{
			o = ToLua.ToObject(L, 1);
			Reward obj = (Reward)o;
			bool arg0 = LuaDLL.luaL_checkboolean(L, 2);
			// As in every setter, the field is assigned only after both the object and the value
			// have been read, so a failed read leaves the Reward unchanged.
			obj.m_special_gem = arg0;
			return 0;
		}
		catch(Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_special_gem on a nil value" : e.Message);
		}
	}
}
